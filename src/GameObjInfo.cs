using UnityEngine;

/// <summary>
/// A mutable pair of an object type and a position. The constructor only copies the two values.
/// </summary>
public class GameObjInfo
{
    public GameObjType Type;
    public Vector3 Position;

    public GameObjInfo(GameObjType type, Vector3 position)
    {
        Type = type;
        Position = position;
    }
}
