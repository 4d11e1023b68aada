/*
 * Drives the in-game pause menu. Opening it hides the restart button for multiplayer and
 * AI-opponent games and shows it otherwise. The other handlers close the menu, then either resume
 * play, restart the game, or return to the main menu and show an interstitial.
 */
using UnityEngine;

public class GameMenuController : MonoBehaviour
{
    [SerializeField] private GameObject _menu;
    [SerializeField] private GameObject _restartButton;

    private void OnClickMenu()
    {
        _menu.SetActive(true);          
        GameController controller = AppModel.Instance.GameController;

        switch (controller.GameType)
        {
            case LevelType.Multiplayer:
            case LevelType.AiOpponent:
                _restartButton.SetActive(false);
                break;
            default:
                _restartButton.SetActive(true);
                break;
        }
    }

    private void OnClickResume()
    {
        _menu.SetActive(false);
    }

    private void OnClickRestart()
    {
        _menu.SetActive(false);
        AppModel.Instance.GameController.Restart();
    }

    private void OnClickBack()
    {
        _menu.SetActive(false);
        AppModel.Instance.GameController.OnClickBackToMenu();
        // The interstitial is requested only after control has gone back to the menu.
        AppodealManager.I.ShowInterstitial();
    }
}
