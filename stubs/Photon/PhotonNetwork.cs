// Plain stand-in for Photon PUN classic's PhotonNetwork (networking library and its cloud server,
// not available here). There is no server: connecting fails with a warning and the client stays
// offline. Offline mode works for real: CreateRoom/JoinOrCreateRoom make a one-player room at once and
// raise OnCreatedRoom then OnJoinedRoom synchronously on the loaded behaviours, the local player is
// actor 1 and master client, Instantiate clones a prefab found by name through Resources.Load and
// gives its PhotonViews fresh view IDs.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>Room creation options; the stand-in's offline room takes none.</summary>
public class RoomOptions
{
}

/// <summary>Lobby selector; there are no lobbies without a server.</summary>
public class TypedLobby
{
}

public static class PhotonNetwork
{
    private static bool _offlineMode;
    private static bool _inRoom;
    private static string _roomName;
    private static PhotonPlayer[] _playerList = new PhotonPlayer[0];
    private static int _lastAllocatedViewId = 1000;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    /// <summary>Kept as a setting; the components an RPC goes to are looked up on every call.</summary>
    public static bool UseRpcMonoBehaviourCache;

    /// <summary>The local player. It exists from the start and gets actor ID 1 in the offline room.</summary>
    public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, string.Empty);

    internal static PhotonPlayer masterClient;

    static PhotonNetwork()
    {
        // A host or test that resets the engine starts again offline-off, outside any room.
        EngineLoop.ResetHooks += () =>
        {
            _offlineMode = false;
            _inRoom = false;
            _roomName = null;
            _playerList = new PhotonPlayer[0];
            masterClient = null;
            player.ID = -1;
            _lastAllocatedViewId = 1000;
            PhotonView.ClearRegistry();
        };
    }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    /// <summary>
    /// Switching on "connects" to the offline server (OnConnectedToMaster). Switching off while in the
    /// offline room leaves it first.
    /// </summary>
    public static bool offlineMode
    {
        get { return _offlineMode; }
        set
        {
            if (value == _offlineMode)
            {
                return;
            }
            if (!value && _inRoom)
            {
                LeaveOfflineRoom();
            }
            _offlineMode = value;
            if (value)
            {
                SendMonoMessage("OnConnectedToMaster");
            }
        }
    }

    /// <summary>Only the offline "connection" exists.</summary>
    public static bool connected
    {
        get { return _offlineMode; }
    }

    public static bool inRoom
    {
        get { return _inRoom; }
    }

    /// <summary>True in offline mode, as the single player hosts the game.</summary>
    public static bool isMasterClient
    {
        get { return _offlineMode || (_inRoom && player.IsMasterClient); }
    }

    /// <summary>The room's own player array (callers replace entries in it), empty outside a room.</summary>
    public static PhotonPlayer[] playerList
    {
        get { return _playerList; }
    }

    public static int countOfPlayers
    {
        get { return _playerList.Length; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        Debug.LogWarning("PhotonNetwork: ConnectUsingSettings(" + gameVersion + ") failed: there is no Photon server in this build; the game stays offline.");
        return false;
    }

    public static void Disconnect()
    {
        if (_inRoom)
        {
            LeaveOfflineRoom();
        }
        bool wasConnected = _offlineMode;
        _offlineMode = false;
        if (wasConnected)
        {
            SendMonoMessage("OnDisconnectedFromPhoton");
        }
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return EnterOfflineRoom("CreateRoom", roomName);
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return EnterOfflineRoom("JoinOrCreateRoom", roomName);
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!_inRoom)
        {
            Debug.LogWarning("PhotonNetwork: LeaveRoom called while not in a room.");
            return false;
        }
        LeaveOfflineRoom();
        return true;
    }

    /// <summary>Hands the master role to the given player (offline: the local player's own record).</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!_inRoom || !isMasterClient || masterClientPlayer == null)
        {
            Debug.LogWarning("PhotonNetwork: SetMasterClient needs the master client in a room and a player.");
            return false;
        }
        masterClient = masterClientPlayer;
        SendMonoMessage("OnMasterClientSwitched", masterClientPlayer);
        return true;
    }

    /// <summary>A view ID not in use by any registered PhotonView.</summary>
    public static int AllocateViewID()
    {
        do
        {
            _lastAllocatedViewId++;
        }
        while (PhotonView.Find(_lastAllocatedViewId) != null);
        return _lastAllocatedViewId;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!_inRoom)
        {
            Debug.LogError("PhotonNetwork: failed to instantiate '" + prefabName + "': the client is not in a room.");
            return null;
        }
        return InstantiatePrefab(prefabName, position, rotation, player.ID);
    }

    /// <summary>Room-owned object (owner 0); only the master client may create one.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation)
    {
        if (!_inRoom || !isMasterClient)
        {
            Debug.LogError("PhotonNetwork: failed to instantiate scene object '" + prefabName + "': only the master client in a room can.");
            return null;
        }
        return InstantiatePrefab(prefabName, position, rotation, 0);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("PhotonNetwork: Destroy was given no GameObject.");
            return;
        }
        foreach (PhotonView view in targetGo.GetComponentsInChildren<PhotonView>(true))
        {
            view.Unregister();
        }
        UnityEngine.Object.Destroy(targetGo);
    }

    private static GameObject InstantiatePrefab(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork: failed to instantiate '" + prefabName + "': no such prefab in Resources.");
            return null;
        }

        // The prefab's views carry the new IDs while it is cloned, so the clone's Awake already sees
        // them; the prefab gets its own values back afterwards.
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] prefabIds = new int[prefabViews.Length];
        int[] prefabOwners = new int[prefabViews.Length];
        GameObject clone;
        try
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                prefabIds[i] = prefabViews[i].viewIdField;
                prefabOwners[i] = prefabViews[i].ownerId;
                prefabViews[i].viewIdField = AllocateViewID();
                prefabViews[i].ownerId = ownerId;
            }
            clone = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                prefabViews[i].viewIdField = prefabIds[i];
                prefabViews[i].ownerId = prefabOwners[i];
            }
        }

        // Views copied from the prefab keep their new ID (registered again, which is harmless); a view
        // added by the clone's own Awake gets one now.
        foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>(true))
        {
            view.ownerId = ownerId;
            view.viewID = view.viewIdField != 0 ? view.viewIdField : AllocateViewID();
        }
        return clone;
    }

    private static bool EnterOfflineRoom(string call, string roomName)
    {
        if (!_offlineMode)
        {
            Debug.LogWarning("PhotonNetwork: " + call + " failed: there is no Photon server in this build; only offline mode can make a room.");
            return false;
        }
        if (_inRoom)
        {
            Debug.LogError("PhotonNetwork: " + call + " failed: already in the offline room '" + _roomName + "'; leave it first.");
            return false;
        }
        _inRoom = true;
        _roomName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
        player.ID = 1;
        masterClient = player;
        _playerList = new PhotonPlayer[] { player };
        SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    private static void LeaveOfflineRoom()
    {
        _inRoom = false;
        _roomName = null;
        masterClient = null;
        _playerList = new PhotonPlayer[0];
        SendMonoMessage("OnLeftRoom");
    }

    /// <summary>
    /// Calls the method of that name (public or not, with that many parameters) on every active
    /// MonoBehaviour of the loaded scenes. An exception in one receiver is logged and the rest still
    /// get the message, as with engine messages.
    /// </summary>
    internal static void SendMonoMessage(string methodName, params object[] args)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour == null)
            {
                continue;
            }
            MethodInfo method = FindMethod(behaviour.GetType(), methodName, args.Length);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(flags))
            {
                if (method.Name == methodName && method.GetParameters().Length == parameterCount)
                {
                    return method;
                }
            }
        }
        return null;
    }
}
