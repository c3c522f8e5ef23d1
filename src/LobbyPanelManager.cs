/*
 * Runs the lobby screen. It cycles the active game-mechanics settings object, switches the active
 * map, enables the start button only when no human slot is waiting, and places joining players in
 * the first free slot. Settings changes made on the master client are sent to the other clients,
 * which apply the same step.
 */
using Cult;
using Photon;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Obsolete]
public class LobbyPanelManager : PunBehaviour
{

    public Button startGame;
    public Button level;
    public Button settings;
    public Image mapImage;
    public Dropdown missionsDropdown;
    NetworkUI networkUI;
    // Use this for initialization
    void Start()
    {
        settings.GetComponentInChildren<Text>().text = GameFlowController.i.GameMechanicsParameters.gameObject.name;
        level.GetComponentInChildren<Text>().text = CGC.i.mapSettings.gameObject.name;
        if (CGC.i.mapSettings.minimapImage != null)
        {
        }

        networkUI = FindObjectOfType<NetworkUI>();


    }


    public void switchSetings()
    {
        int id = GameFlowController.i.GameMechanicsParameters.transform.GetSiblingIndex();
        // Steps to the next sibling and wraps around: with three siblings, index 2 goes to 0 and
        // index 0 goes to 1.
        if (id == GameFlowController.i.GameMechanicsParameters.transform.parent.childCount - 1)
        {
            id = 0;
        }
        else
        {
            id += 1;
        }

        GameFlowController.i.GameMechanicsParameters.gameObject.SetActive(false);
        GameFlowController.i.GameMechanicsParameters.transform.parent.GetChild(id).gameObject.SetActive(true);

        settings.GetComponentInChildren<Text>().text = GameFlowController.i.GameMechanicsParameters.gameObject.name;

        // Clients run this same method from the RPC, but they are not master, so the change does
        // not echo back.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RpcSwitchSetings", PhotonTargets.Others);

    }

    [PunRPC]
    public void RpcSwitchSetings()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            switchSetings();
        }
    }

    public void switchMaps(int newID)
    {
        int id = newID;
        int nextCount = CGC.i.mapSettings.transform.parent.childCount;

        // Every sibling map is deactivated before the chosen index is activated, so exactly one
        // map ends up active. An index outside the children makes GetChild throw.
        for (int i = 0; i < nextCount; i++)
        {
            CGC.i.mapSettings.transform.parent.GetChild(i).gameObject.SetActive(false);
        }

        CGC.i.mapSettings.transform.parent.GetChild(id).gameObject.SetActive(true);

        level.GetComponentInChildren<Text>().text = CGC.i.mapSettings.gameObject.name;

        if (CGC.i.mapSettings.minimapImage != null)
        {
        }
        if (CGC.i.userProgress.lastMissionProgress != null)
        {
            CGC.i.userProgress.lastMissionProgress.missionLeftInProgress = false;
        }
    }

    private void Update()
    {
        bool button_enabled = true;
        foreach (LobbyPlayerUIPanel panel in GetComponentsInChildren<LobbyPlayerUIPanel>())
        {
            // One waiting human slot is enough to keep the start button disabled.
            if (panel.isEmpty())
                button_enabled = false;
        }
        startGame.interactable = button_enabled;
    }

    internal LobbyPlayerUIPanel matchEmptySlot(CultNetworkLobbyPlayer cultNetworkLobbyPlayer)
    {
        // Child panels are checked in hierarchy order, and null means every slot is taken.
        foreach (var item in GetComponentsInChildren<LobbyPlayerUIPanel>())
        {
            if (item.isEmpty())
            {
                item.matchPlayer(cultNetworkLobbyPlayer);
                return item;
            }
        }
        return null;
    }
}
