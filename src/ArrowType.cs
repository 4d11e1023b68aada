/// <summary>
/// Arrow kinds. Contiguous from 0: cooldowns are ticked by casting 0..count-1; the names are also
/// PlayerPrefs keys, JSON text and items2.xml values.
/// </summary>
public enum ArrowType
{
    SimpleArrow = 0,
    FireArrow,
    FrostArrow,
    PoisonArrow,
    TripleArrow
}
