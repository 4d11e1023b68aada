/// <summary>
/// Sound effects; each value's number indexes SoundController's clip array.
/// </summary>
public enum Sound
{
    StartLvl,
    Win,
    Lose,
    HeadShot,
    BodyShot,
    LegsShot,
    Buy,
    EatMeat
}
