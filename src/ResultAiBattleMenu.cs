/*
 * Shows the gold earned after an AI battle. The prize is read from arena "1" and depends on
 * BattleAiStatistic.IsWin. Closing pays that gold, then shows an interstitial ad. When the ad's
 * callback runs, it restarts the match matching the current battle type.
 */
using UnityEngine;

public class ResultAiBattleMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject _commonMenu;

    [SerializeField]
    private tk2dTextMesh _prizeText;

    public void Show(bool show)
    {
        AppModel.Instance.GameController.MenuManager.StatisticMenu.gameObject.SetActive(show);
        // The waiting panel is hidden on both show and hide, so it never remains under the result.
        AppModel.Instance.GameController.MenuManager.StatisticMenu.WaitingMenu.SetActive(false);
        _commonMenu.SetActive(show);
        gameObject.SetActive(show);
    }

    private void OnEnable()
    {
        // The common menu is switched on even when the object is enabled by means other than Show.
        _commonMenu.SetActive(true);
        string nameArena = "1";

        ArenaInfo currentArena = ArenasManager.Instance.Arenas[nameArena];
        bool isWin = AppModel.Instance.GameController.BattleAiStatistic.IsWin;

        string textWin = string.Format("Collect Win\n{0}", currentArena.WinGold);
        string textLose = string.Format("Collect\n{0}", currentArena.LoseGold);
        // The label and the payout in OnClickClose use the same arena and IsWin, so the amount
        // shown is the amount paid.
        _prizeText.text = (isWin) ? textWin : textLose;
    }

	private void OnClickClose()
    {
        string nameArena = "1";

        ArenaInfo currentArena = ArenasManager.Instance.Arenas[nameArena];
        bool isWin = AppModel.Instance.GameController.BattleAiStatistic.IsWin;
        // Gold is added before the ad is requested, so the payout does not depend on the ad
        // showing.
        AppModel.Instance.PlayerInfo.AddMoney(MoneyType.Gold, isWin ? currentArena.WinGold : currentArena.LoseGold);


        // RefreshRoom is passed as the callback, so the next match starts only when
        // AppodealManager invokes it.
        AppodealManager.I.ShowInterstitial(RefreshRoom);
    }

    private void RefreshRoom()
    {
        switch (AppModel.Instance.GameController.CurrentBattleType)
        {
            case BattleType.AI:
                AppModel.Instance.GameController.OnRefreshAiMatch();
                break;
            case BattleType.Bot:
                AppModel.Instance.GameController.OnRefreshPvPFromBot();
                break;
            default:
                // Other battle types only log a warning, and no new match is started.
                Debug.LogWarning("CurrentBattleType:" + AppModel.Instance.GameController.CurrentBattleType);
                break;
        }
    }
}
