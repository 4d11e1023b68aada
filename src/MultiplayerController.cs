/*
 * Coordinates a two-player match over Photon. The outgoing methods send RPCs through the scene
 * PhotonView, either to the other client or, for chat and wind, to all clients. The [RPC] methods
 * receive the peer's calls and hand them on to the controllers held by AppModel. The class also
 * keeps per-match statistics and win counts, and runs two two-sided handshakes: ready before a
 * fight and play-again after one. Update drives a delayed result menu and a reconnection
 * countdown, and it does nothing until Initialize has run.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public class MultiplayerController : Photon.MonoBehaviour
{
    private const float CallingTime = 2f;
    private const float RequestInterval = 3f;
    /// <summary>
    /// Seconds the opponent may stay disconnected before the match is settled. It is also the first
    /// number shown in the countdown.
    /// </summary>
    private const float ReconnectionTimeout = 15f;

    [SerializeField] private PlayersMultiplayerInfoController _playersInfoController;
    [SerializeField] private ResultMenuController _resultMenuController;
    [SerializeField] private GameObject _playersCommon;
    [SerializeField] private GameObject _foodPopup;

    public BattleStatistic PlayerStatistic { get; private set; }
    public BattleStatistic OpponentStatistic { get; private set; }

    public int PlayerWin { get; private set; }
    public int OpponentWin { get; private set; }
    public bool IsWin { get; private set; }

    /// <summary>
    /// Cached in Awake. Every RPC goes through it, so the peer must have methods with the same
    /// names on its own copy of this component.
    /// </summary>
    private PhotonView ScenePhotonView;

    private float _lastCallingTime;
    /// <summary>
    /// Both play-again flags must be true before CheckPlayAgain restarts the match, and it clears
    /// both flags once it does.
    /// </summary>
    private bool _playerWantPlayAgain;
    private bool _opponentWantPlayAgain;
    private bool _isCharacterInfoSend;
    private bool _initialized;
    /// <summary>
    /// Ready handshake: the stored callback fires only once _playerReady and _opponentReady are
    /// both true.
    /// </summary>
    private Action _playersReadyCallback;
    private bool _playerReady;
    private bool _opponentReady;

    /// <summary>
    /// Result-menu delay: ShowResultMenu(true) sets the wait and the need flag, and Update counts
    /// the wait down.
    /// </summary>
    private float _waitForShowMenuTime;
    private bool _needShowResultMenu;
    private bool _isShowResultMenu;

    private float _remainingTimeForDisconnect;
    private float _lastRequestTime;

    private float _opponentDisconnectTime;
    private bool _isDisconnectionTimerEnabled;

    private string _roomName;
    /// <summary>
    /// Set by SetGameIsStarted and cleared when the result menu is requested. PlayerDisconnected
    /// uses it to choose between waiting for a reconnection and resetting the lobby.
    /// </summary>
    private bool _isGameStarted;

    private MessageWindow _messageWindow;
    private GameObject _activeEnergyPopup;

    private bool _isConnect;
    private ConnectionState _connectionState;
    private PeerState _peerState;
    private Action<ConnectionState> onChangedConnectionState;
    private Action<PeerState> onChangedPeerState;
    private Action onLeftRoomCallback;

	/// <summary>
	/// Stores the new state and passes it to the subscriber, if any.
	/// </summary>
	private void OnChangedConnectionState(ConnectionState newState)
	{
	    Debug.Log("newConState:" + newState);
		_connectionState = newState;
		if(onChangedConnectionState != null)
		onChangedConnectionState(newState);
	}

	private void OnChangedPeerState(PeerState newState)
	{
		Debug.Log("newPeerState:" + newState);

        _peerState = newState;

		if(onChangedPeerState != null)
		onChangedPeerState(newState);
	}
	
	/// <summary>
	/// With automaticallySyncScene on, clients follow the scene that the master client loads. A
	/// connection is started only when the peer was just created, so an existing connection is left
	/// alone.
	/// </summary>
	public void Awake()
	{
		PhotonNetwork.automaticallySyncScene = true;

		if(PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
		{
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
		ScenePhotonView = GetComponent<PhotonView>();
	}

	/// <summary>
	/// Result menu example: ShowResultMenu(true) sets 3 seconds, and each frame subtracts
	/// deltaTime. On the first frame where the wait is at or below zero, the game view is hidden
	/// and the menu shown. The flag is then cleared, so this happens once per request.
	/// </summary>
	private void Update()
	{
	    if (!_initialized)
	        return;

	    if (_needShowResultMenu)
	    {
	        if (_waitForShowMenuTime > 0)
	            _waitForShowMenuTime -= Time.deltaTime;
	        else
	        {
				AppModel.Instance.GameController.ShowGame(false);
	            _resultMenuController.Show(true);
	            _needShowResultMenu = false;
	        }
	    }

	    DisconnectionOpponentTimerProcess();
	}

    /// <summary>
    /// Replaces both statistics objects but leaves PlayerWin and OpponentWin alone, so win counts
    /// build up for as long as this component lives.
    /// </summary>
    public void Initialize()
    {
        PlayerStatistic = new BattleStatistic();
        OpponentStatistic = new BattleStatistic();

        _needShowResultMenu = false;
        _isShowResultMenu = false;
        _isDisconnectionTimerEnabled = false;

        _playersCommon.SetActive(true);

        _initialized = true;
    }

    private void OnClickAddFood()
    {
        _foodPopup.SetActive(true);
    }

    /// <summary>
    /// Publishes the arena category and an isStarted marker as room custom properties. This needs
    /// PhotonNetwork.room to be set, so the client must be inside a room.
    /// </summary>
    public void SetGameIsStarted()
    {
        _isGameStarted = true;

        var properties = new Hashtable();
        properties.Add("category", AppModel.Instance.GameController.CurrentCategory);
        properties.Add("isStarted", 1);

        PhotonNetwork.room.SetCustomProperties(properties);
    }

    public void DisableInfo()
    {
        _resultMenuController.gameObject.SetActive(false);
        _playersCommon.SetActive(false);
    }

    /// <summary>
    /// IsWin holds only the latest result, while the two counters add up across matches.
    /// </summary>
    public void SetWin(bool playerWin)
    {
        IsWin = playerWin;
        if (playerWin)
            PlayerWin++;
        else
            OpponentWin++;
    }

	/// <summary>
	/// Showing is not immediate: it arms the 3-second delay that Update handles. It also marks the
	/// game as not started, so a later disconnect is treated as a result-screen case. Hiding takes
	/// effect at once.
	/// </summary>
	public void ShowResultMenu(bool show)
	{
		if(show)
		{
		    _waitForShowMenuTime = 3;
            _needShowResultMenu = true;
            _isGameStarted = false;
            _isShowResultMenu = true;
		}
        else
        {
            _resultMenuController.Show(false);
        }
	}

    /// <summary>
    /// Runs when the reconnection countdown expires. It stops the timer and closes the waiting
    /// window. If the level was not already finished, it reports a win for the player through
    /// BattleResult(true), then hides the rematch button.
    /// </summary>
    private void OpponentDisconneted()
    {
        _isDisconnectionTimerEnabled = false;
        _messageWindow.Close();
        if (!AppModel.Instance.GameController.IsLevelCompleted)
            AppModel.Instance.GameController.BattleResult(true);
        _resultMenuController.ShowRematchButton(false);
        _resultMenuController.ShowReadyLabel(true, false, false);
    }
    
    /// <summary>
    /// Spawns the "MessageWindow" prefab from Resources. Its button uses the Disconnect action, so
    /// the player can give up before the countdown ends.
    /// </summary>
    private void SetOpponentDisconnectedTimer()
    {
        _messageWindow = ((GameObject)Instantiate(Resources.Load("MessageWindow"))).GetComponent<MessageWindow>();
        _messageWindow.Initialize("Opponent lost connection, please wait...", MessageWindowCallback.Disconnect);

        _opponentDisconnectTime = Time.time;
        _isDisconnectionTimerEnabled = true;
    }

    /// <summary>
    /// Countdown example: the disconnect happens at Time.time 100 and it is now 106.4. That leaves
    /// 15 - 6.4 = 8.6, shown as 8. Once more than 15 seconds have passed, OpponentDisconneted
    /// fires, and Math.Max keeps the shown number at 0 instead of going negative.
    /// </summary>
    private void DisconnectionOpponentTimerProcess()
    {
        if (!_isDisconnectionTimerEnabled)
            return;

        if (Time.time - _opponentDisconnectTime > ReconnectionTimeout)
            OpponentDisconneted();

        int time = Math.Max(0, (int)(ReconnectionTimeout - (Time.time - _opponentDisconnectTime)));
        _messageWindow.ChangeMessage("Opponent lost connection, please wait...\n" + time);
    }

    /// <summary>
    /// During a match, this starts the reconnection wait unless the result menu is already active.
    /// On the result screen, it only withdraws the opponent's play-again request. In the lobby, it
    /// clears the opponent panel and both handshakes and puts the local player back on the left
    /// side.
    /// </summary>
    public void PlayerDisconnected()
    {
		if (_isGameStarted)
		{
            if(!_resultMenuController.gameObject.activeSelf)
                SetOpponentDisconnectedTimer();
		}
		else
		{
            if(_isShowResultMenu)
            {
                _opponentWantPlayAgain = false;
                return;
            }

			_playersInfoController.ResetOpponent();

			_playerReady = false;
			_opponentReady = false;

		    _isCharacterInfoSend = false;

			AppModel.Instance.GameController.SetPlayerPosition(GameSide.Left);
		}
    }

	/// <summary>
	/// Expects the room to carry an int under the "map" custom property.
	/// </summary>
	public int LvlIndex
    {
        get { return (int) PhotonNetwork.room.customProperties["map"]; }
    }

    /// <summary>
    /// After the callback runs, both flags are reset, so a later round needs both sides to ready
    /// again.
    /// </summary>
    private void CheckPlayersIsReady()
    {
        if (_playerReady && _opponentReady)
        {
            _playersReadyCallback();
            _playerReady = false;
            _opponentReady = false;
        }
    }

    public void AddShotToStatistic(bool playerShot)
    {
        if (playerShot)
            PlayerStatistic.AddShot();
        else
            OpponentStatistic.AddShot();
    }

    public void AddHitToStatistic(bool playerShot, bool isHeadShot = false)
    {
        if (playerShot)
            PlayerStatistic.HitPlayer(isHeadShot);
        else
            OpponentStatistic.HitPlayer(isHeadShot);
    }

    /// <summary>
    /// Either side's request may arrive first. Each client sets its own flag and then checks, and
    /// each one restarts the match on its own side once it sees both flags.
    /// </summary>
    public void PlayAgain()
    {
        _playerWantPlayAgain = true;
        _resultMenuController.ShowReadyLabel(true, true, true);
        ScenePhotonView.RPC("OnOpponentClickPlayAgain", PhotonTargets.Others);
        CheckPlayAgain();
    }

    /// <summary>
    /// The restart clears both statistics, hides the result menu, publishes the room properties
    /// again through SetGameIsStarted, and reloads the level.
    /// </summary>
    private void CheckPlayAgain()
    {
        if (!_playerWantPlayAgain || !_opponentWantPlayAgain)
            return;

        _playerWantPlayAgain = false;
        _opponentWantPlayAgain = false;
        PlayerStatistic.Clear();
        OpponentStatistic.Clear();
        ShowResultMenu(false);
        SetGameIsStarted();
        AppModel.Instance.GameController.RematchLvl();
    }

    public void SendCharacterInfo()
	{
		ScenePhotonView.RPC("SetOpponentInfo", PhotonTargets.Others, AppModel.Instance.PlayerInfo.ToString());
	}

    public void SendActionToOpponent(ArrowInfo arrowInfo)
    {
        ScenePhotonView.RPC("OpponentAction", PhotonTargets.Others, arrowInfo.ToString());
    }

    public void SayPhrase(ChatPhrase phrase)
    {
        ScenePhotonView.RPC("ChatSay", PhotonTargets.All, phrase.ToString());
    }

    public void PlayerHealing(int addHp)
    {
        ScenePhotonView.RPC("HealingOpponent", PhotonTargets.Others, addHp);
    }

    public void LightningHitOpponent(int dmg)
    {
        ScenePhotonView.RPC("LightningHitPlayer", PhotonTargets.Others, dmg);
    }

    public void AmplifierDamage()
    {
        ScenePhotonView.RPC("OpponentAmplifierDamage", PhotonTargets.Others);
    }

    /// <summary>
    /// Damage and body part travel as text. RPCSendOpponentDamage on the peer turns them back into
    /// an int and a BodyPart.
    /// </summary>
    public void SendOpponentDamage(int damage, BodyPart bodyPart)
    {
        var parameters = new object[2];
        parameters[0] = damage.ToString();
        parameters[1] = bodyPart.ToString();
        ScenePhotonView.RPC("RPCSendOpponentDamage", PhotonTargets.Others, parameters);
    }

    public void Shield()
    {
        ScenePhotonView.RPC("OpponentShield", PhotonTargets.Others);
    }

    public void PlayerTimeUp()
    {
        ScenePhotonView.RPC("OpponentTimeUp", PhotonTargets.Others);
    }

    /// <summary>
    /// Only the master client sends, and it sends to All, including itself. Both clients then apply
    /// the same scenario through ChangeWind.
    /// </summary>
    public void SendWind(int scenarioIndex)
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("Sendwin:" + scenarioIndex);
            ScenePhotonView.RPC("ChangeWind", PhotonTargets.All, scenarioIndex.ToString());
        }
    }

    /// <summary>
    /// A second call is ignored while already ready, so the first callback is the one that runs
    /// when the opponent readies.
    /// </summary>
    public void PlayerReady(Action callback)
    {
        if(_playerReady)
            return;

        _playersReadyCallback = callback;
        _playerReady = true;

        ScenePhotonView.RPC("OpponentReady", PhotonTargets.Others);
        CheckPlayersIsReady();
    }

    /// <summary>
    /// The receiver gets the values in swapped roles. The sender's opponentHp arrives as the
    /// receiver's playerHp, and the sender's opponentTurn arrives as the receiver's playerTurn.
    /// </summary>
    public void SyncPlayersAfterDisconnect(int opponentHp, int playerHp, bool opponentTurn)
    {
        ScenePhotonView.RPC("SyncAfterDisconnect", PhotonTargets.Others, opponentHp, playerHp, opponentTurn);
    }

	public void OnCreatedRoom()
	{
		Debug.Log("OnCreatedRoom");
	}

	public void OnFailedToConnectToPhoton (object parameters)
	{
		Debug.Log("OnFailedToConnectToPhoton. StatusCode: " +  parameters);
	}

    [RPC]
    public void SyncAfterDisconnect(int playerHp, int opponentHp, bool playerTurn)
    {
        AppModel.Instance.GameController.SyncAfterDisconnect(playerHp, opponentHp, playerTurn);
    }

    [RPC]
    public void ChangeWind(string value)
    {
        // The wind scenario arrives as text and is parsed back to the int index that SendWind
        // sent.
        int scenarioIndex = int.Parse(value);
        Debug.Log("ChangeWind:" + value);
        AppModel.Instance.ControllersManager.AttackController.ChangeWind(scenarioIndex);
    }



    [RPC]
    public void OpponentAction(string info)
    {
        ArrowInfo arrowInfo = ArrowInfo.FromJson(info);
        AppModel.Instance.ControllersManager.AttackController.ShotOpponentArrow(arrowInfo);
    }

    [RPC]
    public void OpponentTimeUp()
    {
        AppModel.Instance.ControllersManager.AttackController.OpponentTimeUp();
    }

    [RPC]
    public void OnOpponentClickPlayAgain()
    {
        _opponentWantPlayAgain = true;
        _resultMenuController.ShowReadyLabel(true, false, true);
        CheckPlayAgain();
    }

    /// <summary>
    /// Receiving the opponent's info takes the arena buy-in in gold from the local player. It then
    /// stores the opponent and shows it in the lobby panel.
    /// </summary>
    [RPC]
    public void SetOpponentInfo(string opponentInfo)
    {
        var category = AppModel.Instance.GameController.CurrentCategory;
        var cost = ArenasManager.Instance.Arenas[category.ToString()].BuyIn;

        AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gold, cost);

        AppModel.Instance.SetOpponent(CharacterInfo.FromJson(opponentInfo));

        _playersInfoController.SetOpponent();
    }

    [RPC]
    public void ChatSay(string phrase)
    {
        // The phrase travels as its enum name. SayPhrase sends it to All, so the speaker hears it
        // too.
        ChatPhrase chatPhrase = (ChatPhrase) Enum.Parse(typeof (ChatPhrase), phrase);
        AppModel.Instance.ControllersManager.SoundController.SayPhrase(chatPhrase);
    }

    [RPC]
    public void HealingOpponent(int addHp)
    {
        AppModel.Instance.GameController.Opponent.Healing(addHp);
    }

    [RPC]
    public void LightningHitPlayer(int dmg)
    {
        AppModel.Instance.GameController.Player.LightningDamage(dmg);
    }

    [RPC]
    public void OpponentAmplifierDamage()
    {
        AppModel.Instance.GameController.Opponent.AmplifierDamage();
    }

    /// <summary>
    /// Field 0 is read as an int and field 1 as a BodyPart name, in the order SendOpponentDamage
    /// packs them.
    /// </summary>
    [RPC]
    public void RPCSendOpponentDamage(object[] parameters)
    {
        int damage = Convert.ToInt32(parameters[0]);
        BodyPart bodyPart = (BodyPart) Enum.Parse(typeof (BodyPart), parameters[1].ToString());

        AppModel.Instance.GameController.UpdatePlayerHp(damage, bodyPart);
    }

    [RPC]
    public void OpponentShield()
    {
        AppModel.Instance.GameController.Opponent.Shield();
    }

    /// <summary>
    /// Marks the peer as ready, shows its ready marker, and fires the start callback if the local
    /// player is ready as well.
    /// </summary>
    [RPC]
    private void OpponentReady()
    {
        _opponentReady = true;
        _playersInfoController.OpponentReady();
        CheckPlayersIsReady();
    }
}
