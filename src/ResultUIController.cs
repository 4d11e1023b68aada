/*
 * Shows the end-of-round result label and the Hit the Apple score labels. It then brings up a
 * game-type-specific result menu. Multiplayer games use MultiplayerController's menu. AI opponent
 * games show ResultAiBattleMenu after a 3-second countdown run in Update. Other game types get no
 * menu.
 */
using UnityEngine;

public class ResultUIController : MonoBehaviour
{
    private const string WinText = "You win!";
    private const string LoseText = "You lose!";
    private const string AppleWin = "Perfect shot";
    private const string AppleLoseTime = "Out of arrows";
    private const string AppleLoseDeath = "Game Over";
    
    [SerializeField] private tk2dTextMesh _resultLabel;
    [SerializeField] private tk2dTextMesh _resultLabelShadow;
    [SerializeField] private GameObject _game;
	[SerializeField] private ShadowTextController _roundScore;
	[SerializeField] private ShadowTextController _totalScore;
	[SerializeField] private ShadowTextController _bestScore;

    private bool _needShowResultMenu;
    private float _waitForShowMenuTime = 3;

    public void ShowResultUI(bool show, bool playerWin = true, bool timeLose = false)
    {
        var levelType = AppModel.Instance.GameController.GameType;

        if (show)
        {
            // Score labels are shown only in HitTheApple games.
            ShowLabelForHitApple(levelType == LevelType.HitTheApple);
            if (playerWin)
            {
                ShowResultLabel(true, levelType == LevelType.HitTheApple ? AppleWin : WinText);
                _resultLabel.color = Color.green;
            }else if (levelType != LevelType.HitTheApple)
            {
                ShowResultLabel(true, LoseText);
                _resultLabel.color = Color.red;
            }
            else
            {
                ShowResultLabel(true, timeLose ? AppleLoseTime : AppleLoseDeath);
                _resultLabel.color = Color.red;
            }
        }
        else
        {
            ShowLabelForHitApple(false);            
            ShowResultLabel(false);
        }

        // This runs whether showing or hiding, so both menus follow the show flag.
        if (AppModel.Instance.GameController.GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.MultiplayerController.ShowResultMenu(show);
        }

        if (AppModel.Instance.GameController.GameType == LevelType.AiOpponent)
        {
            ShowResultMenu(show);
        }

    }

    private void ShowResultLabel(bool isShow, string text = null)
    {
        // Only the main label's GameObject is toggled. The shadow label gets the same text but
        // keeps its own active state and color.
        _resultLabel.gameObject.SetActive(isShow);
        if (isShow)
        {
            // A null text becomes an empty label, which happens when the hide path omits text.
            _resultLabel.text = text ?? string.Empty;
            _resultLabelShadow.text = text ?? string.Empty;
        }
    }

    public void ShowScoreHitApple(int sRound, int sTotal, int sBest)
    {
        _totalScore.SetText(sTotal.ToString());
        _roundScore.SetText(sRound.ToString());
        _bestScore.SetText(sBest.ToString());        
        // Calling this always makes the three score labels visible, whatever the game type.
        ShowLabelForHitApple(true);
    }

    private void ShowLabelForHitApple(bool show)
    {
        _totalScore.gameObject.SetActive(show);
        _roundScore.gameObject.SetActive(show);
        _bestScore.gameObject.SetActive(show);
    }

    public void ShowResultMenu(bool show)
    {
        if (show)
        {
            // Each show call restarts the full 3-second wait, even if a wait is already pending.
            _waitForShowMenuTime = 3;
            _needShowResultMenu = true;
        }
        else
        {
            // Hiding closes the menu immediately and cancels any pending delayed show.
            AppModel.Instance.GameController.MenuManager.StatisticMenu.ResultAiBattleMenu.Show(false);
            _needShowResultMenu = false;
        }
    }

    private void Update()
    {
        if (_needShowResultMenu)
        {
            if (_waitForShowMenuTime > 0)
            {
                // Counts down by frame time. At 60 frames per second, 3 seconds takes about 180
                // frames before the menu appears.
                _waitForShowMenuTime -= Time.deltaTime;
                return;
            }

            // In tutorial mode this returns to the menu instead of showing results, and the
            // pending flag is not cleared here.
            if (AppModel.Instance.GameController.IsTutor)
            {
                AppModel.Instance.GameController.OnClickBackToMenu();
                return;
            }

            AppModel.Instance.GameController.ShowGame(false);
            AppModel.Instance.GameController.MenuManager.StatisticMenu.ResultAiBattleMenu.Show(true);
            _needShowResultMenu = false;
        }
    }
}
