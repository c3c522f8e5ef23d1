/*
 * Drives the network layer from Unity's frame loop. Every Update runs the peer's work and
 * processes queued responses. Once the user is authorized, it asks for updates about once a
 * second. Awake keeps one instance across scene loads.
 */
using System;
using UnityEngine;
using Telegram;


internal class TelegramHandler : MonoBehaviour
{   
    public static TelegramHandler SP;

    private DateTime nextSendTickCount = default(DateTime);


    protected void Awake()
    {
        // When a second handler wakes, the older one's object is destroyed and the newest handler
        // takes over.
        if ((SP != null) && (SP != this) && (SP.gameObject != null))
        {
            GameObject.DestroyImmediate(SP.gameObject);
        }

        SP = this;
        DontDestroyOnLoad(gameObject);
    }

    protected void OnApplicationQuit()
    {
    }

    protected void Update()
    {
        TelegramNetwork.networkingPeer.DoWork();
        TelegramNetwork.networkingPeer.ProcessQueueResponse();

        if (!TelegramNetwork.networkingPeer.IsUserAuthorized()) return;

        DateTime now = DateTime.Now;
        // The deadline starts at DateTime.MinValue, so the first authorized frame fetches at once.
        // After that, each fetch sets the deadline 1000 ms ahead; updateInterval is not used here.
        if (now > nextSendTickCount)
        {
            TelegramNetwork.GetDifference();
            nextSendTickCount = DateTime.Now.AddMilliseconds(1000);
        }
    }
}
