/*
 * Drives the main menu panel through the shared AppModel singleton. It starts AI, apple and
 * tournament games or opens the multiplayer menu, and hides the static menu and itself when play
 * begins. Facebook login runs as a chain: login, then a user-data fetch, then name, token and
 * picture URL are stored in PlayerInfo and PlayerPrefs, and finally PlayFab login uses the access
 * token. OnEnable sets the depth of the third content item for tutorial mode. Outside the tutorial
 * it shows a pending level-up inventory popup flagged earlier by HandlerShowLevelUpPopup.
 */
using UnityEngine.UI;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	#region INSPECTOR
	[SerializeField] MenuGameSettingsController _settings;
	[SerializeField] GameObject _btnFb;

	[SerializeField] OpenInventaryController _openInventaryController;
	
	[SerializeField] List<GameObject> _contents;
	#endregion

	#region PRIVATE FIELDS
	/// <summary>
	/// Set by HandlerShowLevelUpPopup and cleared by the next non-tutorial OnEnable after the popup
	/// is shown, so one flag produces one popup.
	/// </summary>
	private bool _isShowLevelUpPopup;
	#endregion

	#region PUBICK METODS
	public void HandlerShowLevelUpPopup()
	{
		_isShowLevelUpPopup = true;
	}
	#endregion

	#region PRIVATE METODS
	private void OnClickSettings() {
		_settings.gameObject.SetActive(true);
	}

	public void OnStartAiGame()
	{
		// Battle type and bot opponent are set before the branch, so both the tutorial and normal
		// paths use the same setup.
		AppModel.Instance.GameController.CurrentBattleType = BattleType.AI;
		AppModel.Instance.SetOpponent(CharacterInfo.CreateBotInfo());

		if(AppModel.Instance.GameController.IsTutor){
			AppModel.Instance.GameController.MenuManager.BlackBackground.SetActive(false);
			StartGame(LevelType.AiOpponent);
		}else{
			// With zero energy the popup opens and the method returns before the menus are hidden,
			// so the player stays on the main menu.
			if (PlayerEnergyManager.EnergyCount == 0){
				AppModel.Instance.GameController.MenuManager.StaticMenu.EnergyPopup.SetActive(true);
                return;   
            }
			// Outside the tutorial no game is started here; the statistic menu is initialized, and
			// the menus below are then hidden.
			AppModel.Instance.GameController.MenuManager.StatisticMenu.Initialize();	
		}
		AppModel.Instance.GameController.CurrentCategory = 1;
		AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive (false);
		this.gameObject.SetActive (false);
	}

	private void OnClickHitTheApple(){
		StartGame(LevelType.HitTheApple);
	}

	private void OnClickMultiplayer() {
		AppModel.Instance.GameController.MenuManager.MultiplayerMenu.gameObject.SetActive (true);
		this.gameObject.SetActive (false);
	}

	private void OnClickTournament() {
		AppModel.Instance.GameController.CurrentCategory = 1;
		// The loaded prefab carries both controllers; they are stored on AppModel before the
		// connection is initialized, which reads them from there.
		GameObject obj = Instantiate(Resources.Load("Multiplayer") as GameObject);
		AppModel.Instance.MultiplayerController = obj.GetComponent<MultiplayerController> ();
		AppModel.Instance.ConnectionController = obj.GetComponent<ConnectionController> ();
		AppModel.Instance.ConnectionController.Initialize ();
		AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive (false);
		this.gameObject.SetActive (false);
	}

	private void StartGame(LevelType levelType){
		GameController gameController = AppModel.Instance.GameController;
		gameController.StartGame (levelType);
		gameController.MenuManager.StaticMenu.gameObject.SetActive (false);
		this.gameObject.SetActive (false);
	}

	private void OnClickDeleteSaves() {
		PlayerPrefs.DeleteAll ();
		Application.Quit ();  
	}  

	private void OnClickShowAds() {
	}	

	private void OnClickShowLeaderboard() {
        PlayfabManager.I.GetLeaderboard("PeriodRate", CompleteGetLeaders);
    }

	/// <summary>
	/// Wraps each PlayFab entry in a LeaderboadrItem, keeping the order. An empty leaderboard still
	/// opens the popup, with an empty list.
	/// </summary>
	private void CompleteGetLeaders(List<PlayerLeaderboardEntry> leaderboard)
	{
		List<LeaderboadrItem> leaderboardItems = new List<LeaderboadrItem>();
		for (int i = 0; i < leaderboard.Count; i++)
        {
            LeaderboadrItem item = new LeaderboadrItem(leaderboard[i]);
            leaderboardItems.Add(item);
        }
		AppModel.Instance.GameController.MenuManager.MenuLeaderboardPopup.ShowPopup(leaderboardItems);
	}

	private void FacebookLoginToPlayfab(){
		// Relies on the access token that the Facebook login chain has already obtained, so it
		// runs last in that chain.
		PlayfabManager.I.LoginWithFacebook("PLAYFAB_TITLE_ID", FBManager.Instance.UserAccessToken, null);
	}

	private void OnClickFb(){
		FBManager.Instance.Login (null, FbLoginCallback);
	}

	private void FbLoginCallback(){
		FBManager.Instance.GetUserData (FbUserDataCallback);
	}

	private void FbUserDataCallback(){
		var url = FBManager.Instance.GetUserPicUrl (FBManager.Instance.UserId, 96);
		var userId = FBManager.Instance.UserId;
		var userName = FBManager.Instance.UserName;
		AppModel.Instance.PlayerInfo.SetNewName (userName);
		AppModel.Instance.PlayerInfo.AccessToken = FBManager.Instance.UserAccessToken;
		AppModel.Instance.GameController.MenuManager.StaticMenu.HUDPlayerStats.UpdatePlayerName();

		// Saving FB_ID also makes Update hide the Facebook button from the next frame on.
		PlayerPrefs.SetString ("urlIcon", url);
		PlayerPrefs.SetString ("FB_ID", userId);
		PlayerPrefs.SetString ("nameIsGetted", userName);
		PlayerPrefs.Save ();
		
        AppModel.Instance.PlayerInfo.SetNewIconUrl(url);
		FacebookLoginToPlayfab();
	}

	public void ShowTutorScene2()
	{
		AppModel.Instance.GameController.MenuManager.BlackBackground.SetActive(true);
		
		// _contents needs at least three items. Index 2 is put back to z 0 here, while the
		// tutorial branch of OnEnable pushes it to -16.
		Vector3 pos = _contents[2].transform.localPosition;
		pos.z = 0;
		_contents[2].transform.localPosition = pos;

		AppModel.Instance.GameController.MenuManager.StaticMenu.FrontShopButtonForTutorial();
		
		AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(0);
	}
	#endregion

	#region MONO BEHAVIOUR
	void Awake () {
		// The menu starts hidden until something activates it, which then runs OnEnable.
		this.gameObject.SetActive (false);
	}

	void OnEnable () {
		if (AppModel.Instance.GameController.IsTutor)
		{
			AppModel.Instance.GameController.MenuManager.BlackBackground.SetActive(true);
			var pos = _contents[2].transform.localPosition;
			pos.z = -16;
			_contents[2].transform.localPosition = pos;
		}
		else
		{
			AppModel.Instance.GameController.ClearGameType();
			
			AppModel.Instance.GameController.MenuManager.BlackBackground.SetActive(false);
			Vector3 pos = _contents[2].transform.localPosition;
			pos.z = 0;
			_contents[2].transform.localPosition = pos;

			if (_isShowLevelUpPopup)
			{
				_openInventaryController.gameObject.SetActive(true);
				_openInventaryController.ShowOpenItems(AppModel.Instance.PlayerInfo.Lvl);
				_isShowLevelUpPopup = false;
			}
		}
		// Recorded on every enable, in both tutorial and normal mode.
		AppModel.Instance.GameController.MenuManager.LastMenuScene = GameMenuScenes.MainMenu;
	}

	void Update(){
		// Polled every frame; once the key exists the button stays hidden for as long as the key
		// remains.
		if(PlayerPrefs.HasKey("FB_ID")){
			_btnFb.SetActive(false);
		}
	}
	#endregion
}
