/*
 * Shows one lobby slot, which either waits for a human, holds a matched lobby player or runs one
 * of several AI types, and keeps the slot's role and team in step over Photon. The host changes
 * state locally and sends RPCs, and receivers act only when they are not hosting, so no RPC is
 * sent back out. Update redraws the label and ready button every frame from the slot type and the
 * matched player, and isEmpty lets the lobby manager find free human slots.
 */
using Cult;
using Photon;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class LobbyPlayerUIPanel : PunBehaviour
	{
        /// <summary>
        /// Shared by every panel. Each panel whose Start runs while all player entries are null
        /// adds one, so the first such panel gets slot 1 and the second gets slot 2.
        /// </summary>
        public static int slotsCount = 0;
		public enum slotType
		{
			HUMAN,
			AINORMAL,
            AIEASY,
            AIHARD,
            AISTAYSTILL,
			CLOSED
		}
		public slotType type;
		public Text nickLabel;
		public Button ready;
        public Button switchTeam;
		public Button SwitchRole;
		public Team team;
        private TeamPanelManager teamPanelManager;

        private LobbyPlayerUIPanel[] panels;

        public Player linkedPlayer;
		private CultNetworkLobbyPlayer lobbyPlayer;
		private bool isReady = false;
        internal int slotNumber;

        /// <summary>
        /// A null argument re-sends the stored team, and with both null nothing happens. The host
        /// broadcasts to all, and RpcSetTeam ignores the call on the host, so only clients apply
        /// the team and nothing is sent again.
        /// </summary>
        internal void setTeam(Team team = null)
        {
            if (team == null && this.team == null)
                return;
            if (team == null)
            {
                team = this.team;
            }
            else
            {
                this.team = team;
            }

            if (CGC.i.isHosting)
            {
                photonView.RPC("RpcSetTeam", PhotonTargets.All, team.NetId);
            }
        }

        [PunRPC]
        void RpcSetTeam(int id)
        {
            if (!CGC.i.isHosting)
            {
                var gameObject = PhotonView.Find(id).gameObject;
                setTeam(gameObject.GetComponent<Team>());
            }
        }

        internal void rematchPlayers()
        {

        }


        [PunRPC]
        void RpcMatchPlayer(int id)
        {
            if (!CGC.i.isHosting)
            {
                var lobbyPlayer = PhotonView.Find(id).GetComponent<CultNetworkLobbyPlayer>();
                matchPlayer(lobbyPlayer);
            }
        }

        public void matchPlayer(CultNetworkLobbyPlayer lobbyPlayer)
        {
            // Gives the player this slot's team and shows its nick, and from here on isEmpty
            // treats the slot as filled.
            this.lobbyPlayer = lobbyPlayer;
            lobbyPlayer.team = team;
            nickLabel.text = lobbyPlayer.nick;
        }


        // Use this for initialization
        void Start()
		{
            // If any player entry is already set, the count and the array are left alone.
            // Otherwise the array is replaced with one of length slotsCount + 1, for example 2
            // after the first panel and 3 after the second.
            for(int i = 0;i < CGC.i.PlayersControler.players.Length; i++)
            {
                if(CGC.i.PlayersControler.players[i] != null)
                {
                    return;
                }
            }
            
			slotsCount += 1;
			slotNumber = slotsCount;
			CGC.i.PlayersControler.players = new Player[slotsCount+1];
		}

		// Update is called once per frame
		void Update()
		{
			// A human slot with no player shows the waiting text and AI slots show their level.
			// The ready button is enabled only when a player is matched and the type is not one of
			// the AI types.
			if (lobbyPlayer == null && type == slotType.HUMAN)
			{
				nickLabel.text = "Waiting For Player";
				ready.interactable = false;
				return;
			}

			if (type == slotType.AIEASY)
			{
				nickLabel.text = "Easy AI";
                ready.interactable = false;
                return;
			}
			if (type == slotType.AINORMAL)
			{
				nickLabel.text = "Normal AI";
				ready.interactable = false;
				return;
			}
            if (type == slotType.AIHARD)
            {
                nickLabel.text = "Hard AI";
                ready.interactable = false;
                return;
            }
            if (type == slotType.AISTAYSTILL)
            {
                nickLabel.text = "Dummy Computer";
                ready.interactable = false;
                return;
            }

            if (lobbyPlayer == null)
            {
                ready.interactable = false;
                return;
            }

            ready.interactable = true;
			nickLabel.text = lobbyPlayer.nick;
            SwitchRole.GetComponentInChildren<Text>().text = lobbyPlayer.nick;
        }

        public void setReady()
		{
			// Only this panel's flag and caption change, and no RPC is sent here.
			isReady = !isReady;

			if (isReady)
			{
				ready.GetComponentInChildren<Text>().text = "Ready";
			}
			else
			{
				ready.GetComponentInChildren<Text>().text = "Not Ready";
			}
		}


		[PunRPC]
		void CmdSwitchRoles()
		{
			if (PhotonNetwork.isMasterClient)
				switchRoles();
		}
		[PunRPC]
		void RpcSwitchRoles()
		{
			if (!CGC.i.isHosting)
			{
				switchRolesNow();
			}
		}

		private void switchRolesNow()
		{
			// Cycles HUMAN, AIEASY, AINORMAL, AIHARD, AISTAYSTILL and back to HUMAN, writing the
			// new role on the button. A CLOSED slot stays as it is.
			if (type == slotType.HUMAN)
			{
				SwitchRole.GetComponentInChildren<Text>().text = "Easy AI";
				type = slotType.AIEASY;
			}
			else
			if (type == slotType.AIEASY)
			{
				SwitchRole.GetComponentInChildren<Text>().text = "Normal AI";
				type = slotType.AINORMAL;
			}
			else
			if (type == slotType.AINORMAL)
			{
                SwitchRole.GetComponentInChildren<Text>().text = "Hard AI";
                type = slotType.AIHARD;
            }
            else
            if (type == slotType.AIHARD)
            {
                SwitchRole.GetComponentInChildren<Text>().text = "Dummy AI";
                type = slotType.AISTAYSTILL;
            }
            else
            if (type == slotType.AISTAYSTILL)
            {
                SwitchRole.GetComponentInChildren<Text>().text = "Empty Slot";
				type = slotType.HUMAN;
			}


		}
		public void switchRoles()
		{
			switchRolesNow();
			// This side has already switched, so only the others are told, and RpcSwitchRoles
			// skips the host.
			photonView.RPC("RpcSwitchRoles", PhotonTargets.Others);
		}

		internal bool isEmpty()
		{
			// AI and CLOSED slots never count as empty, so only waiting human slots block the
			// start button.
			if (type == slotType.HUMAN && lobbyPlayer == null)
				return true;
			else
				return false;
		}
	}
}
