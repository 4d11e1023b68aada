/// <summary>
/// Tournament categories as the int values of GameController.CurrentCategory, which are also the
/// location types of progress.xml.
/// </summary>
public static class ArenaCategory
{
    public const int First = 1;
    public const int Second = 2;
    public const int Third = 3;
    public const int Fourth = 4;
}
