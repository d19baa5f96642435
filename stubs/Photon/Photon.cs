// Stand-in for Photon PUN classic (PhotonNetwork, PhotonPlayer, Room, Photon.PunBehaviour, RaiseEvent,
// ExitGames.Client.Photon.Hashtable). Photon's cloud can't be had, so its rooms are held in this
// process; callbacks and events reach the loaded scene's PunBehaviours on a later frame.
// PhotonServer lets a test stand for the other players of a room; nothing in the program uses it.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, Joining, Joined, Leaving, Disconnecting, Disconnected }
public enum DisconnectCause { DisconnectByClientTimeout, DisconnectByServerTimeout, InternalReceiveException }
public enum ReceiverGroup { Others, All, MasterClient }

public class RaiseEventOptions { public ReceiverGroup Receivers = ReceiverGroup.Others; }
public class AuthenticationValues { public string UserId { get; set; } }
public class TypedLobby { }

public class RoomOptions
{
    public bool IsOpen = true, IsVisible = true, CleanupCacheOnLeave = true, PublishUserId;
    public byte MaxPlayers;
    public int EmptyRoomTtl, PlayerTtl;
    public string[] CustomRoomPropertiesForLobby = new string[0];
    public Hashtable CustomRoomProperties = new Hashtable();
}

public static class PhotonHandler
{
    /// <summary>
    /// Does nothing here. In PUN it stops the fallback thread that keeps the connection
    /// acknowledged while the main loop is stalled.
    /// </summary>
    public static void StopFallbackSendAckThread() { }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; } = string.Empty;
    public string UserId { get; internal set; }
    public bool IsInactive { get; internal set; }
    public bool IsLocal => this == PhotonNetwork.player;
    public Hashtable CustomProperties { get; } = new Hashtable();
    internal float inactiveSince;

    /// <summary>Merges the properties; the players of the room hear of it on a later frame.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // A null value is stored as is here. In PUN, a key set to null is removed from the
        // properties.
        foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
        if (PhotonNetwork.room != null && PhotonNetwork.room.players.Contains(this))
        {
            var changed = new Hashtable();
            foreach (var p in propertiesToSet) changed[p.Key] = p.Value;
            PhotonNetwork.Callback(pb => pb.OnPhotonPlayerPropertiesChanged(new object[] { this, changed }));
        }
    }

    public override string ToString() => "#" + ID + " '" + NickName + "'";
}

public class Room
{
    public string Name { get; internal set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsVisible { get; set; }
    public bool IsOpen { get; set; }
    public int MaxPlayers { get; internal set; }
    public int PlayerCount => players.Count(p => !p.IsInactive);
    internal RoomOptions options;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId, nextActor = 1;
    internal float emptySince = -1;

    /// <summary>
    /// The expectedValues and webForward arguments are ignored here, so every key is written. In
    /// PUN, expectedValues makes the write happen only if the server's current values match.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // Keys are only merged here, with no OnPhotonCustomRoomPropertiesChanged callback. In PUN
        // the room's players get that callback after the change.
        foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
    }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);
    public static EventCallback OnEventCall;
    public static AuthenticationValues AuthValues { get; set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static Room room { get; internal set; }
    public static PhotonPlayer[] playerList => room != null ? room.players.ToArray() : new[] { player };
    public static bool isMasterClient => room != null && room.masterId == player.ID;
    public static ConnectionState connectionState { get; private set; }
    public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;

    internal static void Reset()
    {
        OnEventCall = null; AuthValues = null; player = new PhotonPlayer(); room = null;
        connectionState = ConnectionState.Disconnected; connectionStateDetailed = ClientState.PeerCreated;
    }

    /// <summary>Calls a callback on the live PunBehaviours of the loaded scene, on a later frame.</summary>
    internal static void Callback(Action<Photon.PunBehaviour> call, float delay = 0f) => Engine.Post(() =>
    {
        // Only enabled PunBehaviour components on active objects get the callback here. PUN
        // classic sends its callbacks by name to any MonoBehaviour that has a method of that name.
        foreach (var pb in Engine.FindAll<Photon.PunBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList())
        {
            try { call(pb); } catch (Exception e) { Debug.LogException(e); }
        }
    }, delay);

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected)
        {
            Debug.Log("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionStateDetailed);
            return false;
        }
        // Connects after a fixed 0.3 s of game time, to a master server held in this process. The
        // gameVersion argument is ignored, so clients of any version end up in the same rooms.
        connectionState = ConnectionState.Connecting;
        connectionStateDetailed = ClientState.ConnectingToMasterserver;
        player.UserId = string.IsNullOrEmpty(AuthValues?.UserId) ? Guid.NewGuid().ToString() : AuthValues.UserId;
        Engine.Post(() =>
        {
            if (connectionState != ConnectionState.Connecting) return;
            connectionState = ConnectionState.Connected;
            connectionStateDetailed = ClientState.ConnectedToMaster;
            Callback(pb => pb.OnConnectedToMaster());
        }, 0.3f);
        return true;
    }

    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected) return;
        if (room != null) PhotonServer.Leave(room, player, false);
        room = null;
        connectionState = ConnectionState.Disconnected;
        connectionStateDetailed = ClientState.Disconnected;
        Callback(pb => pb.OnDisconnectedFromPhoton());
    }

    static bool OnMaster => connectionStateDetailed == ClientState.ConnectedToMaster && room == null;

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster) return false;
        PhotonServer.Prune();
        roomName ??= Guid.NewGuid().ToString();
        if (PhotonServer.rooms.Any(r => r.Name == roomName))
        {
            Callback(pb => pb.OnPhotonCreateRoomFailed(new object[] { (short)32766, "A game with the specified id already exist." }));
            return true;
        }
        var created = new Room { Name = roomName, IsOpen = roomOptions.IsOpen, IsVisible = roomOptions.IsVisible, MaxPlayers = roomOptions.MaxPlayers, options = roomOptions };
        foreach (var p in roomOptions.CustomRoomProperties) created.CustomProperties[p.Key] = p.Value;
        PhotonServer.rooms.Add(created);
        Join(created);
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!OnMaster) return false;
        PhotonServer.Prune();
        var found = PhotonServer.rooms.FirstOrDefault(r => r.Name == roomName);
        if (found == null || !PhotonServer.CanJoin(found, player.UserId))
            Callback(pb => pb.OnPhotonJoinRoomFailed(new object[] { (short)32758, "Game does not exist or is full" }));
        else Join(found);
        return true;
    }

    /// <summary>
    /// A null expectedCustomRoomProperties throws here, since All is called on it. PUN takes null
    /// as no property filter.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!OnMaster) return false;
        PhotonServer.Prune();
        var found = PhotonServer.rooms.FirstOrDefault(r => r.IsVisible && PhotonServer.CanJoin(r, null) && r.players.All(p => p.UserId != player.UserId)
            && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
            && expectedCustomRoomProperties.All(e => r.options.CustomRoomPropertiesForLobby.Contains(e.Key) && Equals(r.CustomProperties[e.Key], e.Value)));
        if (found == null) Callback(pb => pb.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
        else Join(found);
        return true;
    }

    static void Join(Room target)
    {
        connectionStateDetailed = ClientState.Joining;
        target.players.RemoveAll(p => p.UserId == player.UserId);
        player.ID = target.nextActor++;
        player.IsInactive = false;
        target.players.Add(player);
        target.emptySince = -1;
        if (target.players.Count(p => !p.IsInactive) == 1 || !target.players.Any(p => p.ID == target.masterId && !p.IsInactive)) target.masterId = player.ID;
        Engine.Post(() =>
        {
            room = target;
            connectionStateDetailed = ClientState.Joined;
            Callback(pb => pb.OnJoinedRoom());
        });
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null) return false;
        PhotonServer.Leave(room, player, becomeInactive);
        connectionStateDetailed = ClientState.Leaving;
        room = null;
        Callback(pb => pb.OnLeftRoom());
        Engine.Post(() =>
        {
            if (connectionState != ConnectionState.Connected) return;
            connectionStateDetailed = ClientState.ConnectedToMaster;
            Callback(pb => pb.OnConnectedToMaster());
        }, 0.5f);
        return true;
    }

    /// <summary>Sends an event; this client gets it on a later frame when the receivers include it.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null) return false;
        var receivers = options?.Receivers ?? ReceiverGroup.Others;
        bool toSelf = receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && isMasterClient);
        if (!toSelf || receivers == ReceiverGroup.All) PhotonServer.SentToOthers.Add((eventCode, eventContent));
        if (toSelf) Deliver(eventCode, eventContent, player.ID);
        return true;
    }

    internal static void Deliver(byte code, object content, int sender) =>
        Engine.Post(() => { try { OnEventCall?.Invoke(code, content, sender); } catch (Exception e) { Debug.LogException(e); } });
}

/// <summary>The rooms held in this process, and the calls by which a test stands for other players.</summary>
public static class PhotonServer
{
    internal static readonly List<Room> rooms = new List<Room>();
    /// <summary>What this client sent to the other players of its room: event code and content.</summary>
    public static readonly List<(byte code, object content)> SentToOthers = new List<(byte, object)>();

    public static void Reset() { rooms.Clear(); SentToOthers.Clear(); PhotonNetwork.Reset(); }

    internal static bool CanJoin(Room r, string userId) =>
        r.IsOpen && (r.players.Count(p => !p.IsInactive) < r.MaxPlayers || r.MaxPlayers == 0 || r.players.Any(p => p.UserId == userId && p.IsInactive));

    /// <summary>Ends inactive players past PlayerTtl and empty rooms past EmptyRoomTtl, in game time.</summary>
    internal static void Prune()
    {
        foreach (var r in rooms) r.players.RemoveAll(p => p.IsInactive && Time.time * 1000 - p.inactiveSince * 1000 >= r.options.PlayerTtl);
        rooms.RemoveAll(r => r.PlayerCount == 0 && r.emptySince >= 0 && (Time.time - r.emptySince) * 1000 >= r.options.EmptyRoomTtl);
    }

    internal static void Leave(Room r, PhotonPlayer leaving, bool becomeInactive)
    {
        if (becomeInactive && r.options.PlayerTtl > 0) { leaving.IsInactive = true; leaving.inactiveSince = Time.time; }
        else r.players.Remove(leaving);
        if (r.masterId == leaving.ID)
        {
            var next = r.players.Where(p => !p.IsInactive).OrderBy(p => p.ID).FirstOrDefault();
            r.masterId = next?.ID ?? 0;
            if (next != null && next == PhotonNetwork.player) PhotonNetwork.Callback(pb => pb.OnMasterClientSwitched(next));
        }
        if (r.PlayerCount == 0) r.emptySince = Time.time;
    }

    /// <summary>A test's other player joins this client's room.</summary>
    public static PhotonPlayer AddPlayer(string nickName, string userId, Hashtable properties)
    {
        var r = PhotonNetwork.room;
        var p = new PhotonPlayer { NickName = nickName, UserId = userId, ID = r.nextActor++ };
        foreach (var e in properties) p.CustomProperties[e.Key] = e.Value;
        r.players.Add(p);
        PhotonNetwork.Callback(pb => pb.OnPhotonPlayerConnected(p));
        return p;
    }

    /// <summary>A test's other player sends an event, as the server relays it to this client.</summary>
    public static void RaiseEventAs(PhotonPlayer sender, byte eventCode, object content, ReceiverGroup receivers = ReceiverGroup.Others)
    {
        if (receivers != ReceiverGroup.MasterClient || PhotonNetwork.isMasterClient) PhotonNetwork.Deliver(eventCode, content, sender.ID);
    }

    /// <summary>A test's other player leaves the room for good.</summary>
    public static void RemovePlayer(PhotonPlayer p)
    {
        Leave(PhotonNetwork.room, p, false);
        PhotonNetwork.Callback(pb => pb.OnPhotonPlayerDisconnected(p));
    }
}
