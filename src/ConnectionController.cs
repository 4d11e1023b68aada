using System;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Photon room of one "Multiplayer" object: it joins or creates a two-player room of the current
/// category, opens the waiting screen when in, and passes players coming and going on to the
/// MultiplayerController beside it. A new "Multiplayer" object is spawned for each search and the
/// old ones stay, while PUN callbacks reach every active MonoBehaviour, so only AppModel's current
/// ConnectionController answers them (a stale one still finishes its own LeaveRoom).
/// </summary>
public class ConnectionController : Photon.MonoBehaviour
{
    private const string GameVersion = "1.0";
    private const byte MaxPlayers = 2;

    [SerializeField] private PlayersMultiplayerInfoController _playersInfoController;

    /// <summary>
    /// Called each time a LeaveRoom completes, after its own onLeftRoom.
    /// </summary>
    public Action onLeaveRoomCallback;

    private Action _onLeftRoom;
    private bool _isRoomWanted;
    private bool _isJoining;
    private bool _isLeaving;

    public PeerState PeerState
    {
        get { return PhotonNetwork.connectionStateDetailed; }
    }

    private bool IsCurrent
    {
        get { return AppModel.Instance.ConnectionController == this; }
    }

    /// <summary>
    /// Joins a room of GameController.CurrentCategory, or creates one when none is free. A fresh
    /// peer is already connecting (MultiplayerController.Awake), and then the join waits for
    /// OnJoinedLobby; the same goes while a previous room is being left.
    /// </summary>
    public void Initialize()
    {
        _isRoomWanted = true;

        if (PhotonNetwork.connected)
        {
            TryJoinRoom();
        }
        else if (PeerState == PeerState.PeerCreated || PeerState == PeerState.Disconnected)
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    /// <summary>
    /// Stops any search, hides the multiplayer screens and leaves the room; onLeftRoom and then
    /// onLeaveRoomCallback run once it is left (at once when not in a room).
    /// </summary>
    public void LeaveRoom(Action onLeftRoom = null)
    {
        _isRoomWanted = false;
        _isJoining = false;
        _onLeftRoom = onLeftRoom;

        AppModel.Instance.MultiplayerController.DisableInfo();

        if (PhotonNetwork.room == null)
        {
            RoomLeft();
            return;
        }
        _isLeaving = true;
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// The player stops waiting for an opponent who lost connection (the message window's
    /// Disconnect button). The battle then ends as when the reconnection wait runs out, through
    /// MultiplayerController's own handler, which also stops its timer; the room is left from the
    /// result menu.
    /// </summary>
    public void OpponetDisconneted()
    {
        AppModel.Instance.MultiplayerController.gameObject.SendMessage("OpponentDisconneted");
    }

    private void TryJoinRoom()
    {
        if (!IsCurrent || !_isRoomWanted || _isJoining || PhotonNetwork.room != null)
        {
            return;
        }

        var expectedProperties = new Hashtable { { "category", AppModel.Instance.GameController.CurrentCategory } };
        _isJoining = PhotonNetwork.JoinRandomRoom(expectedProperties, MaxPlayers);
    }

    /// <summary>
    /// "map" is the level index both players build, picked as GameController picks AI arenas.
    /// </summary>
    private void CreateRoom()
    {
        var roomOptions = new RoomOptions
        {
            MaxPlayers = MaxPlayers,
            IsVisible = true,
            IsOpen = true,
            CustomRoomProperties = new Hashtable
            {
                { "category", AppModel.Instance.GameController.CurrentCategory },
                { "map", UnityEngine.Random.Range(1, LevelManager.Instance.LevelsInfos.Count) }
            },
            CustomRoomPropertiesForLobby = new[] { "category" }
        };
        _isJoining = PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    private void RoomLeft()
    {
        var onLeftRoom = _onLeftRoom;
        _onLeftRoom = null;

        if (onLeftRoom != null)
        {
            onLeftRoom();
        }
        if (onLeaveRoomCallback != null)
        {
            onLeaveRoomCallback();
        }
    }

    #region PUN callbacks

    private void OnConnectedToMaster()
    {
        TryJoinRoom();
    }

    private void OnJoinedLobby()
    {
        TryJoinRoom();
    }

    private void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (!IsCurrent || !_isJoining)
        {
            return;
        }
        CreateRoom();
    }

    /// <summary>
    /// The first player in the room stands on the left. The waiting screen opens, and a player who
    /// finds the other one there sends its info (the other one answers from OnPhotonPlayerConnected).
    /// </summary>
    private void OnJoinedRoom()
    {
        if (!IsCurrent || !_isJoining)
        {
            return;
        }
        _isJoining = false;
        _isRoomWanted = false;

        var isFirst = PhotonNetwork.room.playerCount == 1;

        AppModel.Instance.GameController.SetPlayerPosition(isFirst ? GameSide.Left : GameSide.Right);
        AppModel.Instance.MultiplayerController.Initialize();
        _playersInfoController.Initialize();

        if (!isFirst)
        {
            AppModel.Instance.MultiplayerController.SendCharacterInfo();
        }
    }

    private void OnLeftRoom()
    {
        if (_isLeaving)
        {
            _isLeaving = false;
            RoomLeft();
        }
        TryJoinRoom();
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (!IsCurrent)
        {
            return;
        }
        AppModel.Instance.MultiplayerController.SendCharacterInfo();
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (!IsCurrent)
        {
            return;
        }
        AppModel.Instance.MultiplayerController.PlayerDisconnected();
    }

    #endregion
}
