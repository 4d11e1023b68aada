/// <summary>
/// Screens the shop can return to, recorded in MenusManager.LastMenuScene.
/// </summary>
public enum GameMenuScenes
{
    MainMenu,
    ChoiseCategory
}
