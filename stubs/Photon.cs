// Stand-in for Photon PUN and its game server, in-process with no network. Rooms live while a
// player is in them, the master passes to the next player, callbacks come on the next frame, an
// RPC to the local player runs at once and one to another player is printed as sent. GameServer
// plays the other players (join, leave, send an RPC, send their character's stream).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public class PunRPC : Attribute
{
}

public enum PhotonTargets { All, Others }

public class PhotonPlayer
{
    public int ID = -1;
    public string NickName = string.Empty;
    internal string character;
    public string name { get { return NickName; } }
    public override string ToString() { return NickName; }
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class PhotonStream
{
    readonly Queue<object> values;
    public PhotonStream(bool write, params object[] values) { isWriting = write; this.values = new Queue<object>(values); }
    public bool isWriting { get; private set; }
    public void SendNext(object value) { values.Enqueue(value); }
    public object ReceiveNext() { return values.Dequeue(); }
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool IsOpen, IsVisible;
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal bool visible;
    internal PhotonPlayer master;
    internal int nextId = 1;
    public string Name { get; internal set; }
    public string name { get { return Name; } }
    public byte MaxPlayers { get; internal set; }
    public int playerCount { get { return players.Count; } }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; }
    public ExitGames.Client.Photon.Hashtable customProperties { get { return CustomProperties; } }
    public override string ToString() { return Name + " (" + playerCount + "/" + MaxPlayers + ")"; }
}

public class Room : RoomInfo
{
    internal string[] listedInLobby = new string[0];
    /// <summary>
    /// The keys are only stored: room-list entries still carry every custom property, unlike
    /// Photon, whose lobby lists only these keys.
    /// </summary>
    public void SetPropertiesListedInLobby(string[] keys) { listedInLobby = keys; }
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        // Properties are merged locally with no property-changed callback, and a null value is
        // kept as an entry instead of deleting the key as PUN does.
        foreach (var pair in properties) CustomProperties[pair.Key] = pair.Value;
    }
}

public class NetworkingPeer
{
    public int LimitOfUnreliableCommands = 20;
    public int DisconnectTimeout = 10000;
    public int WarningSize = 100;
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    static int lastId;
    /// <summary>
    /// IDs come from one counter shared by all views, unlike PUN, which hands out view IDs in
    /// ranges per player.
    /// </summary>
    public int viewID = ++lastId;
    public PhotonPlayer owner;
    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; } }

    public void RPC(string method, PhotonTargets target, params object[] args)
    {
        var others = PhotonNetwork.playerList.Where(p => p != PhotonNetwork.player).ToArray();
        if (others.Length > 0) GameServer.Print(method, args, others);
        if (target == PhotonTargets.All) Execute(method, args, PhotonNetwork.player);
    }

    public void RPC(string method, PhotonPlayer target, params object[] args)
    {
        if (target == PhotonNetwork.player) Execute(method, args, PhotonNetwork.player);
        else GameServer.Print(method, args, target);
    }

    internal bool Execute(string method, object[] args, PhotonPlayer sender)
    {
        foreach (var mb in Behaviours())
        {
            // Only the first component with a matching [PunRPC] method runs, whereas PUN calls the
            // method on every component of the object that has it.
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC), true));
            if (m == null) continue;
            var parameters = m.GetParameters();
            int last = parameters.Count(p => p.ParameterType != typeof(PhotonMessageInfo)) - 1;
            var values = new List<object>();
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                // Unlike PUN, which needs arguments of the exact types, string arguments are
                // parsed into the parameter types here, missing ones take the parameter's default,
                // and extra ones are joined with spaces into a last string parameter.
                if (type == typeof(PhotonMessageInfo)) values.Add(new PhotonMessageInfo { sender = sender });
                else if (i >= args.Length) values.Add(parameters[i].DefaultValue);
                else if (type == typeof(string) && i == last) values.Add(string.Join(" ", args.Skip(i)));
                else values.Add(GameServer.Parse(args[i], type));
            }
            Engine.Invoke(m, mb, values.ToArray());
            return true;
        }
        return false;
    }

    internal UnityEngine.MonoBehaviour[] Behaviours() { return gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray(); }
}

public static class PhotonNetwork
{
    internal static readonly List<Room> rooms = new List<Room>();
    internal static readonly List<Action> queue = new List<Action>();
    internal static readonly List<KeyValuePair<PhotonPlayer, GameObject>> instantiated = new List<KeyValuePair<PhotonPlayer, GameObject>>();

    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static float BackgroundTimeout;
    public static bool connected;
    public static bool isMessageQueueRunning = true;
    public static Room room;
    public static PhotonPlayer player = new PhotonPlayer();

    static PhotonNetwork() { Engine.Service += Service; }

    public static bool inRoom { get { return room != null; } }
    public static PhotonPlayer masterClient { get { return room == null ? null : room.master; } }
    public static bool isMasterClient { get { return room != null && room.master == player; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

    static void Service()
    {
        while (queue.Count > 0 && isMessageQueueRunning)
        {
            Action action = queue[0];
            queue.RemoveAt(0);
            action();
        }
    }

    internal static void Callback(string method, params object[] args) { queue.Add(() => Engine.Broadcast(method, args)); }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) return false;
        Debug.Log("Photon: connecting (" + gameVersion + ")");
        queue.Add(() => { connected = true; });
        // This stub goes straight to the lobby callbacks, whereas PUN first raises
        // OnConnectedToPhoton or OnConnectedToMaster.
        Callback("OnJoinedLobby");
        Callback("OnReceivedRoomListUpdate");
        return true;
    }

    public static void Disconnect()
    {
        if (room != null)
        {
            Leave(player);
            Callback("OnLeftRoom");
        }
        connected = false;
        Debug.Log("Photon: disconnected");
        Callback("OnDisconnectedFromPhoton");
    }

    public static RoomInfo[] GetRoomList()
    {
        return connected ? rooms.Where(r => r.visible).ToArray() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        if (!connected || room != null || rooms.Any(r => r.Name == roomName))
        {
            // A failed create only logs and returns false, and OnPhotonCreateRoomFailed, which PUN
            // raises, is never sent here.
            Debug.LogError("Photon: CreateRoom failed: " + roomName);
            return false;
        }
        // IsOpen is not kept, so JoinRoom admits players to a room made with IsOpen false, unlike
        // Photon.
        var created = new Room { Name = roomName, MaxPlayers = options.MaxPlayers, visible = options.IsVisible, CustomProperties = options.CustomRoomProperties };
        rooms.Add(created);
        Debug.Log("Photon: room '" + roomName + "' created, max " + options.MaxPlayers + (options.IsVisible ? "" : ", hidden")
            + ": " + string.Join(", ", created.CustomProperties.Select(p => p.Key + "=" + GameServer.Describe(p.Value))));
        Enter(created);
        Callback("OnCreatedRoom");
        Callback("OnJoinedRoom");
        RoomListChanged();
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        Room target = rooms.FirstOrDefault(r => r.Name == roomName);
        // MaxPlayers 0 means no limit in Photon, but here it makes every JoinRoom fail.
        if (!connected || target == null || target.playerCount >= target.MaxPlayers)
        {
            Callback("OnPhotonJoinRoomFailed", (object)new object[] { (short)32765, target == null ? "Game does not exist" : "Game full" });
            return false;
        }
        Debug.Log("Photon: joined room '" + roomName + "'");
        Enter(target);
        Callback("OnJoinedRoom");
        foreach (PhotonPlayer other in target.players.Where(p => p != player))
        {
            PhotonPlayer owner = other;
            queue.Add(() => GameServer.InstantiateCharacter(owner));
        }
        return true;
    }

    static void Enter(Room target)
    {
        player.ID = target.nextId++;
        target.players.Add(player);
        if (target.playerCount == 1) target.master = player;
        room = target;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        Leave(player);
        Callback("OnLeftRoom");
        Callback("OnJoinedLobby");
        Callback("OnReceivedRoomListUpdate");
        return true;
    }

    /// <summary>A player leaves the current room: what it instantiated goes, the master passes on.</summary>
    internal static void Leave(PhotonPlayer leaving)
    {
        Room left = room;
        left.players.Remove(leaving);
        if (leaving == player)
        {
            room = null;
            foreach (var pair in instantiated) UnityEngine.Object.Destroy(pair.Value);
            instantiated.Clear();
            player.ID = -1;
            Debug.Log("Photon: left room '" + left.Name + "'");
        }
        else
        {
            foreach (var pair in instantiated.Where(p => p.Key == leaving).ToArray())
            {
                UnityEngine.Object.Destroy(pair.Value);
                instantiated.Remove(pair);
            }
        }
        if (left.playerCount == 0) rooms.Remove(left);
        else if (left.master == leaving) left.master = left.players.OrderBy(p => p.ID).First();
        RoomListChanged();
    }

    static void RoomListChanged()
    {
        if (connected && room == null) Callback("OnReceivedRoomListUpdate");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // The group argument is ignored, and unlike PUN no room is needed and OnPhotonInstantiate
        // is not raised on the new object.
        return Instantiate(prefabName, position, rotation, player);
    }

    internal static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName));
        go.transform.position = position;
        go.transform.rotation = rotation;
        foreach (var view in go.GetComponentsInChildren<PhotonView>()) view.owner = owner;
        instantiated.Add(new KeyValuePair<PhotonPlayer, GameObject>(owner, go));
        return go;
    }
}

/// <summary>The stand-in's own calls that play the other players of the current room.</summary>
public static class GameServer
{
    public static PhotonPlayer Find(string name)
    {
        return PhotonNetwork.room == null ? null : PhotonNetwork.room.players.FirstOrDefault(p => p.NickName == name && p != PhotonNetwork.player);
    }

    /// <summary>A player joins with its character, as its PhotonNetwork.Instantiate would make it.</summary>
    public static PhotonPlayer Join(string name, string character)
    {
        Room room = PhotonNetwork.room;
        if (room == null || Find(name) != null) { Debug.LogWarning("Photon: " + name + " cannot join"); return null; }
        var joined = new PhotonPlayer { ID = room.nextId++, NickName = name, character = character };
        room.players.Add(joined);
        Debug.Log("Photon: " + name + " joined (player " + joined.ID + ")");
        PhotonNetwork.Callback("OnPhotonPlayerConnected", joined);
        PhotonNetwork.queue.Add(() => InstantiateCharacter(joined));
        return joined;
    }

    internal static void InstantiateCharacter(PhotonPlayer owner)
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.players.Contains(owner))
            PhotonNetwork.Instantiate(owner.character, Vector3.zero, Quaternion.identity, owner);
    }

    public static void Leave(string name)
    {
        PhotonPlayer leaving = Find(name);
        if (leaving == null) { Debug.LogWarning("Photon: no player " + name); return; }
        PhotonNetwork.Leave(leaving);
        Debug.Log("Photon: " + name + " left");
        PhotonNetwork.Callback("OnPhotonPlayerDisconnected", leaving);
    }

    /// <summary>The player sends an RPC to us: its own character's views first, then the others.</summary>
    public static void Rpc(string name, string method, params object[] args)
    {
        PhotonPlayer sender = Find(name);
        if (sender == null) { Debug.LogWarning("Photon: no player " + name); return; }
        PhotonNetwork.queue.Add(() =>
        {
            var views = Engine.All<PhotonView>().OrderBy(v => v.owner == sender ? 0 : 1).ToArray();
            try { if (!views.Any(v => v.Execute(method, args, sender))) Debug.LogWarning("Photon: no RPC " + method); }
            catch (Exception e) { Debug.LogError(e.Message); }
        });
    }

    /// <summary>The player's character sends its stream: position, rotation, speed and direction.</summary>
    public static void Move(string name, Vector3 position)
    {
        PhotonPlayer sender = Find(name);
        if (sender == null) { Debug.LogWarning("Photon: no player " + name); return; }
        PhotonNetwork.queue.Add(() =>
        {
            foreach (var view in Engine.All<PhotonView>().Where(v => v.owner == sender).ToArray())
                foreach (var mb in view.Behaviours())
                    Engine.Call(mb, "OnPhotonSerializeView", new PhotonStream(false, position, view.transform.rotation, 0f, 0f), new PhotonMessageInfo { sender = sender });
        });
    }

    /// <summary>A new run: no rooms, not connected.</summary>
    public static void Reset()
    {
        PhotonNetwork.rooms.Clear();
        PhotonNetwork.queue.Clear();
        PhotonNetwork.instantiated.Clear();
        PhotonNetwork.room = null;
        PhotonNetwork.connected = false;
        PhotonNetwork.isMessageQueueRunning = true;
        PhotonNetwork.player = new PhotonPlayer();
    }

    internal static void Print(string method, object[] args, params PhotonPlayer[] targets)
    {
        Debug.Log("Photon: RPC " + method + "(" + string.Join(", ", args.Select(Describe)) + ") sent to " + string.Join(", ", targets.Select(p => p.NickName)));
    }

    public static string Describe(object value)
    {
        if (value is byte[] bytes) return "byte[" + bytes.Length + "]";
        if (value is ExitGames.Client.Photon.Hashtable table) return "{" + string.Join(", ", table.Select(p => p.Key + "=" + p.Value)) + "}";
        return value == null ? "null" : value.ToString();
    }

    /// <summary>Turns typed text into a parameter's type: numbers, bools, enums and "x,y,z" vectors.</summary>
    public static object Parse(object value, Type type)
    {
        var text = value as string;
        if (text == null || type == typeof(string) || type == typeof(object)) return value;
        if (type == typeof(Vector3))
        {
            float[] v = text.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type.IsEnum) return Enum.Parse(type, text, true);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
