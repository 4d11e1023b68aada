/*
 * Drives the pre-fight multiplayer lobby panel. It shows the local player's name, level, portrait
 * and the arena prize, waits for an opponent, and starts the fight when both sides are ready or a
 * 10-second timer ends. While no opponent has arrived, Update counts down a 20-second search, and
 * in the lower arena categories it then swaps in a bot. MultiplayerController calls SetOpponent
 * when the peer's info arrives, OpponentReady when the peer readies, and ResetOpponent when the
 * peer leaves in the lobby.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PlayersMultiplayerInfoController : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh _prizeLabel;
    [SerializeField] private tk2dTextMesh _playerLvl;
    [SerializeField] private tk2dTextMesh _opponentLvl;
    [SerializeField] private tk2dTextMesh _playerName;
    [SerializeField] private tk2dTextMesh _opponentName;
    [SerializeField] private tk2dTextMesh _playerNameShadow;
    [SerializeField] private tk2dTextMesh _opponentNameShadow;
    [SerializeField] private tk2dSprite _defaultIcon;
    [SerializeField] private tk2dSpriteFromTexture _portraitFB;
    [SerializeField] private tk2dSprite _defaultIconOp;
    [SerializeField] private tk2dSpriteFromTexture _portraitFBOp;
    [SerializeField] private GameObject _opponentInfo;
    [SerializeField] private GameObject _fightButton;
    [SerializeField] private GameObject _fightButtonBlock;
    [SerializeField] private TimerController _timer;
    [SerializeField] private GameObject _playerReady;
    [SerializeField] private GameObject _opponentReady;
    [SerializeField] private GameObject _commonMenu;

    private MultiplayerMenuController _multiplayerMenuController;

    public bool IsMultiplayerMenuActive { get { return gameObject.activeSelf; } }

    /// <summary>
    /// Set once an opponent is found or a bot is swapped in, which stops the search countdown in
    /// Update. Initialize clears it.
    /// </summary>
    private bool _isStopTimer = false;
    private float _searchTimeLeft = 20f;
    /// <summary>
    /// Key into ArenasManager.Arenas, taken from the current arena category.
    /// </summary>
    private string _nameArena = "1";

    /// <summary>
    /// Clears any earlier opponent state first, then fills in the local player. A social portrait,
    /// if the user has an icon URL, is loaded through the texture cache and applied in
    /// AddTextureForPlayer.
    /// </summary>
    public void Initialize()
    {
        gameObject.SetActive(true);
        ResetOpponent();

        _nameArena = AppModel.Instance.GameController.CurrentCategory.ToString();
        Debug.Log("NameArena:" + _nameArena);

        _prizeLabel.text = ArenasManager.Instance.Arenas[_nameArena].WinGold.ToString();

        _playerLvl.text = AppModel.Instance.PlayerInfo.Lvl.ToString();
        _playerNameShadow.text = AppModel.Instance.PlayerInfo.Name;
        _playerName.text = AppModel.Instance.PlayerInfo.Name;

        _multiplayerMenuController = MenusManager.I.MultiplayerMenu;

        if (!string.IsNullOrEmpty(FBManager.Instance.UserIconUrl))
        {
            _defaultIcon.gameObject.SetActive(false);
            _portraitFB.gameObject.SetActive(true);
            ExternalTextureCache.Instance.GetTexture(FBManager.Instance.UserIconUrl, AddTextureForPlayer);
        }
        else
            _portraitFB.gameObject.SetActive(false);


        _isStopTimer = false;
        _searchTimeLeft = 20f;
    }

    /// <summary>
    /// Leaves the Photon room, switches the battle to a bot opponent, and opens the statistic menu
    /// for the same arena.
    /// </summary>
    private void SwapOpponentAi()
    {
        _isStopTimer = true;
        AppModel.Instance.ConnectionController.LeaveRoom();
        AppModel.Instance.GameController.CurrentBattleType = BattleType.Bot;

        AppModel.Instance.SetOpponent(CharacterInfo.CreateBotInfo());
        
        AppModel.Instance.GameController.MenuManager.StatisticMenu.Initialize(_nameArena);
    }

    public void ResetOpponent()
    {
        _timer.Stop();
        _fightButtonBlock.SetActive(false);
        _fightButton.SetActive(false);
        _opponentInfo.SetActive(false);
        _playerReady.SetActive(false);
        _opponentReady.SetActive(false);
    }

    /// <summary>
    /// Reads the opponent at index 0. The default icon stays visible until a portrait texture
    /// arrives. The 10-second timer calls StartGame even if the fight button was never pressed.
    /// </summary>
    public void SetOpponent()
    {
        _isStopTimer = true;
        _opponentLvl.text = AppModel.Instance.GetOpponentByIndex(0).Lvl.ToString();
        _opponentName.text = AppModel.Instance.GetOpponentByIndex(0).Name;
        _opponentNameShadow.text = AppModel.Instance.GetOpponentByIndex(0).Name;

        _portraitFBOp.gameObject.SetActive(false);
        _defaultIconOp.gameObject.SetActive(true);

        if (!string.IsNullOrEmpty(AppModel.Instance.GetOpponentByIndex(0).IconUrl))
            ExternalTextureCache.Instance.GetTexture(AppModel.Instance.GetOpponentByIndex(0).IconUrl, AddTextureForOpp);

        _opponentInfo.SetActive(true);
        _fightButton.SetActive(true);
        _timer.SetTimer(10, StartGame);
    }


    public void OpponentReady()
    {
        _opponentReady.SetActive(true);
    }

    /// <summary>
    /// Publishes the started state to the room, starts a PvP level, and hides this panel and the
    /// common menu.
    /// </summary>
    private void StartGame()
    {
        AppModel.Instance.MultiplayerController.SetGameIsStarted();

        AppModel.Instance.GameController.CurrentBattleType = BattleType.PvP;
        AppModel.Instance.GameController.StartGame(LevelType.Multiplayer);
        _commonMenu.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The ready request passes StartGame as the callback that runs once the opponent is also
    /// ready. The block overlay covers the fight button after the first press.
    /// </summary>
    private void OnClickFightButton()
    {
        AppModel.Instance.MultiplayerController.PlayerReady(StartGame);
        _playerReady.SetActive(true);
        _fightButtonBlock.SetActive(true);
    }

    /// <summary>
    /// Works only while joined to a room. The leave callback is subscribed before LeaveRoom so its
    /// completion is not missed.
    /// </summary>
    private void OnClickBack()
    {
        if (AppModel.Instance.ConnectionController.PeerState != PeerState.Joined)
            return;

        gameObject.SetActive(false);

        AppModel.Instance.ConnectionController.onLeaveRoomCallback += LeaveRoomComplete;
        AppModel.Instance.ConnectionController.LeaveRoom();
    }

    /// <summary>
    /// Unsubscribes so the handler runs once per back press, then shows an interstitial ad and
    /// brings back the multiplayer and static menus.
    /// </summary>
    private void LeaveRoomComplete()
    {
        if (AppModel.Instance.ConnectionController.onLeaveRoomCallback != null)
            AppModel.Instance.ConnectionController.onLeaveRoomCallback -= LeaveRoomComplete;

        AppodealManager.I.ShowInterstitial();

        _multiplayerMenuController.gameObject.SetActive(true);
        AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds a sprite from the downloaded texture at 70 pixels per metre, anchored at its centre,
    /// and raises its sorting order to 1.
    /// </summary>
    private void AddTextureForPlayer(Texture texturePortrait)
    {
        var collectionSize = new tk2dSpriteCollectionSize { pixelsPerMeter = 70f };

        _portraitFB.Create(collectionSize, texturePortrait, tk2dBaseSprite.Anchor.MiddleCenter);

        var sprite = _portraitFB.gameObject.GetComponent(typeof(tk2dSprite)) as tk2dSprite;

        if (sprite != null)
            sprite.SortingOrder = 1;
    }

    /// <summary>
    /// Same sprite setup as the player portrait, but this one also swaps the default opponent icon
    /// for the portrait once the texture arrives.
    /// </summary>
    private void AddTextureForOpp(Texture texturePortrait)
    {
        var collectionSize = new tk2dSpriteCollectionSize { pixelsPerMeter = 70f };
        _portraitFBOp.Create(collectionSize, texturePortrait, tk2dBaseSprite.Anchor.MiddleCenter);
        var sprite = _portraitFBOp.gameObject.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
        if (sprite != null)
            sprite.SortingOrder = 1;
        _defaultIconOp.gameObject.SetActive(false);
        _portraitFBOp.gameObject.SetActive(true);
    }

    /// <summary>
    /// At 60 fps the 20 seconds take about 1200 frames. After that, in categories above Second the
    /// method keeps returning and the search goes on; otherwise SwapOpponentAi runs once, because
    /// it sets _isStopTimer.
    /// </summary>
    void Update()
    {
        if (_isStopTimer)
            return;

        if (_searchTimeLeft > 0)
        {
            _searchTimeLeft -= Time.deltaTime;
            return;
        }
        if (AppModel.Instance.GameController.CurrentCategory > ArenaCategory.Second)
            return;

        SwapOpponentAi();
    }
}
