/// <summary>
/// Battle items; None is the empty slot. The names are also PlayerPrefs keys and items2.xml values.
/// </summary>
public enum PowerUp
{
    None = 0,
    Heal_40,
    Heal_80,
    Heal_120,
    Heal_160,
    Lightning_30,
    Lightning_60,
    Lightning_90,
    Lightning_120,
    AmplifierDamage,
    Shield
}
