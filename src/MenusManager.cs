using UnityEngine;

/// <summary>
/// The menu screens of the scene, and which of them show at the start.
/// </summary>
public class MenusManager : MonoBehaviour
{
    [SerializeField] private MainMenuController _mainMenu;
    [SerializeField] private StatsMenuController _staticMenu;
    [SerializeField] private MultiplayerMenuController _multiplayerMenu;
    [SerializeField] private EquipmentController _shop;
    [SerializeField] private StatisticMenu _statisticMenu;
    [SerializeField] private LeaderboardPopup _menuLeaderboardPopup;
    [SerializeField] private TutorTextController _tutorTextController;
    [SerializeField] private GameObject _blackBackground;
    [SerializeField] private LoginPopupController _loginPopup;

    private bool _hasPlayerName;

    public static MenusManager I { get; private set; }

    public MainMenuController MainMenu { get { return _mainMenu; } }
    public StatsMenuController StaticMenu { get { return _staticMenu; } }
    public MultiplayerMenuController MultiplayerMenu { get { return _multiplayerMenu; } }
    public EquipmentController Shop { get { return _shop; } }
    public StatisticMenu StatisticMenu { get { return _statisticMenu; } }
    public LeaderboardPopup MenuLeaderboardPopup { get { return _menuLeaderboardPopup; } }
    public TutorTextController TutorTextController { get { return _tutorTextController; } }
    public GameObject BlackBackground { get { return _blackBackground; } }

    /// <summary>
    /// The screen the shop goes back to.
    /// </summary>
    public GameMenuScenes LastMenuScene { get; set; }

    private void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Called from GameController.Awake, which may run before this Awake and before
    /// MainMenuController.Awake, where the main menu hides itself. The menus are therefore
    /// switched in Start, once every Awake of the scene has run.
    /// </summary>
    public void EnabledMenus(bool hasPlayerName)
    {
        I = this;
        _hasPlayerName = hasPlayerName;
    }

    /// <summary>
    /// A first start shows the login popup. A saved player gets the main menu and the HUD, and is
    /// signed in to PlayFab in the background, as the popup's SkipLogin does (its SwitchScenes only
    /// re-shows these menus); the rating, leaderboard and profile upload need that sign-in.
    /// </summary>
    private void Start()
    {
        _loginPopup.gameObject.SetActive(!_hasPlayerName);
        _mainMenu.gameObject.SetActive(_hasPlayerName);
        _staticMenu.gameObject.SetActive(_hasPlayerName);

        if (_hasPlayerName)
        {
            // SkipLogin signs in under the popup's NameField, which only the guest login fills, so
            // the profile name is emptied on the way; the server's profile brings it back, and with
            // none there the saved name is put back and uploaded.
            var playerName = AppModel.Instance.PlayerInfo.Name;
            _loginPopup.SkipLogin();
            if (string.IsNullOrEmpty(AppModel.Instance.PlayerInfo.Name))
            {
                AppModel.Instance.PlayerInfo.SetNewName(playerName);
                DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
            }
            // The HUD showed the local copy before the sign-in brought the server's.
            _staticMenu.HUDPlayerStats.RefreshAllPlayerStats();
        }
    }
}
