/// <summary>
/// Kind of an Obstacle; Ground is the default of the serialized field, so only walls set theirs.
/// </summary>
public enum ObstacleType
{
    Ground = 0,
    Wall
}
