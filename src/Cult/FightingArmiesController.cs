/*
 * Sets up a fighting-armies scene once the level is ready. Start checks every half second until
 * CGC, its NetworkSceneLauncher and LevelInitialized are all available. It then moves the camera
 * to the starting position, shows the fighting-armies window and relocates the prophet and every
 * HQ. Releasing Space returns the camera to the start. SpawningWindow groups input fields with
 * parent objects for inputs and texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	[System.Serializable]
	public class SpawningWindow
	{
		internal List<InputField> inputs = new List<InputField>();
		public GameObject inputsParent;
		public GameObject textsParent;
	}


	public class FightingArmiesController : MonoBehaviour
	{
		public GameObject cameraStartingPosition;
		public GameObject firstArmySpawnPoint;
		public GameObject secondArmySpawnPoint;

		public GameObject prophetPlacement;

		IEnumerator Start()
		{
			// Short-circuit evaluation checks each reference for null before the next one is read.
			while (CGC.i == null || CGC.i.NetworkSceneLauncher == null || !CGC.i.NetworkSceneLauncher.LevelInitialized)
			{
				yield return new WaitForSeconds(0.5f);
			}

			CGC.i.PersonManager.GotoPersonPositionButDontChoose(cameraStartingPosition);
			CGC.i.uiController.fightingArmiesWindow.SetActive(true);

			HandleTheProphetAndHQs();
		}

		public void HandleTheProphetAndHQs()
		{
			PersonObject prophet = CGC.i.PlayersControler.localPlayer.prophet;
			prophet.transform.position = prophetPlacement.transform.position;
			// A stand strategy keeps the prophet in place at its new position.
			prophet.person.ActiveStrategy = new StandStrategy(prophet.person);

			HQ[] buildings = FindObjectsOfType<HQ>();
			foreach (var building in buildings)
			{
				// Every HQ is moved to the same spot as the prophet.
				building.transform.position = prophetPlacement.transform.position;
			}
		}

		void Update()
		{
			if (Input.GetKeyUp(KeyCode.Space))
			{
				CGC.i.PersonManager.GotoPersonPositionButDontChoose(cameraStartingPosition);
			}
		}
	}
}
