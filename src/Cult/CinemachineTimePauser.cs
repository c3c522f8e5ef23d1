/*
 * Pauses play for a cutscene while this object is active, but only when cinemachine tracks are
 * enabled in the game mechanics settings. Otherwise it deactivates itself straight away.
 */
using UnityEngine;

namespace Cult
{
	public class CinemachineTimePauser : MonoBehaviour
	{			
		void OnEnable ()
		{
			if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.showCinemachineTracks)
			{ 
				gameObject.SetActive(false);
				return;
			}
				
			CGC.i.uiController.gameObject.SetActive(false);
			CGC.i.StoryControler.PauseGameForCutscene(false);
		}

		void OnDisable ()
		{
			// Deactivating inside OnEnable also calls this method, and the same flag check stops
			// it from unpausing.
			if (GameFlowController.i.GameMechanicsParameters.gameMechanics.showCinemachineTracks)
			{
				CGC.i.uiController.gameObject.SetActive(true);
				CGC.i.StoryControler.UnPauseGameForCutscene();
			}
		}
	}
}
