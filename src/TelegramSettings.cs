/*
 * ScriptableObject asset that holds the API id and hash, the server endpoint, the session id and
 * the transport. TelegramNetwork loads it from Resources to build the peer. Both SetSetting
 * overloads fall back to "session" when the session id is null.
 */
using Telegram.Core;
using UnityEngine;

[System.Serializable]
public class TelegramSettings : ScriptableObject
{
    public int ApiId;
    
    public string ApiHash = string.Empty;
    public string ServerAddress = "149.154.167.50";
    public int ServerPort = 443;
    public string SessionUserId = "session";

    public ConnectionTransport Transport;

    [HideInInspector]
    public bool DisableAutoOpenSetup;

    /// <summary>
    /// Keeps the current ServerAddress and ServerPort.
    /// </summary>
    public void SetSetting(int apiId, string apiHash, string sessionUserId)
    {
        SessionUserId = sessionUserId ?? "session";
        ApiId = apiId;
        ApiHash = apiHash;
    }

    public void SetSetting(int apiId, string apiHash, string serverAddress, int serverPort, string sessionUserId)
    {
        SessionUserId = sessionUserId ?? "session";
        ApiId = apiId;
        ApiHash = apiHash;
        ServerAddress = serverAddress;
        ServerPort = serverPort;
    }

    /// <summary>Helper method to print the currently cached settings of this</summary>
    /// <returns>String with current settings.</returns>
    public override string ToString()
    {
        // The summary leaves out SessionUserId and Transport.
        return "TelegramSettings    ApiId: " + this.ApiId + ", ApiHash: " + this.ApiHash + ", Server: " +
               this.ServerAddress + ":" + this.ServerPort;
    }

}
