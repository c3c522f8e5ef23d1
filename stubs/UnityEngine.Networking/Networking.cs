// Plain stand-in for UnityEngine.Networking (the engine's UNet high-level API and UnityWebRequest,
// part of the engine this project's scripts run in). There is no network: no UNet server runs, so it
// has no connections and destroying a spawned object just destroys it locally; every web request
// fails with a network error.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpc : Attribute
    {
    }

    public class PlayerController
    {
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public bool isReady;
        public List<PlayerController> playerControllers = new List<PlayerController>();
    }

    public static class NetworkServer
    {
        private static readonly ReadOnlyCollection<NetworkConnection> _connections =
            new ReadOnlyCollection<NetworkConnection>(new List<NetworkConnection>());

        /// <summary>No server runs, so there are no client connections.</summary>
        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return _connections; }
        }

        /// <summary>Nothing to replicate to: the object already exists locally.</summary>
        public static void Spawn(GameObject obj)
        {
        }

        public static void Destroy(GameObject obj)
        {
            Object.Destroy(obj);
        }
    }

    public class DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url)
        {
        }

        public DownloadHandler downloadHandler { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        /// <summary>Finishes at once with a network error: this build has no network access.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            isNetworkError = true;
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.Complete();
            return operation;
        }

        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri);
            request.downloadHandler = new DownloadHandlerTexture();
            return request;
        }
    }
}
