// Stand-in for Photon PUN classic (a game server for rooms and remote calls): the PhotonNetwork
// client. Rooms live in a static list in this process. What this client asks for (connect, join,
// create, leave) happens on a later frame: the work is queued and run when
// UnityHost.BeforeFrame is raised, and PUN's callbacks (OnJoinedRoom, ...) are then sent by name to
// every active MonoBehaviour. Other players exist only as PhotonRemotePlayer test hooks, so alone in a
// room nobody answers.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    internal static readonly List<Room> Rooms = new List<Room>();
    private static readonly PhotonPlayer LocalPlayer = new PhotonPlayer("");
    private static List<Action> _queue = new List<Action>();
    private static PeerState _state = PeerState.PeerCreated;
    private static Room _room;
    private static int _roomCounter;

    static PhotonNetwork()
    {
        UnityEngine.UnityHost.BeforeFrame += DeliverQueued;
    }

    public static bool automaticallySyncScene { get; set; }
    public static PeerState connectionStateDetailed => _state;
    public static bool connected => _state >= PeerState.ConnectedToMaster && _state <= PeerState.Leaving;
    public static Room room => _room;
    public static bool isMasterClient => LocalPlayer.isMasterClient;

    /// <summary>Connecting, then on a later frame ConnectedToMaster (OnConnectedToMaster) and JoinedLobby (OnJoinedLobby).</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_state != PeerState.PeerCreated && _state != PeerState.Disconnected)
            return Refuse("ConnectUsingSettings");
        _state = PeerState.Connecting;
        Enqueue(() =>
        {
            if (_state != PeerState.Connecting)
                return;
            _state = PeerState.ConnectedToMaster;
            Broadcast("OnConnectedToMaster");
            if (_state == PeerState.ConnectedToMaster)
                _state = PeerState.JoinedLobby;
            Broadcast("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>Joins an open, visible, not full room holding the expected properties; else OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        var expected = Copy(expectedCustomRoomProperties);
        return Join("JoinRandomRoom", () =>
        {
            var found = Rooms.FirstOrDefault(r => r.open && r.visible && !r.IsFull
                && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
                && expected.All(e => Equals(r.customProperties[e.Key], e.Value)));
            if (found == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
            else Enter(found, false);
        });
    }

    /// <summary>OnCreatedRoom then OnJoinedRoom.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        string name = string.IsNullOrEmpty(roomName) ? "room-" + NextRoomNumber() + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) : roomName;
        var options = roomOptions ?? new RoomOptions();
        var copy = new RoomOptions
            { MaxPlayers = options.MaxPlayers, IsOpen = options.IsOpen, IsVisible = options.IsVisible, CustomRoomProperties = Copy(options.CustomRoomProperties) };
        return Join("CreateRoom", () =>
        {
            var created = new Room(name, copy);
            Rooms.Add(created);
            Enter(created, true);
        });
    }

    /// <summary>On a later frame: out of the room, OnLeftRoom, then back in the lobby (OnJoinedLobby).</summary>
    public static bool LeaveRoom()
    {
        if (_room == null || _state != PeerState.Joined)
            return Refuse("LeaveRoom");
        _state = PeerState.Leaving;
        Enqueue(() =>
        {
            if (_state != PeerState.Leaving)
                return;
            ExitRoom();
            _state = PeerState.JoinedLobby;
            Broadcast("OnLeftRoom");
            Broadcast("OnJoinedLobby");
        });
        return true;
    }

    internal static void Enqueue(Action action) => _queue.Add(action);

    /// <summary>Sends a PUN callback by name to every active MonoBehaviour.</summary>
    internal static void Broadcast(string callback, params object[] args)
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (behaviour != null)
                PhotonDispatch.Call(behaviour, callback, args, false);
        }
    }

    /// <summary>An RPC to the other players of this client's room.</summary>
    internal static void SendToOthers(string methodName, object[] args)
    {
        if (_room == null)
            UnityEngine.Debug.LogWarning("PhotonView.RPC " + methodName + ": not in a room, not sent");
        foreach (var other in _room?.players.Where(p => p.remote != null) ?? new PhotonPlayer[0])
            other.remote.Received.Add((methodName, (object[])args.Clone()));
    }

    internal static Hashtable Copy(Hashtable source)
    {
        var copy = new Hashtable();
        foreach (var pair in source ?? new Hashtable())
            copy[pair.Key] = pair.Value;
        return copy;
    }

    internal static int NextRoomNumber() => ++_roomCounter;

    /// <summary>Runs what was queued before this frame; what it queues waits for the next one.</summary>
    private static void DeliverQueued()
    {
        var batch = _queue;
        _queue = new List<Action>();
        foreach (var action in batch)
            action();
    }

    private static bool Refuse(string what)
    {
        UnityEngine.Debug.LogWarning("PhotonNetwork." + what + ": not possible while " + _state);
        return false;
    }

    private static bool Join(string what, Action onServer)
    {
        if (_state != PeerState.ConnectedToMaster && _state != PeerState.JoinedLobby)
            return Refuse(what);
        _state = PeerState.Joining;
        Enqueue(() =>
        {
            if (_state == PeerState.Joining)
                onServer();
        });
        return true;
    }

    private static void Enter(Room target, bool created)
    {
        target.AddPlayer(LocalPlayer);
        _room = target;
        _state = PeerState.Joined;
        if (created)
            Broadcast("OnCreatedRoom");
        Broadcast("OnJoinedRoom");
    }

    private static void ExitRoom()
    {
        var left = _room;
        _room = null;
        left.RemovePlayer(LocalPlayer);
        LocalPlayer.ID = -1;
        if (left.playerCount == 0)
            Rooms.Remove(left);
    }

    private static void Fail(string callback, short code, string message)
    {
        _state = PeerState.JoinedLobby;
        Broadcast(callback, new object[] { new object[] { code, message } });
    }
}
