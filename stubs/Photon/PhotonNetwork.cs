// Stand-in for Photon PUN's PhotonNetwork, rooms and players: an in-process service that this process is
// alone on. Connecting, lobby and room operations answer on later frames (as the real service does) and
// their callbacks are delivered by name to the scene's MonoBehaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum DisconnectCause { }

public class TypedLobby { }

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
    public int ID = -1;
    public string name = string.Empty;
    public readonly bool isLocal;

    public PhotonPlayer(bool isLocal) { this.isLocal = isLocal; }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public bool open { get; set; }
    public bool visible { get; set; }
    public byte maxPlayers { get; internal set; }
    public int playerCount { get; internal set; }
    public Hashtable customProperties { get; internal set; }
}

// The live room on the service; PhotonNetwork.room is this object while this process is in it.
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly string[] lobbyKeys;
    internal int lastActor;

    internal Room(string name, RoomOptions o)
    {
        this.name = name;
        open = o.isOpen;
        visible = o.isVisible;
        maxPlayers = o.maxPlayers;
        customProperties = new Hashtable();
        if (o.customRoomProperties != null) SetCustomProperties(o.customRoomProperties);
        lobbyKeys = o.customRoomPropertiesForLobby ?? new string[0];
    }

    // Merges the given properties; a null value removes its key.
    public void SetCustomProperties(Hashtable props)
    {
        foreach (var kv in props)
        {
            if (kv.Value == null) customProperties.Remove(kv.Key);
            else customProperties[kv.Key] = kv.Value;
        }
    }

    // What a lobby sees: a copy with only the properties listed for the lobby.
    internal RoomInfo LobbyEntry()
    {
        var props = new Hashtable();
        foreach (var k in lobbyKeys) if (customProperties.ContainsKey(k)) props[k] = customProperties[k];
        return new RoomInfo { name = name, open = open, visible = visible, maxPlayers = maxPlayers, playerCount = players.Count, customProperties = props };
    }
}

public static class PhotonNetwork
{
    enum Stage { Off, Connecting, Master, Joining, InRoom, Leaving }

    static Stage stage = Stage.Off;
    static bool lobbyPending;
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static int lastViewId;
    static List<Action> queue = new List<Action>();
    static PhotonPump pump;

    /// <summary>
    /// sendRate is never read in this stub; in PUN it sets how many times a second updates are
    /// sent.
    /// </summary>
    public static int sendRate = 20;
    public static bool autoJoinLobby = true;

    public static readonly PhotonPlayer player = new PhotonPlayer(true);
    public static string playerName { get { return player.name; } set { player.name = value ?? string.Empty; } }

    public static ConnectionState connectionState
    {
        get { return stage == Stage.Off ? ConnectionState.Disconnected : stage == Stage.Connecting ? ConnectionState.Connecting : ConnectionState.Connected; }
    }
    public static bool connected { get { return stage >= Stage.Master; } }
    public static bool insideLobby { get; private set; }
    public static bool inRoom { get { return stage == Stage.InRoom; } }
    public static Room room { get; private set; }
    public static bool isMasterClient { get { return inRoom && room.players[0] == player; } }
    public static PhotonPlayer[] otherPlayers
    {
        get { return inRoom ? room.players.Where(p => p != player).ToArray() : new PhotonPlayer[0]; }
    }

    /// <summary>
    /// gameVersion is ignored and no settings are read here; PUN reads its server settings and
    /// keeps clients of different game versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (stage != Stage.Off)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        stage = Stage.Connecting;
        Later(() =>
        {
            stage = Stage.Master;
            Call("OnConnectedToPhoton");
            ReachedMaster();
        });
        return true;
    }

    public static bool JoinLobby()
    {
        if (stage != Stage.Master || insideLobby || lobbyPending) return false;
        lobbyPending = true;
        Later(() =>
        {
            lobbyPending = false;
            if (stage != Stage.Master) return;
            insideLobby = true;
            Call("OnJoinedLobby");
            Call("OnReceivedRoomListUpdate");
        });
        return true;
    }

    // The rooms open to listing right now, as the lobby sees them.
    public static RoomInfo[] GetRoomList()
    {
        if (!connected) return new RoomInfo[0];
        return rooms.Values.Where(r => r.visible).Select(r => r.LobbyEntry()).ToArray();
    }

    /// <summary>
    /// typedLobby is ignored in this stub; PUN lists the room in the lobby it names.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom")) return false;
        roomOptions = roomOptions ?? new RoomOptions();
        Later(() =>
        {
            string n = roomName ?? Guid.NewGuid().ToString();
            if (rooms.ContainsKey(n))
            {
                stage = Stage.Master;
                Call("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            var r = new Room(n, roomOptions);
            rooms[n] = r;
            Enter(r);
            Call("OnCreatedRoom");
            Call("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!OnMaster("JoinRoom")) return false;
        Later(() =>
        {
            Room r;
            // A closed or full room gets the same code and message here as a missing one, while
            // the real service answers each case with its own error code.
            if (roomName == null || !rooms.TryGetValue(roomName, out r) || !r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers))
            {
                stage = Stage.Master;
                Call("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist, is closed or full." });
                return;
            }
            Enter(r);
            Call("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        room.players.Remove(player);
        room.playerCount = room.players.Count;
        if (room.playerCount == 0) rooms.Remove(room.name);   // an empty room closes
        room = null;
        stage = Stage.Leaving;
        Later(() =>
        {
            // Objects this client instantiated are cleaned up locally when it leaves.
            foreach (var g in instantiated) if (g != null) Object.Destroy(g);
            instantiated.Clear();
            player.ID = -1;
            stage = Stage.Master;
            Call("OnLeftRoom");
            ReachedMaster();
        });
        return true;
    }

    /// <summary>
    /// group is ignored here and nothing is sent to other players; PUN uses it as the interest
    /// group of the object's updates.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        var go = (GameObject)Object.Instantiate(prefab, position, rotation);
        var views = go.GetComponentsInChildren<PhotonView>(true);
        // A prefab without a PhotonView gets one added here, where PUN logs an error and returns
        // null.
        if (views.Length == 0) views = new[] { go.AddComponent<PhotonView>() };   // a registered prefab without its view
        foreach (var v in views)
        {
            v.viewID = player.ID * 1000 + ++lastViewId;
            v.owner = player;
            v.instantiationId = views[0].viewID;
        }
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null) { Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null."); return; }
        if (inRoom && !targetView.isMine) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient: " + targetView.name); return; }
        instantiated.Remove(targetView.gameObject);
        Object.Destroy(targetView.gameObject);
    }

    static bool OnMaster(string op)
    {
        if (stage != Stage.Master)
        {
            Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }
        stage = Stage.Joining;
        return true;
    }

    static void ReachedMaster()
    {
        insideLobby = false;
        if (autoJoinLobby) JoinLobby();
        else Call("OnConnectedToMaster");
    }

    static void Enter(Room r)
    {
        player.ID = ++r.lastActor;
        r.players.Add(player);
        r.playerCount = r.players.Count;
        room = r;
        insideLobby = false;
        stage = Stage.InRoom;
    }

    // Runs the action on the next frame (the service's answer).
    internal static void Later(Action a)
    {
        if (pump == null)
        {
            var g = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(g);
            pump = g.AddComponent<PhotonPump>();
        }
        queue.Add(a);
    }

    internal static void Pump()
    {
        var now = queue;
        queue = new List<Action>();
        foreach (var a in now) a();
    }

    // Delivers a callback by name to every active MonoBehaviour of the scene, as PUN does.
    static void Call(string method, params object[] args)
    {
        foreach (var go in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray())
            foreach (var b in go.GetComponents<UnityEngine.MonoBehaviour>())
            {
                var m = Find(b.GetType(), method);
                if (m == null) continue;
                int n = m.GetParameters().Length;
                if (n != 0 && n != args.Length) continue;
                try { m.Invoke(b, n == 0 ? null : args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
    }

    static MethodInfo Find(Type t, string name)
    {
        for (; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            if (m != null) return m;
        }
        return null;
    }
}

// Hidden object that answers the service's queued operations once a frame.
class PhotonPump : UnityEngine.MonoBehaviour
{
    void Update() { PhotonNetwork.Pump(); }
}
