using System.Collections.Generic;

/// <summary>
/// Shared game state: the local player's profile, the current opponent and the controllers of the
/// scene, which register themselves here.
/// </summary>
public class AppModel
{
    private static AppModel _instance;

    private readonly List<CharacterInfo> _opponents = new List<CharacterInfo>();

    /// <summary>
    /// The profile is loaded from PlayerPrefs (a level-1 Guest when nothing is saved). LevelUp calls
    /// LevelUpAction unchecked, so it is wired here: the main menu shows the unlocked items on its
    /// next show.
    /// </summary>
    private AppModel()
    {
        PlayerInfo = CharacterInfo.Load();
        PlayerInfo.LevelUpAction = OnLevelUp;
    }

    public static AppModel Instance
    {
        get { return _instance ?? (_instance = new AppModel()); }
    }

    public CharacterInfo PlayerInfo { get; private set; }

    public GameController GameController { get; set; }

    /// <summary>
    /// Set by ControllersManager.Awake.
    /// </summary>
    public ControllersManager ControllersManager { get; set; }

    /// <summary>
    /// Both are replaced each time a "Multiplayer" object is spawned.
    /// </summary>
    public MultiplayerController MultiplayerController { get; set; }
    public ConnectionController ConnectionController { get; set; }

    /// <summary>
    /// Replaces the current opponent (a bot, or the info an online opponent sent).
    /// </summary>
    public void SetOpponent(CharacterInfo opponent)
    {
        _opponents.Clear();
        _opponents.Add(opponent);
    }

    public CharacterInfo GetOpponentByIndex(int index)
    {
        return _opponents[index];
    }

    /// <summary>
    /// Applies the profile DataReader read from the server to the local one, and takes the server's
    /// tutorial state.
    /// </summary>
    public void SyncPlayerData()
    {
        var serverInfo = DataReader.Instance.PlayerInfo;
        var serverData = DataReader.Instance.PlayerData;

        PlayerInfo.Arrows = serverInfo.Arrows;
        PlayerInfo.PowerUps = serverInfo.PowerUps;
        PlayerInfo.InventoryItemsIds = serverInfo.InventoryItemsIds;
        PlayerInfo.PeriodRate = serverData.WeekRating;
        // SetNewInfo saves everything, the collections above included.
        PlayerInfo.SetNewInfo(serverInfo.Name, serverInfo.HitPoints, serverInfo.Experience, serverInfo.Lvl,
            serverData.Bow, serverData.Armour, serverInfo.Gold, serverInfo.Gems, serverInfo.TotalRating,
            serverData.WeekRating, serverData.CountGames);

        GameController.IsTutor = !serverData.IsTutorComplete;
    }

    private void OnLevelUp()
    {
        MenusManager.I.MainMenu.HandlerShowLevelUpPopup();
    }
}
