/*
 * Runs one battle session from setup to teardown, and registers itself in AppModel so other
 * controllers can reach it. StartGame clears the scene and builds the level for the given
 * LevelType. For duel modes it then finds the two characters, and it starts the camera, attack,
 * sound, chat and music controllers. HP updates feed CheckLevelResult, which ends a duel through
 * BattleResult or a Hit-the-Apple run through LevelCompleteHitTheApple; GameType,
 * IsLevelCompleted, Player and Opponent are the state these steps share. Update turns the next
 * mouse release into the next Hit-the-Apple round or a return to the menu, and the OnRefresh and
 * OnClickBackToMenu paths credit the pending battle experience and zero it.
 */
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using System.Linq;
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Raised through OnActionStartGame when StartGame begins a game that is neither Hit-the-Apple
    /// nor a tutorial.
    /// </summary>
    public event System.Action actionStartGame;

    [SerializeField]
    private Transform _game;

    [SerializeField]
    private MenusManager _menuManager;

    [SerializeField]
    private PlayerInfoUiController _playerInfoController;

    [SerializeField]
    private PlayerInfoUiController _opponentInfoController;

    [SerializeField]
    private EndBattleFingerEffect _endBattleFingerEffect;

    public BattleAiStatisticController BattleAiStatistic;

    public System.Action onGameStopped;

    private ArrowTrail _arrowTrail;

    /// <summary>
    /// Hit-the-Apple level number handed to the level generator. It goes up by one after each
    /// cleared round and returns to 1 on Restart and on every OnRefresh or back-to-menu path.
    /// </summary>
    private int _currentLevel = 1;
    /// <summary>
    /// Experience earned by the battles since the player last left the result screen. It is only
    /// credited, and then zeroed, when the player leaves it, so rematches add up until then.
    /// </summary>
    private int _expFromBattles;

    /// <summary>
    /// Timer score of the last cleared Hit-the-Apple round; _totalScoreHitApple sums these over a
    /// run and _bestScoreHitApple mirrors the stored record.
    /// </summary>
    private int _roundScoreHitApple;
    private int _totalScoreHitApple;
    private int _bestScoreHitApple;


    /// <summary>
    /// Set after a cleared Hit-the-Apple round so that the next mouse release in Update builds the
    /// following level.
    /// </summary>
    private bool _isWaitingForStart = false;
    /// <summary>
    /// Set when a Hit-the-Apple run ends in situation 1 or 2, so that the next mouse release
    /// returns to the menu.
    /// </summary>
    private bool _isFinHitTheApple = false;


    /// <summary>
    /// Arena index picked at random for each AI game; the tutorial ignores it and uses arena 3.
    /// </summary>
    public int NUM_ARENA;
    public Character Player { get; private set; }
    public Character Opponent { get; private set; }
    public GameSide PlayerPosition { get; private set; }
    public Vector3 PlayerStartPosition { get; private set; }
    public Vector3 OpponentStartPosition { get; private set; }
    public LevelType GameType { get; private set; }
    public int CurrentCategory { get; set; }
    /// <summary>
    /// Kept so that RematchLvl can restart with the same reward.
    /// </summary>
    private int GoldWin { get; set; }
    private int LoserGold { get; set; }

    /// <summary>
    /// Set once a result is reached; in the duel modes CheckLevelResult only reports while this is
    /// false, so one battle yields one result.
    /// </summary>
    public bool IsLevelCompleted { get; private set; }

    public BattleType CurrentBattleType { get; set; }

    /// <summary>
    /// A missing key counts as true, so a fresh install starts in tutorial mode. The setter stores
    /// the flag as text from bool.ToString, which bool.Parse reads back, and saves at once.
    /// </summary>
    public bool IsTutor
    {
        get
        {
            if (!(PlayerPrefs.HasKey("tutor")))
            {
                return true;
            }
            return bool.Parse(PlayerPrefs.GetString("tutor"));
        }
        set
        {
            PlayerPrefs.SetString("tutor", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public MenusManager MenuManager { get { return _menuManager; } }

    public EndBattleFingerEffect EndBattleFingerEffect { get { return _endBattleFingerEffect; } }
    public LevelManager levelManager;
    public ArenasManager arenaManager;
    /// <summary>
    /// Registering first lets other code, such as TimerController reading GameType, reach this
    /// instance through AppModel. The menus are then enabled according to whether a player name is
    /// stored.
    /// </summary>
    private void Awake()
    {
        AppModel.Instance.GameController = this;

        EnabledMenu();
    }

    private void Update()
    {
        if (_isWaitingForStart && Input.GetMouseButtonUp(0))
        {
            // Cleared first so that one click starts only one round.
            _isWaitingForStart = false;

            switch (GameType)
            {
                case LevelType.HitTheApple:
                    GenerateHitTheAppleLvl();

                    // Same camera move and left-side attack setup that Restart uses for
                    // Hit-the-Apple.
                    AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition(0, null, 1);
                    AppModel.Instance.ControllersManager.AttackController.Initialize(true);
                    break;
            }

            // Reset so that the new round's death checks and results count again.
            IsLevelCompleted = false;
        }

        if (_isFinHitTheApple && Input.GetMouseButtonUp(0))
        {
            _isFinHitTheApple = false;

            OnClickBackToMenu();
        }
    }

    private void OnActionStartGame()
    {
        if (actionStartGame == null) return;

        actionStartGame();
    }

    private void EnabledMenu()
    {
        var hasPlayerName = PlayerPrefs.HasKey("playerName");

        _menuManager.EnabledMenus(hasPlayerName);
    }

    /// <summary>
    /// The shorter overloads pass 0 for any reward not given.
    /// </summary>
    public void StartGame(LevelType gameType)
    {
        StartGame(gameType, 0, 0);
    }

    public void StartGame(LevelType gameType, int goldWin)
    {
        StartGame(gameType, goldWin, 0);
    }

    public void StartGame(LevelType gameType, int goldWin, int loserGold)
    {
        GoldWin = goldWin;

        var playerInfo = AppModel.Instance.PlayerInfo;

        // The tutorial guarantees one Triple Arrow and one Heal_40, then equips the arrow in slot
        // 1 and the heal as the battle item. ClearSlots undoes the equipping after the battle.
        if (IsTutor)
        {
            if (playerInfo.GetInventoryItemsCount(ArrowType.TripleArrow) == 0)
            {
                playerInfo.AddItemToInventory(ArrowType.TripleArrow, 1);
            }
            if (playerInfo.GetInventoryItemsCount(PowerUp.Heal_40) == 0)
            {
                playerInfo.AddItemToInventory(PowerUp.Heal_40, 1);
            }
            playerInfo.SwitchArrow(1, ArrowType.TripleArrow);
            playerInfo.SetItemForBattle(PowerUp.Heal_40);
        }

        _game.gameObject.SetActive(true);

        // Found once and cached; Clear uses it to wipe old trails.
        if (_arrowTrail == null)
        {
            _arrowTrail = FindObjectOfType<ArrowTrail>();
        }

        // Must be set before the level is generated. ShowPlayersInfo picks how names are shown by
        // GameType, and TimerController reads it when a timer is set.
        GameType = gameType;

        if (GameType != LevelType.HitTheApple && !IsTutor)
        {
            OnActionStartGame();
        }


        switch (gameType)
        {
            case LevelType.HitTheApple:
                // Scores are reset at the start of a run. _currentLevel is not reset here; Restart
                // and the leave paths reset it.
                _totalScoreHitApple = 0;
                _roundScoreHitApple = 0;
                GenerateHitTheAppleLvl();
                AppModel.Instance.ControllersManager.CameraController.SetCloudsSpeed(GameConstants.HitTheAppleCloudsSpeed);
                break;
            case LevelType.Multiplayer:
                GenerateMultiplayerLvl();
                break;
            case LevelType.AiOpponent:
                GenerateAiLvl();
                // A fresh statistic object for each AI game; BattleResult reports the win or loss
                // to it.
                BattleAiStatistic = new BattleAiStatisticController();
                break;
        }


        // These run after generation so that the camera and attack controllers work on the new
        // level. The attack side comes from PlayerPosition, which must already be set.
        AppModel.Instance.ControllersManager.CameraController.Initialize();
        AppModel.Instance.ControllersManager.AttackController.Initialize(PlayerPosition == GameSide.Left);
        AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.StartLvl, ArrowType.SimpleArrow);
        // Chat is enabled only in multiplayer and turned off for the other types.
        AppModel.Instance.ControllersManager.ChatController.Enable(GameType == LevelType.Multiplayer);
        AppModel.Instance.ControllersManager.CameraController.ShowClouds(true);
        AppModel.Instance.ControllersManager.MusicController.PlayMusic(Music.Game);
    }

    /// <summary>
    /// Call before StartGame for duel modes, because the level generator,
    /// InitializeMultiplayerPlayers and AttackController.Initialize all read it.
    /// </summary>
    public void SetPlayerPosition(GameSide playerPosition)
    {
        PlayerPosition = playerPosition;
    }

    /// <summary>
    /// In duel modes StartGame replaces these with the characters found in the scene, and Clear
    /// nulls them.
    /// </summary>
    public void SetPlayers(Character player, Character opponent)
    {
        Player = player;
        Opponent = opponent;
    }

    /// <summary>
    /// Only the opponent panel is shown here. The generator receives the current level number and
    /// this controller, and the camera bounds are refreshed once the level exists.
    /// </summary>
    private void GenerateHitTheAppleLvl()
    {
        Clear();
        ShowPlayersInfo(true);

        AppModel.Instance.ControllersManager.LevelGeneratorController.GenerateHitTheAppleLvl(_currentLevel, this);
        AppModel.Instance.ControllersManager.CameraController.UpdateLvlBounds();
    }
    private void GenerateMultiplayerLvl()
    {
        Clear();
        ShowPlayersInfo(true, true);

        AppModel.Instance.ControllersManager.LevelGeneratorController.GenerateMultiplayerLvl(PlayerPosition, AppModel.Instance.MultiplayerController.LvlIndex);
        InitializeMultiplayerPlayers();

        // Start positions come from the characters' parent transforms, so this must follow
        // InitializeMultiplayerPlayers.
        PlayerStartPosition = Player.transform.parent.transform.position;
        OpponentStartPosition = Opponent.transform.parent.transform.position;
    }

    private void GenerateAiLvl()
    {
        Clear();
        ShowPlayersInfo(true, true);
        // Random.Range with ints excludes the maximum, so with 5 level infos the arena is 1 to 4
        // and index 0 is never picked.
        NUM_ARENA = Random.Range(1, LevelManager.Instance.LevelsInfos.Count);
        AppModel.Instance.ControllersManager.LevelGeneratorController.GenerateAiLvl(PlayerPosition, IsTutor ? 3 : NUM_ARENA);
        InitializeMultiplayerPlayers();

        PlayerStartPosition = Player.transform.parent.transform.position;
        OpponentStartPosition = Opponent.transform.parent.transform.position;
    }

    /// <summary>
    /// Every Character in the scene whose Position matches PlayerPosition becomes Player, and any
    /// other becomes Opponent. With more than one character on a side, the last one found wins.
    /// </summary>
    private void InitializeMultiplayerPlayers()
    {
        var characters = FindObjectsOfType<Character>();

        foreach (var character in characters)
        {
            if (character.Position == PlayerPosition)
            {
                Player = character;
            }
            else
            {
                Opponent = character;
            }
        }
    }

    public void ShowGame(bool show)
    {
        _game.gameObject.SetActive(show);
    }

    /// <summary>
    /// Resets per-battle state only and does not destroy the level, so callers that leave the game
    /// also call DestroyAll.
    /// </summary>
    private void Clear()
    {
        Player = null;
        Opponent = null;
        AppModel.Instance.ControllersManager.ResultUIController.ShowResultUI(false, true, false);
        AppModel.Instance.ControllersManager.AttackController.Reset();

        if (_arrowTrail != null)
        {
            _arrowTrail.ClearTrail();
        }

        _playerInfoController.Reset();
        _opponentInfoController.Reset();
    }

    /// <summary>
    /// Ends a duel: it marks the level complete, adds arena experience and shows the result. It
    /// also reports the result to the mode's tracker, updates the total and period ratings, plays
    /// the sound and resets the loadout.
    /// </summary>
    public void BattleResult(bool isWin)
    {
        IsLevelCompleted = true;
        var id = CurrentCategory.ToString();
        var level = AppModel.Instance.PlayerInfo.Lvl;

        // Experience comes from the arena table, keyed by CurrentCategory as a string and by the
        // player's level. It is added to _expFromBattles rather than credited now.
        var arenaInfo = ArenasManager.Instance.Arenas[id].ArenaExpInfo[level];

        _expFromBattles += isWin ? arenaInfo.WinExp : arenaInfo.LoseExp;


        AppModel.Instance.ControllersManager.CameraController.Reset();
        AppModel.Instance.ControllersManager.ResultUIController.ShowResultUI(true, isWin, false);

        switch (GameType)
        {
            case LevelType.Multiplayer:
                AppModel.Instance.MultiplayerController.SetWin(isWin);
                break;
            case LevelType.AiOpponent:
                BattleAiStatistic.SetWin(isWin);
                break;
        }

        var currentPlayer = AppModel.Instance.PlayerInfo;
        var opponent = AppModel.Instance.GetOpponentByIndex(0);
        // The delta is kept in _addRating because the period-rating callback, which runs after the
        // PlayFab reply, must add the same amount.
        _addRating = RatingCalculate.GetRating(isWin, CurrentCategory, currentPlayer, opponent);
        AppModel.Instance.PlayerInfo.AddRating(_addRating);
        PlayfabManager.I.UpdateStatistics("TotalRate", currentPlayer.TotalRating);

        UpdateWeekRating();

        AppModel.Instance.ControllersManager.SoundController.PlaySound(isWin ? Sound.Win : Sound.Lose, ArrowType.SimpleArrow);
        ClearSlots();
    }

    private void ClearSlots()
    {
        AppModel.Instance.PlayerInfo.SetItemForBattle(PowerUp.None);
        AppModel.Instance.PlayerInfo.SwitchArrow(1, ArrowType.SimpleArrow);
        AppModel.Instance.PlayerInfo.SwitchArrow(2, ArrowType.SimpleArrow);
    }

    private int _addRating;

    /// <summary>
    /// Reply handler for the period statistic: a missing statistic counts as 0, the latest rating
    /// delta is added, and the sum is uploaded back.
    /// </summary>
    private void ReceivedStatistic(StatisticValue statistic)
    {
        AppModel.Instance.PlayerInfo.PeriodRate = statistic != null ? statistic.Value : 0;
        AppModel.Instance.PlayerInfo.AddPeriodRate(_addRating);
        PlayfabManager.I.UpdateStatistics("PeriodRate", AppModel.Instance.PlayerInfo.PeriodRate);
    }

    private void UpdateWeekRating()
    {
        Debug.Log("ParseController.Instance.GetWeekRaiting:");
        PlayfabManager.I.GetStatistics("PeriodRate", ReceivedStatistic);
    }

    /// <summary>
    /// The stored record (0 when absent) is compared with the run total, and a higher total is
    /// saved and returned. For example, stored 120 and total 150 give 150, while a tie keeps the
    /// stored value.
    /// </summary>
    private int GetBestScoreHitApple()
    {
        var score = PlayerPrefs.GetInt("BestScoreHitApple");

        if (score < _totalScoreHitApple)
        {
            PlayerPrefs.SetInt("BestScoreHitApple", _totalScoreHitApple);
            PlayerPrefs.Save();

            return _totalScoreHitApple;
        }
        else
        {
            return score;
        }
    }

    /// <summary>
    /// Situation 0 is a cleared round: the level number rises, the round score is taken and added,
    /// and Update waits for a click to build the next level. CheckLevelResult passes 1 when the
    /// Opponent dies, which stops the timer and ends the run; 2 ends the run with the third result
    /// flag set. Both wait for a click back to the menu.
    /// </summary>
    public void LevelCompleteHitTheApple(int situation)
    {
        IsLevelCompleted = true;
        var resultUi = AppModel.Instance.ControllersManager.ResultUIController;

        switch (situation)
        {
            case 0:
                _currentLevel++;
                _roundScoreHitApple = AppModel.Instance.ControllersManager.AttackController.GetScoreHitAppleAndStopTimer();
                // Rounds scoring 200 and then 150 give a total of 350.
                _totalScoreHitApple = _totalScoreHitApple + _roundScoreHitApple;
                _bestScoreHitApple = GetBestScoreHitApple();
                _isWaitingForStart = true;

                resultUi.ShowResultUI(true, true, false);
                resultUi.ShowScoreHitApple(_roundScoreHitApple, _totalScoreHitApple, _bestScoreHitApple);
                break;
            case 1:
                AppModel.Instance.ControllersManager.AttackController.StopTimer();
                resultUi.ShowResultUI(true, false, false);
                resultUi.ShowScoreHitApple(_roundScoreHitApple, _totalScoreHitApple, _bestScoreHitApple);
                _isFinHitTheApple = true;
                break;
            case 2:
                resultUi.ShowResultUI(true, false, true);
                resultUi.ShowScoreHitApple(_roundScoreHitApple, _totalScoreHitApple, _bestScoreHitApple);
                _isFinHitTheApple = true;
                break;
        }
        // The banner is destroyed whichever situation occurred.
        AdsController.DestroyBanner();


        AppModel.Instance.ControllersManager.SoundController.PlaySound(situation == 0 ? Sound.Win : Sound.Lose, ArrowType.SimpleArrow);
    }

    /// <summary>
    /// Only Hit-the-Apple can restart. Level, scores and the completion flag return to their start
    /// values while the stored best stays, and the camera and attack are set up again after the new
    /// level is built.
    /// </summary>
    public void Restart()
    {
        switch (GameType)
        {
            case LevelType.HitTheApple:
                AppModel.Instance.ControllersManager.CameraController.Reset();

                _currentLevel = 1;
                _totalScoreHitApple = 0;
                _roundScoreHitApple = 0;
                IsLevelCompleted = false;

                GenerateHitTheAppleLvl();

                AppModel.Instance.ControllersManager.CameraController.Initialize();
                AppModel.Instance.ControllersManager.AttackController.Initialize(true);
                AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition(0, null, 1);
                break;
        }
    }

    /// <summary>
    /// Replays the same GameType with the stored GoldWin through the full StartGame path, then
    /// hides the result screen.
    /// </summary>
    public void RematchLvl()
    {
        AppModel.Instance.ControllersManager.CameraController.Reset();

        IsLevelCompleted = false;



        StartGame(GameType, GoldWin);

        AppModel.Instance.ControllersManager.ResultUIController.ShowResultUI(false, true, false);
    }

    /// <summary>
    /// Saves the player first, then tears the game down, leaves any multiplayer room and credits
    /// the pending experience. After a tutorial AI battle it returns to the main menu for the next
    /// tutorial scene; otherwise the main menu starts a new AI game.
    /// </summary>
    public void OnRefreshAiMatch()
    {
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        AppModel.Instance.ControllersManager.CameraController.Reset();

        Clear();
        AppModel.Instance.ControllersManager.LevelGeneratorController.DestroyAll();

        _currentLevel = 1;
        IsLevelCompleted = false;

        if (GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.ConnectionController.LeaveRoom();
        }

        AppModel.Instance.PlayerInfo.AddExperience(_expFromBattles);
        _expFromBattles = 0;

        AppModel.Instance.ControllersManager.CameraController.ShowClouds(false);

        if (GameType == LevelType.AiOpponent && IsTutor)
        {
            _game.gameObject.SetActive(false);
            _menuManager.MainMenu.gameObject.SetActive(true);
            _menuManager.StaticMenu.gameObject.SetActive(true);
            ClearSlots();

            AppModel.Instance.ControllersManager.MusicController.PlayMusic(Music.MainMenu);

            _menuManager.MainMenu.ShowTutorScene2();
        }
        else
        {
            _menuManager.MainMenu.OnStartAiGame();
        }
    }

    /// <summary>
    /// Same teardown as OnRefreshAiMatch but without leaving a room; it ends by initialising the
    /// existing connection controller again for a new PvP match.
    /// </summary>
    public void OnRefreshPvP()
    {
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        AppModel.Instance.ControllersManager.CameraController.Reset();

        Clear();

        AppModel.Instance.ControllersManager.LevelGeneratorController.DestroyAll();

        _currentLevel = 1;
        IsLevelCompleted = false;
        AppModel.Instance.PlayerInfo.AddExperience(_expFromBattles);
        _expFromBattles = 0;

        AppModel.Instance.ControllersManager.CameraController.ShowClouds(false);

        AppModel.Instance.ConnectionController.Initialize();
    }

    public void OnRefreshPvPFromBot() {
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        AppModel.Instance.ControllersManager.CameraController.Reset();

        Clear();

        AppModel.Instance.ControllersManager.LevelGeneratorController.DestroyAll();

        _currentLevel = 1;
        IsLevelCompleted = false;
        AppModel.Instance.PlayerInfo.AddExperience(_expFromBattles);
        _expFromBattles = 0;

        AppModel.Instance.ControllersManager.CameraController.ShowClouds(false);

        // A new Multiplayer prefab is loaded from Resources, and its controllers replace those in
        // AppModel before the connection is initialised.
        var multiplayerConnection = (GameObject)Instantiate(Resources.Load("Multiplayer"));
        AppModel.Instance.MultiplayerController = multiplayerConnection.GetComponent<MultiplayerController>();
        AppModel.Instance.ConnectionController = multiplayerConnection.GetComponent<ConnectionController>();

        AppModel.Instance.ConnectionController.Initialize();
    }

    /// <summary>
    /// Full return to the menu: the level is destroyed, any multiplayer room is left, experience is
    /// credited, the menus replace the game and the loadout is reset. The save comes last so that
    /// it includes the credited experience and the cleared slots.
    /// </summary>
    public void OnClickBackToMenu()
    {
        AppModel.Instance.ControllersManager.CameraController.Reset();

        Clear();
        AppModel.Instance.ControllersManager.LevelGeneratorController.DestroyAll();

        _currentLevel = 1;
        IsLevelCompleted = false;

        if (GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.ConnectionController.LeaveRoom();
        }

        AppModel.Instance.PlayerInfo.AddExperience(_expFromBattles);
        _expFromBattles = 0;

        AppModel.Instance.ControllersManager.CameraController.ShowClouds(false);

        _game.gameObject.SetActive(false);
        _menuManager.MainMenu.gameObject.SetActive(true);
        _menuManager.StaticMenu.gameObject.SetActive(true);
        ClearSlots();

        AppModel.Instance.ControllersManager.MusicController.PlayMusic(Music.MainMenu);
        if (GameType == LevelType.AiOpponent && IsTutor)
        {
            _menuManager.MainMenu.ShowTutorScene2();
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
    }

    /// <summary>
    /// HP is shown as a fraction, and the float cast avoids integer division, so 30 of 120 HP gives
    /// 0.25 rather than 0.
    /// </summary>
    public void UpdatePlayersHp()
    {
        if (Player != null)
        {
            _playerInfoController.ChangeHpView((float)Player.HitPoints / Player.MaxHitPoints);
        }

        if (Opponent != null)
        {
            _opponentInfoController.ChangeHpView((float)Opponent.HitPoints / Opponent.MaxHitPoints);
        }

        CheckLevelResult();
    }

    public void UpdatePlayerHp(int damage, BodyPart bodyPart)
    {
        // HP is clamped at 0, so 20 HP taking 35 damage gives 0. That flags the hit to ShowDamage
        // as lethal and skips the hit animation.
        var hp = Mathf.Max(Player.HitPoints - damage, 0);

        if (Player != null)
        {
            _playerInfoController.ChangeHpView((float)hp / Player.MaxHitPoints);
        }

        Player.SetHp(hp);
        Player.ShowDamage(damage, bodyPart, hp <= 0);

        if (hp > 0)
        {
            Player.PlayAnimationHit(bodyPart);
        }

        CheckLevelResult();
    }

    public void UpdateOpponentHp()
    {
        if (Opponent != null)
        {
            _opponentInfoController.ChangeHpView((float)Opponent.HitPoints / Opponent.MaxHitPoints);
        }

        CheckLevelResult();
    }

    /// <summary>
    /// Only the turn owner is passed on to AttackController.
    /// </summary>
    public void SyncAfterDisconnect(int player, int opponent, bool playerTurn)
    {
        AppModel.Instance.ControllersManager.AttackController.SyncOpponentsTurn(playerTurn);
    }

    public bool OpponentTurn
    {
        get { return AppModel.Instance.ControllersManager.AttackController.OpponentTurn; }
    }

    /// <summary>
    /// Hit-the-Apple needs an Opponent, and the duel modes need both characters. A battle ends once:
    /// if both die in one check it is a win, and later HP updates change no result.
    /// </summary>
    private void CheckLevelResult()
    {
        switch (GameType)
        {
            case LevelType.HitTheApple:
                if (Opponent.IsDead)
                {                    
                    LevelCompleteHitTheApple(1);
                }
                break;
            case LevelType.Multiplayer:
            case LevelType.AiOpponent:
                if (Opponent.IsDead && !IsLevelCompleted)
                { 
                    BattleResult(true);

                    if (IsTutor && _endBattleFingerEffect != null)
                    {
                        AppModel.Instance.PlayerInfo.SwitchArrow(1, ArrowType.SimpleArrow);
                        AppModel.Instance.PlayerInfo.SetItemForBattle(PowerUp.None);
                    }
                }

                if (Player.IsDead && !IsLevelCompleted)
                {
                    BattleResult(false);

                    if (IsTutor && _endBattleFingerEffect != null)
                    {
                        AppModel.Instance.PlayerInfo.SwitchArrow(1, ArrowType.SimpleArrow);
                        AppModel.Instance.PlayerInfo.SetItemForBattle(PowerUp.None);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The first flag controls the opponent panel and the second the player panel, which defaults
    /// to hidden, so Hit-the-Apple shows only the opponent panel.
    /// </summary>
    private void ShowPlayersInfo(bool opponent, bool player = false)
    {
        _playerInfoController.Show(player);
        _opponentInfoController.Show(opponent);

        SetPlayersNames();
    }

    private void SetPlayersNames()
    {
        // Names appear only in duel modes, and the opponent's name comes from AppModel's first
        // opponent.
        if (GameType == LevelType.Multiplayer || GameType==LevelType.AiOpponent)
        {
            _playerInfoController.ShowPlayerName(true, AppModel.Instance.PlayerInfo.Name);
            _opponentInfoController.ShowPlayerName(true, AppModel.Instance.GetOpponentByIndex(0).Name);
        }
        else
        {
            _playerInfoController.ShowPlayerName(false, null);
            _opponentInfoController.ShowPlayerName(false, null);
        }
    }

    /// <summary>
    /// With LevelType.None, neither Update nor CheckLevelResult matches any case.
    /// </summary>
    public void ClearGameType()
    {
        GameType = LevelType.None;
    }
}
