/*
 * Lobby participant built on PhotonPlayer. The constructor runs Start, then Update, once. On the
 * master client, Start resets every lobby panel's team and rematches players, and Update claims an
 * empty lobby slot. On other clients, Start hands the nick to CmdSetNick, which stores it only on
 * the master. slotNumber is the one value exchanged through OnPhotonSerializeView.
 */
using UnityEngine;

namespace Cult{
public class CultNetworkLobbyPlayer : PhotonPlayer {

	public Team team;
	/// <summary>
	/// -1 means no slot is claimed yet; Update only tries to match a slot while it is still -1.
	/// </summary>
	internal int slotNumber = -1;

	internal string nick;

	private LobbyPlayerUIPanel playerPanel;

	private bool readyForMatch
	{
		get{

			return true;
		}
	}

	public CultNetworkLobbyPlayer(bool isLocal, int actorID, string name) : base(isLocal, actorID, name) {
		Start();
		Update();
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The reading side must receive the same values in the same order the writing side sends
		// them; here that is slotNumber alone.
		if (stream.isWriting)
		{
			stream.SendNext(slotNumber);
		}
		else
		{
			slotNumber = (int)stream.ReceiveNext();
		}

	}

	[PunRPC]
	private void CmdSetNick(string newNick)
	{
		if(PhotonNetwork.isMasterClient)
			nick = newNick;
	}

	void Start () {
		if(IsMasterClient)
			OnStartServer();
		else
			OnStartLocalPlayer();
	}

	public void OnStartLocalPlayer()
	{
		CmdSetNick(nick);
	}

	public void OnStartServer()
	{
		LobbyPlayerUIPanel[] panels = UnityEngine.Object.FindObjectsOfType<LobbyPlayerUIPanel>();
		for (int i = 0; i < panels.Length ; i++)
		{
			panels[i].setTeam(null);
			panels[i].rematchPlayers();
		}
	}

	// Update is called once per frame
	void Update () {
		// matchEmptySlot may return null when no slot is free; slotNumber then stays -1, so a
		// later Update call can try again.
		if(IsMasterClient && readyForMatch && slotNumber == -1 && UnityEngine.Object.FindObjectOfType<LobbyPanelManager>() != null){
			playerPanel = UnityEngine.Object.FindObjectOfType<LobbyPanelManager>().matchEmptySlot(this);
			if(playerPanel !=null)
				slotNumber = playerPanel.slotNumber;
		}
	}
}

}
