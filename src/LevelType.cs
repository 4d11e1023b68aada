/// <summary>
/// Battle modes; HitTheApple uses fixed body-part damage, and the others use the damage formula.
/// </summary>
public enum LevelType
{
    None = 0,
    HitTheApple,
    Multiplayer,
    AiOpponent
}
