// Stand-in for Photon PUN classic (a game server for rooms and remote calls): the value types, rooms,
// players and PhotonView. The network itself is in PhotonNetwork.cs; rooms live in this process.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's hashtable: reading a missing key gives null instead of throwing.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => key != null && TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public enum PeerState
{
    PeerCreated = 1, Connecting, ConnectedToMaster = 4, JoinedLobby,
    Joining, Joined, Leaving, Disconnected = 10
}

public enum ConnectionState { }

public enum PhotonTargets { All, Others }

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true, IsOpen = true;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public class PhotonPlayer
{
    internal Room room;
    internal PhotonRemotePlayer remote;

    internal PhotonPlayer(string name) { this.name = name; }

    /// <summary>Actor number in the room, -1 outside one.</summary>
    public int ID { get; internal set; } = -1;
    public string name { get; set; }
    public bool isMasterClient => room != null && room.masterClientId == ID;
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal bool visible = true;

    public string name { get; protected set; }
    public ExitGames.Client.Photon.Hashtable customProperties { get; } = new ExitGames.Client.Photon.Hashtable();
    public byte maxPlayers { get; protected set; }
    public bool open { get; protected set; }
    public int playerCount => players.Count;
}

public class Room : RoomInfo
{
    internal int masterClientId;
    private int _nextActorId = 1;

    internal Room(string roomName, RoomOptions options)
    {
        name = roomName;
        maxPlayers = options.MaxPlayers;
        open = options.IsOpen;
        visible = options.IsVisible;
        SetCustomProperties(options.CustomRoomProperties);
    }

    internal bool IsFull => maxPlayers != 0 && playerCount >= maxPlayers;

    /// <summary>Merges the given properties into the room's at once; a null value removes the key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet ?? new ExitGames.Client.Photon.Hashtable())
        {
            if (pair.Value == null) customProperties.Remove(pair.Key);
            else customProperties[pair.Key] = pair.Value;
        }
    }

    internal void AddPlayer(PhotonPlayer player)
    {
        player.ID = _nextActorId++;
        player.room = this;
        players.Add(player);
        if (players.All(p => p.ID != masterClientId))
            masterClientId = player.ID;
    }

    /// <summary>The lowest remaining actor becomes master if the master left.</summary>
    internal void RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        player.room = null;
        if (players.All(p => p.ID != masterClientId))
            masterClientId = players.Count > 0 ? players.Min(p => p.ID) : 0;
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>
    /// All runs the [RPC] method on this object at once and sends it to the other players; Others only
    /// sends it.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        var args = parameters ?? new object[0];
        if (target == PhotonTargets.All && !Execute(methodName, args))
            UnityEngine.Debug.LogError("PhotonView: no [RPC] method " + methodName + " on " + gameObject.name);
        PhotonNetwork.SendToOthers(methodName, args);
    }

    internal bool Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (var behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            found |= PhotonDispatch.Call(behaviour, methodName, args, true);
        return found;
    }
}

/// <summary>Calls a method by name (public or private), as PUN does for its callbacks and RPCs.</summary>
internal static class PhotonDispatch
{
    public static bool Call(object target, string methodName, object[] args, bool rpcOnly)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var type = target.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
        {
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName
                && (!rpcOnly || m.IsDefined(typeof(UnityEngine.RPC), true)));
            if (method == null)
                continue;
            var parameters = method.GetParameters();
            object[] callArgs = args;
            if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[])
                && !(args.Length == 1 && (args[0] == null || args[0] is object[])))
                callArgs = new object[] { args }; // a lone object[] parameter receives every argument
            else if (parameters.Length == 0 && !rpcOnly)
                callArgs = new object[0];
            try
            {
                method.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                // Reported like an exception in any Unity message: logged and kept in UnityHost.Exceptions.
                UnityEngine.Debug.LogError("Photon: " + type.Name + "." + methodName + ": " + (e.InnerException ?? e));
                UnityEngine.UnityHost.Exceptions.Add(e.InnerException ?? e);
            }
            return true;
        }
        return false;
    }
}
