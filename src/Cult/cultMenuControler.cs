/*
 * Switches the cult menu between its main, commandments and believers panels. Each show method
 * activates cultUI, enables exactly one of the three panels, then refreshes the ideas view from
 * the selected squad's cult.
 */
using UnityEngine;

namespace Cult{
public class cultMenuControler : MonoBehaviour {

	public GameObject ideas;
	public GameObject cultUI;
	public GameObject mainPanel;
	public GameObject commandmentsPanel;
	public GameObject beliversPanel;

	/// <summary>
	/// Needs an ideasControler on ideas and a selected squad on the local player.
	/// </summary>
	public void setVals(){
		ideas.GetComponent<ideasControler>().setVals(CGC.i.PlayersControler.localPlayer.SelectedSquad.cult);
	}

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {

        }
    }

	public void showMenu(){
		cultUI.SetActive(true);
		mainPanel.SetActive(true);
		commandmentsPanel.SetActive(false);
		beliversPanel.SetActive(false);
		setVals();
	}

	public void showBelivers(){
		cultUI.SetActive(true);
		mainPanel.SetActive(false);
		commandmentsPanel.SetActive(false);
		beliversPanel.SetActive(true);
		setVals();
	}

	public void showCommandments(){
		cultUI.SetActive(true);
		mainPanel.SetActive(false);
		commandmentsPanel.SetActive(true);
		beliversPanel.SetActive(false);
		setVals();
	}
	}
}
