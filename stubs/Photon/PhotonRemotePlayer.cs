// Stand-in for Photon PUN classic: this class is not part of PUN. It is the stand-in's test hook, the
// other player of a room: a test makes it join or leave and send RPCs, and reads what the local side
// sent it. Like everything from the network, its actions reach the game on the next frame (queued,
// delivered in UnityHost.BeforeFrame, in order with the local client's own requests).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public class PhotonRemotePlayer
{
    private PhotonRemotePlayer(string name) => Player = new PhotonPlayer(name) { remote = this };

    /// <summary>This player as the local side sees it (OnPhotonPlayerConnected, PhotonNetwork.otherPlayers).</summary>
    public PhotonPlayer Player { get; }

    /// <summary>The RPCs the local side sent to Others or All while in its room.</summary>
    public List<(string method, object[] args)> Received { get; } = new List<(string method, object[] args)>();

    /// <summary>At once: an open, visible room for two holding the properties, with this player in it (as master).</summary>
    public static PhotonRemotePlayer CreateWaitingRoom(string name, Hashtable properties)
    {
        var remote = new PhotonRemotePlayer(name);
        var room = new Room("room-" + PhotonNetwork.NextRoomNumber() + "-" + name,
            new RoomOptions { MaxPlayers = 2, CustomRoomProperties = PhotonNetwork.Copy(properties) });
        room.AddPlayer(remote.Player);
        PhotonNetwork.Rooms.Add(room);
        return remote;
    }

    /// <summary>
    /// An RPC from this player, run as PUN would on the [RPC] method of the newest active PhotonView
    /// that has one (copies of one prefab share its view id, and the last one made gets the calls). A
    /// receiver whose only parameter is object[] gets all arguments as one array.
    /// </summary>
    public void RPC(string methodName, params object[] args)
    {
        var sent = args ?? new object[0];
        PhotonNetwork.Enqueue(() =>
        {
            if (Player.room == null || Player.room != PhotonNetwork.room)
            {
                UnityEngine.Debug.LogWarning("PhotonRemotePlayer " + Player.name + ": RPC " + methodName + " outside the local room, dropped");
                return;
            }
            if (!Enumerable.Reverse(UnityEngine.Object.FindObjectsOfType<PhotonView>()).Any(view => view.Execute(methodName, sent)))
                UnityEngine.Debug.LogError("PhotonView: no [RPC] method " + methodName);
        });
    }

    /// <summary>Leaves its room on the next frame; the local side gets OnPhotonPlayerDisconnected and becomes master.</summary>
    public void Leave()
    {
        PhotonNetwork.Enqueue(() =>
        {
            var room = Player.room;
            if (room == null)
                return;
            room.RemovePlayer(Player);
            if (room.playerCount == 0)
                PhotonNetwork.Rooms.Remove(room);
            if (room == PhotonNetwork.room)
                PhotonNetwork.Broadcast("OnPhotonPlayerDisconnected", Player);
        });
    }
}
