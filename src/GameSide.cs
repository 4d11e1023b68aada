/// <summary>
/// Side a player stands on; the first player in a room takes Left.
/// </summary>
public enum GameSide
{
    Left = 0,
    Right
}
