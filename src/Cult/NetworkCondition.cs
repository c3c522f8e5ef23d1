/*
 * Measures round-trip ping to the configured server and shows it in an optional text label,
 * keeping the latest value in PingTime for other components. It registers itself on CGC during
 * Awake. It also declares RPCs that let non-master clients accumulate and average time values sent
 * by the master.
 */
using Photon;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class NetworkCondition : PunBehaviour
    {
        Sprite pingToHigh;

        Ping ServerPing;
        bool startPinging;

        public string IP;

        /// <summary>
        /// Holds -2 until the first ping finishes.
        /// </summary>
        public float PingTime = -2.0f;

        float ServerClientDeltaTime;

        public Text pingText;

        void Awake()
        {
            CGC.i.NetworkCondition = this;
        }

        void Start()
        {
            IP = GameFlowController.i.GameMechanicsParameters.serverIP;
            if (IP == "localhost")
            {
                // Unity's Ping takes an IP address, so the host name is replaced with the loopback
                // address.
                IP = "127.0.0.1";
            }
            ServerPing = new Ping(IP);
            startPinging = true;

            if (pingText != null)
            {
                pingText.text = string.Empty;
            }
        }

        IEnumerator TimeCounting()
        {
            int count = 10;
            while (count >= 0)
            {
                photonView.RPC("RpcTimeToClient", PhotonTargets.OthersBuffered, CGC.time);
                yield return null;
            }
            photonView.RPC("RpcMeasureTime", PhotonTargets.Others, count);
        }

        [PunRPC]
        void RpcTimeToClient(float time)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                // Only non-master clients accumulate; the sender's own value is ignored.
                ServerClientDeltaTime += time;
            }
        }

        [PunRPC]
        void RpcMeasureTime(int count)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                ServerClientDeltaTime /= count;
            }
        }
        
        void Update()
        {
            // Pinging continues only while a label is assigned; each finished ping is shown and
            // immediately replaced by a new one.
            if (startPinging && ServerPing.isDone && pingText)
            {
                PingTime = ServerPing.time;
                pingText.text = PingTime.ToString();
                ServerPing.DestroyPing();
                ServerPing = new Ping(IP);
            }
        }
    }
}
