/// <summary>
/// Level objects: the names are the Resources prefab names and the obj names of levels.xml.
/// </summary>
public enum GameObjType
{
    Character,
    Opponent,
    Ground,
    GroundUp,
    GroundDown,
    ManWithApple,
    Wall,
    RoundSignboard
}
