/*
 * Static entry point for the networking layer. On first use it loads the settings asset from
 * Resources and creates a hidden TelegramHandler object that drives the peer every frame. It also
 * builds the NetworkingPeer from those settings. Connect and Disconnect only change the peer's
 * connection state; the handler's per-frame calls carry them out. It also keeps the last update
 * state for GetDifference and the target set used for broadcasts.
 */
using System.Collections.Generic;
using Telegram.TL;
using Telegram.TL.Updates;
using Telegram.TL.Upload;
using UnityEngine;

namespace Telegram {
    public static class TelegramNetwork {
        internal static NetworkingPeer networkingPeer;
        internal static readonly TelegramHandler telegramMono;

        internal const string settingsAssetFile = "TelegramSettings";
        internal const string settingsAssetPath = "Assets/Telegram Unity Networking/Resources/TelegramSettings.asset";

        /// <summary>
        /// Static field initializers run before the static constructor body, so Settings is loaded
        /// before the NetworkingPeer is built from it.
        /// </summary>
        public static TelegramSettings Settings = (TelegramSettings)Resources.Load(settingsAssetFile, typeof(TelegramSettings));

        static TelegramNetwork()
        {
            // With 800, sendRate is 1000/800 = 1 in integer division, so updateInterval becomes
            // 1000/1 = 1000.
            sendInterval = 800;

            SendMonoMessageTargetType = typeof(MonoBehaviour);

            // Keeps the application running while it is unfocused, so polling continues in the
            // background.
            Application.runInBackground = true;

            updateInterval = 1000 / sendRate;

            GameObject telegram = new GameObject();
            // AddComponent runs the handler's Awake immediately, which marks the object to survive
            // scene loads.
            telegramMono = telegram.AddComponent<TelegramHandler>();
            telegram.name = "TelegramMono";
            telegram.hideFlags = HideFlags.HideInHierarchy;

            networkingPeer = new NetworkingPeer(Settings);
        }

        public static bool IsUserAuthorized {
            get {
                if (networkingPeer == null) return false;
                return networkingPeer.IsUserAuthorized();
            }
        }

        public static List<TLUser> ContactList {
            get {
                if (networkingPeer == null) return null;
                return networkingPeer.Users;
            }
        }

        public static TLUser User {
            get {
                if (networkingPeer == null) return null;
                // Returns the static User of the NetworkingPeer class; the null check only covers
                // the instance.
                return NetworkingPeer.User;
            }
        }

        /// <summary>
        /// A linear search of the peer's Users; it returns null when no contact has the id.
        /// </summary>
        public static TLUser GetContact(int id) {
            if (networkingPeer == null) return null;
            foreach (TLUser contact in networkingPeer.Users) {
                if (contact.id == id) return contact;
            }
            return null;
        }

        public static int sendRate {
            get
            {
                // Integer division: an interval above 1000 gives 0. In the setter, a rate of 4
                // gives an interval of 250 for both fields, and a rate of 0 throws
                // DivideByZeroException.
                return 1000 / sendInterval;
            }
            set
            {
                sendInterval = 1000 / value;
                updateInterval = sendInterval;
            }
        }

        private static int sendInterval;

        public static void Connect() {
            networkingPeer.connectionState = TelegramPeer.ConnectionState.PingSend;
        }

        public static void GetDifference()
        {
            // With no state yet, it asks for one first; OnResponseState stores it, and later calls
            // ask for the difference from its pts, date and qts.
            if (state == null) {
                TelegramRequest.Updates.GetState();
            } else {
                TelegramRequest.Updates.GetDifference(state.pts, state.date, state.qts);
            }
        }

        public static void Disconnect()
        {
            networkingPeer.connectionState = TelegramPeer.ConnectionState.Disconnecting;
        }

        public static HashSet<GameObject> SendMonoMessageTargets;

        public static System.Type SendMonoMessageTargetType;

        public static TLState state;

        public static void CacheSendMonoMessageTargets(System.Type type)
        {
            if (type == null)
            {
                type = TelegramNetwork.SendMonoMessageTargetType;
            }
            TelegramNetwork.SendMonoMessageTargets = TelegramNetwork.FindGameObjectsWithComponent(type);
        }

        public static HashSet<GameObject> FindGameObjectsWithComponent(System.Type type)
        {
            HashSet<GameObject> objectsWithComponent = new HashSet<GameObject>();
            // FindObjectsOfType returns only active objects. The HashSet adds a GameObject only
            // once, even when it has several matching components.
            Component[] componentArray = (Component[]) UnityEngine.Object.FindObjectsOfType(type);
            for (int i = 0; i < componentArray.Length; i++)
            {
                objectsWithComponent.Add(componentArray[i].gameObject);
            }
            return objectsWithComponent;
        }

        public static int updateInterval;
    }
}
