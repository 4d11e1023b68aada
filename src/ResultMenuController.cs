/*
 * A result screen that shows arena gold for a win or a loss, using the current category's
 * ArenaInfo and MultiplayerController.IsWin. Closing it awards that gold, shows an Appodeal
 * interstitial, and passes RefreshRoom as its callback to leave the room. It also shows per-player
 * ready labels and has an AdMob interstitial request flow.
 */
using UnityEngine;

public class ResultMenuController : MonoBehaviour
{
    [SerializeField] private GameObject _commonMenu;
    [SerializeField] private tk2dTextMesh _playerReadyLabel;
    [SerializeField] private tk2dTextMesh _opponentReadyLabel;
	[SerializeField] private tk2dTextMesh _prizeText;

    public void ShowReadyLabel(bool show, bool isPlayer = true, bool ready = true)
    {
        // Hiding clears both labels at once. Showing updates only one label, chosen by isPlayer.
        if (!show)
        {
            _playerReadyLabel.gameObject.SetActive(false);
            _opponentReadyLabel.gameObject.SetActive(false);
        }
        else
        {
            // Every show call first tells the level generator to destroy all its objects.
            AppModel.Instance.ControllersManager.LevelGeneratorController.DestroyAll();

            string labelText = ready ? "Ready!" : "None...";
            Color color = ready ? Color.green : Color.red;

            if (isPlayer)
            {
                _playerReadyLabel.text = labelText;
                _playerReadyLabel.color = color;
                _playerReadyLabel.gameObject.SetActive(true);
            }
            else
            {
                _opponentReadyLabel.text = labelText;
                _opponentReadyLabel.color = color;
                _opponentReadyLabel.gameObject.SetActive(true);
            }
        }
    }

    public void ShowRematchButton(bool show)
    {
    }

    public void Show(bool show)
    {
        _commonMenu.SetActive(show);
        gameObject.SetActive(show);
    }

    private void OnEnable()
    {
        // Each time the menu is enabled, the common menu is turned back on and both ready labels
        // start hidden.
        _commonMenu.SetActive(true);
        _playerReadyLabel.gameObject.SetActive(false);
        _opponentReadyLabel.gameObject.SetActive(false);

		string typeArena = AppModel.Instance.GameController.CurrentCategory.ToString();
		
		// The arena is looked up by the category's enum name, so the dictionary keys must match
		// those names.
		ArenaInfo currentArena = ArenasManager.Instance.Arenas[typeArena];
		
		bool isWin = AppModel.Instance.MultiplayerController.IsWin;
		
		// For example, WinGold 50 displays "Collect Win" above "50".
		string strWin = string.Format("Collect Win\n{0}", currentArena.WinGold.ToString());
		string strLose = string.Format("Collect\n{0}", currentArena.LoseGold.ToString());
		
		_prizeText.text = isWin ? strWin : strLose;
    }

    private void OnClickClose()
    {
		string typeArena = AppModel.Instance.GameController.CurrentCategory.ToString();
		ArenaInfo currentArena = ArenasManager.Instance.Arenas[typeArena];
		bool isWin = AppModel.Instance.MultiplayerController.IsWin;
		// Recomputes the same arena and result that OnEnable displayed, then adds that gold. A win
		// in an arena with WinGold 50 adds 50.
		int award = isWin ? currentArena.WinGold : currentArena.LoseGold;
		AppModel.Instance.PlayerInfo.AddMoney (MoneyType.Gold, award);
		AppodealManager.I.ShowInterstitial (RefreshRoom);
    }

    private void RefreshRoom()
    {
        // Leaves the room and hands GameController.OnRefreshPvP to LeaveRoom as its callback.
        AppModel.Instance.ConnectionController.LeaveRoom(AppModel.Instance.GameController.OnRefreshPvP);
    }

    private void OnClickRematch()
    {
        AppModel.Instance.MultiplayerController.PlayAgain();
    }

	private void GetRequestInterstitialAdMob()
	{
		// If no ad is ready, this subscribes to both AdMob events and requests one. Either event
		// handler then removes both subscriptions, so each request shows at most one ad.
		if(!AdMob.isInterstitalReady())
		{
			AdMob.interstitialReceivedAdEvent += ShowAdmobInterstitial;
			AdMob.interstitialFailedToReceiveAdEvent += AdMobAndroidManagerOnInterstitialFailedToReceiveAdEvent;

			AdMob.requestInterstital( GameConstants.ADMOB_INTERSTITIAL_ID_ANDROID, GameConstants.ADMOB_INTERSTITIAL_ID_IOS );
		}
		else
		{
			ShowAdmobInterstitial();
		}
	}
	
	private void AdMobAndroidManagerOnInterstitialFailedToReceiveAdEvent(string s)
	{
		AdMob.interstitialReceivedAdEvent -= ShowAdmobInterstitial;
		AdMob.interstitialFailedToReceiveAdEvent -= AdMobAndroidManagerOnInterstitialFailedToReceiveAdEvent;
	}
	
	private void ShowAdmobInterstitial()
	{
		
		// Unsubscribing after display stops later loads from displaying again through this
		// handler.
		AdMob.displayInterstital();
		
		AdMob.interstitialReceivedAdEvent -= ShowAdmobInterstitial;
		AdMob.interstitialFailedToReceiveAdEvent -= AdMobAndroidManagerOnInterstitialFailedToReceiveAdEvent;
	}
	
}
