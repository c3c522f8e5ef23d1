/*
 * Manages one team's column in a networked lobby. On enable, the host creates the first player
 * slot when the list is empty. addSlot instantiates the lobby player UI under teamList, spawns it
 * on the network and, half a second later, assigns this panel's team to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Cult
{
    public class TeamPanelManager : NetworkBehaviour
    {
        public GameObject teamList;
        public Team team;
        public Text teamName;

        private GameObject go;

        public void addSlot()
        {
            go = Instantiate(GameFlowController.i.PrefabsManager.UI.lobbyPlayerUI.gameObject, teamList.transform);

            NetworkServer.Spawn(go);
            // setSlot is invoked by name and reads go, so it acts on whichever slot was created
            // most recently.
            Invoke("setSlot", 0.5f);
        }

        void setSlot()
        {
            go.GetComponent<LobbyPlayerUIPanel>().setTeam(team);
        }

        [ClientRpc]
        void RpcAddSlot()
        {
            // The host skips this call here.
            if (CGC.i.isHosting) return;
            addSlot();
        }

        private void Start()
        {
            teamName.text = team.teamName;
        }

        void OnEnable()
        {
            if (teamList.transform.childCount == 0 && CGC.i.isHosting)
                addSlot();
        }
    }
}
