// Plain stand-in for Photon PUN classic's PhotonView, PunRPC, PhotonTargets, PhotonStream and
// PhotonMessageInfo (networking library, not available here). View IDs are registered so Find works;
// RPC calls the [PunRPC] method of that name on the view's GameObject the way an offline room
// delivers it: at once and locally for All and MasterClient, to nobody for Others.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    OthersBuffered
}

public class PhotonView : MonoBehaviour
{
    private static readonly Dictionary<int, PhotonView> _views = new Dictionary<int, PhotonView>();
    private static readonly Dictionary<(Type, string), List<MethodInfo>> _rpcMethods = new Dictionary<(Type, string), List<MethodInfo>>();

    [SerializeField]
    internal int viewIdField;

    /// <summary>Actor number of the owner; 0 for objects that belong to the room or scene.</summary>
    [SerializeField]
    internal int ownerId;

    /// <summary>Setting a non-zero ID registers the view under it for Find.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            Unregister();
            viewIdField = value;
            Register();
        }
    }

    /// <summary>True offline; otherwise when the local player owns the view (room objects: the master).</summary>
    public bool isMine
    {
        get
        {
            return PhotonNetwork.offlineMode
                || (ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID);
        }
    }

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        if (!_views.TryGetValue(viewID, out view))
        {
            return null;
        }
        if (view == null)
        {
            _views.Remove(viewID);
            return null;
        }
        return view;
    }

    /// <summary>Nothing to refresh: the GameObject's components are looked up on every RPC.</summary>
    public void RefreshRpcMonoBehaviourCache()
    {
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
        {
            parameters = new object[] { null };
        }
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("PhotonView: RPC '" + methodName + "' was not sent: the client is not in a room.");
            return;
        }
        switch (target)
        {
            case PhotonTargets.All:
                ExecuteRpc(methodName, parameters);
                break;
            case PhotonTargets.MasterClient:
                if (PhotonNetwork.isMasterClient)
                {
                    ExecuteRpc(methodName, parameters);
                }
                break;
            default:
                // Others / OthersBuffered: the offline room has no other players.
                break;
        }
    }

    private void Awake()
    {
        Register();
    }

    private void OnDestroy()
    {
        Unregister();
    }

    internal static void ClearRegistry()
    {
        _views.Clear();
    }

    internal void Register()
    {
        if (viewIdField != 0)
        {
            _views[viewIdField] = this;
        }
    }

    internal void Unregister()
    {
        PhotonView registered;
        if (viewIdField != 0 && _views.TryGetValue(viewIdField, out registered) && ReferenceEquals(registered, this))
        {
            _views.Remove(viewIdField);
        }
    }

    /// <summary>
    /// On each MonoBehaviour of this GameObject, calls the most derived [PunRPC] method with that
    /// name whose parameters take the given arguments.
    /// </summary>
    private void ExecuteRpc(string methodName, object[] parameters)
    {
        bool found = false;
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
        {
            MethodInfo target = null;
            foreach (MethodInfo method in RpcMethods(behaviour.GetType(), methodName))
            {
                if (Accepts(method, parameters))
                {
                    target = method;
                    break;
                }
            }
            if (target == null)
            {
                continue;
            }
            found = true;
            try
            {
                target.Invoke(behaviour, parameters);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewIdField + " on '" + name + "' has no [PunRPC] method '" + methodName
                + "' taking " + parameters.Length + " argument(s).");
        }
    }

    /// <summary>The [PunRPC] methods of that name on a type, most derived first (cached per type and name).</summary>
    private static List<MethodInfo> RpcMethods(Type type, string methodName)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        (Type, string) key = (type, methodName);
        List<MethodInfo> methods;
        if (!_rpcMethods.TryGetValue(key, out methods))
        {
            methods = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == methodName && Attribute.IsDefined(method, typeof(PunRPC), true))
                    {
                        methods.Add(method);
                    }
                }
            }
            _rpcMethods[key] = methods;
        }
        return methods;
    }

    private static bool Accepts(MethodInfo method, object[] parameters)
    {
        ParameterInfo[] declared = method.GetParameters();
        if (declared.Length != parameters.Length)
        {
            return false;
        }
        for (int i = 0; i < declared.Length; i++)
        {
            Type type = declared[i].ParameterType;
            if (parameters[i] == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    return false;
                }
            }
            else if (!type.IsInstanceOfType(parameters[i]))
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>Data passed to OnPhotonSerializeView; written with SendNext, read back in order with ReceiveNext.</summary>
public class PhotonStream
{
    private readonly List<object> _data = new List<object>();
    private int _readIndex;

    public PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        _data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (_readIndex >= _data.Count)
        {
            throw new IndexOutOfRangeException("PhotonStream: no more values to read.");
        }
        return _data[_readIndex++];
    }
}

public struct PhotonMessageInfo
{
}
