/*
 * Drives the first-run login popup. A guest or name login, or a Facebook sign-in, ends in a
 * PlayFab login whose outcome arrives by events. When the popup opens, it shows the login choice
 * and listens for Facebook login failures. Both login paths subscribe one-shot handlers:
 * ReadDataComplete syncs stored data, while DataEmpty uploads the current local info. Either
 * handler then calls SwitchScenes, which reapplies the chosen name, shows the menus and hides this
 * popup. The Facebook path fetches the user's name, token and picture URL before starting its
 * PlayFab login.
 */
using Prime31;
using UnityEngine;

public class LoginPopupController : MonoBehaviour
{

    [SerializeField]
    private GameObject _mainMenu;
    [SerializeField]
    private GameObject _choiseLoginPopup;
    [SerializeField]
    private GameObject _enterNamePopup;
    [SerializeField]
    private tk2dUITextInput _txtInputName;

    public string NameField { get; private set; }

    private void OnEnable()
    {
        _choiseLoginPopup.SetActive(true);
        _enterNamePopup.SetActive(false);
        _txtInputName.emptyDisplayText = NameField;
        // Subscribed on each enable and removed on disable, so only a shown popup handles it.
        FacebookManager.loginFailedEvent += HandleloginFailedEvent;
    }

    private void OnDisable()
    {
        FacebookManager.loginFailedEvent -= HandleloginFailedEvent;
    }

    private void GenerateName()
    {
        NameField = NameGenerator.GetRandomName();
        _txtInputName.emptyDisplayText = NameField;
        _txtInputName.emptyDisplayLabel.text = NameField;
    }

    /// <summary>
    /// Without a Facebook access token, this falls back to a name login using the current
    /// NameField.
    /// </summary>
    public void SkipLogin()
    {
        if (string.IsNullOrEmpty(FBManager.Instance.UserAccessToken))
        {
            DefaultLoginToPlayfab(NameField);
            return;
        }
        FacebookLoginToPlayfab();
    }

    void HandleloginFailedEvent(P31Error error)
    {
        // A failed Facebook login brings the choice popup back so another option can be picked.
        Utils.logObject(error);
        _choiseLoginPopup.SetActive(true);


    }

    /// <summary>
    /// Typed text replaces the generated name only when it is non-empty.
    /// </summary>
    private void OnClickOk()
    {
        if (!string.IsNullOrEmpty(_txtInputName.Text))
            NameField = _txtInputName.Text;
        DefaultLoginToPlayfab(NameField);
    }

    /// <summary>
    /// Handlers are attached before Login, so a response that arrives quickly is still caught. The
    /// name is stored on the player before the request.
    /// </summary>
    private void DefaultLoginToPlayfab(string name)
    {
        PlayfabManager.I.onEmptyUserData += DataEmpty;
        DataReader.Instance.ReadComplete += ReadDataComplete;
        AppModel.Instance.PlayerInfo.SetNewName(name);
        PlayfabManager.I.Login("YOUR_PLAYFAB_TITLE_ID", name, null);
    }

    private void FacebookLoginToPlayfab()
    {
        PlayfabManager.I.onEmptyUserData += DataEmpty;
        DataReader.Instance.ReadComplete += ReadDataComplete;
        PlayfabManager.I.LoginWithFacebook("YOUR_PLAYFAB_TITLE_ID", FBManager.Instance.UserAccessToken, null);
    }

    /// <summary>
    /// Unsubscribes itself first, so the handler runs at most once per subscription.
    /// </summary>
    private void ReadDataComplete()
    {
        DataReader.Instance.ReadComplete -= ReadDataComplete;
        AppModel.Instance.SyncPlayerData();
        SwitchScenes();
    }

    private void DataEmpty()
    {
        PlayfabManager.I.onEmptyUserData -= DataEmpty;
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        SwitchScenes();
    }

    private void SwitchScenes()
    {
        // Names containing "Guest" are not re-applied, so the player keeps whatever name was
        // already set.
        if (!string.IsNullOrEmpty(NameField) && !NameField.Contains("Guest"))
        {
            AppModel.Instance.PlayerInfo.SetNewName(NameField);
        }
        MenusManager.I.MainMenu.gameObject.SetActive(true);
        MenusManager.I.StaticMenu.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the session as a tutorial and shows the name entry with a freshly generated default.
    /// </summary>
    private void OnClickGuestLogin()
    {
        AppModel.Instance.GameController.IsTutor = true;
        _choiseLoginPopup.SetActive(false);
        _enterNamePopup.SetActive(true);
        GenerateName();
    }

    private void OnClickFbLogin()
    {
        FBManager.Instance.Login(null, FbLoginCallback);
        _choiseLoginPopup.SetActive(false);        
    }

    private void FbLoginCallback()
    {
        FBManager.Instance.GetUserData(FbUserDataCallback);
    }

    /// <summary>
    /// Stores the Facebook name, token and 96-pixel picture URL on the player, and records the id
    /// and name in PlayerPrefs before the PlayFab login.
    /// </summary>
    private void FbUserDataCallback()
    {
        string url = FBManager.Instance.GetUserPicUrl(FBManager.Instance.UserId, 96);
        string id = FBManager.Instance.UserId;
        var userName = FBManager.Instance.UserName;
        AppModel.Instance.PlayerInfo.SetNewName(userName);
        AppModel.Instance.GameController.MenuManager.StaticMenu.HUDPlayerStats.UpdatePlayerName();

        string token = FBManager.Instance.UserAccessToken;
        AppModel.Instance.PlayerInfo.AccessToken = token;
        AppModel.Instance.PlayerInfo.SetNewIconUrl(url);
        PlayerPrefs.SetString("FB_ID", id);
        PlayerPrefs.SetString("nameIsGetting", userName);
        PlayerPrefs.Save();


        AppModel.Instance.PlayerInfo.SetNewIconUrl(url);
        FacebookLoginToPlayfab();
    }
}
