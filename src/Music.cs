/// <summary>
/// Music to play: one value for the main menu and one for the game.
/// </summary>
public enum Music
{
    MainMenu,
    Game
}
