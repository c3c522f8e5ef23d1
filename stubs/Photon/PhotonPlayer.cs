// Plain stand-in for Photon PUN classic's PhotonPlayer (networking library, not available here):
// one player of a room. Offline there is only the local player, actor ID 1, who is the master client.

public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name;
    }

    /// <summary>Actor number in the room; -1 before the local player has entered one.</summary>
    public int ID { get; internal set; }

    public string NickName { get; set; }

    public bool IsLocal { get; private set; }

    /// <summary>True when this player's actor number is the room's master client.</summary>
    public bool IsMasterClient
    {
        get { return PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.ID == ID; }
    }
}
