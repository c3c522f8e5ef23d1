/*
 * Drives the skirmish lobby window. It resets the map choice each time the window is shown. On
 * first start it builds a SkirmishSettingController and binds every option tile beneath it to the
 * matching setting. It launches a game either with those settings or with a preset AI-versus-AI
 * pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class SkirmishWindowController : MonoBehaviour
	{
		#region Variables
		public Cult.AvailableCults creed;
		[SerializeField]
		private Image _mapImage;
		#endregion
		#region Setting up
		/// <summary>
		/// Runs on every enable, so reopening the lobby always returns to skirmish mission 0 and
		/// its image.
		/// </summary>
		private void OnEnable()
		{
			CGC.i.missionsControler.SelectSkirmishMission(0);
			UpdateSkirmishMap();
		}

		/// <summary>
		/// Also called from the map control's setter, and reads whichever map ID mapSettings
		/// currently holds.
		/// </summary>
		internal void UpdateSkirmishMap()
		{
			int mapID = CGC.i.mapSettings.mapSkirmishID;

			MapSettings mapSettings = CGC.i.missionsControler.FindSkirmishMission(mapID);

			_mapImage.sprite = mapSettings.skirmishLobbyMap;
		}

		private void Start()
		{
			// Constructing the controller resets GameFlowController.i.playerSkirmishSettings to
			// the default pair.
			SkirmishSettingController skirmishSettings = new SkirmishSettingController();
			GameFlowController.i.skirmishSettingController = skirmishSettings;
			Dictionary<ESkirmishSetting, SettingData> tileActionsDictionary = skirmishSettings.GetTileActions();

			// The true argument includes inactive tiles, so hidden ones get bound as well.
			SkirmishOptionSelector[] tiles = GetComponentsInChildren<SkirmishOptionSelector>(true);

			foreach (SkirmishOptionSelector tile in tiles)
			{
				try
				{
					if(tile.showingOption == EShowingOptions.Disabled)
					{
						tile.gameObject.SetActive(true);
					}
					// A tile whose OptionType has no dictionary entry throws here and is hidden by
					// the catch, while the other tiles still bind.
					tile.Initialize(tileActionsDictionary[tile.OptionType]);
					tile.UpdateText();
				}
				catch (Exception e)
				{
					tile.gameObject.SetActive(false);
					Debug.LogException(e);
				}
			}
		}
		#endregion
		#region Game control
		public void StartSkirmish()
		{
			CGC.i.networkUI.StartSkirmish();
		}

		/// <summary>
		/// Both players copy the same template, so they share difficulty and scenario and get the
		/// same creed: Divine_AI if the template has it, otherwise Legion. Swapping the array also
		/// redirects any existing lobby controls to these entries.
		/// </summary>
		public void StartDefaultAiVsAi()
		{
			var aiVsAiSettings = GameFlowController.i.GameMechanicsParameters.aiParameters.aiVsAiSettings;
			var playerOne = new SkirmishSettingController.PlayerSkirmishSetting(aiVsAiSettings);
			var playerTwo = new SkirmishSettingController.PlayerSkirmishSetting(aiVsAiSettings);

			var players = new SkirmishSettingController.PlayerSkirmishSetting[]
			{
			playerOne,
			playerTwo
			};

			GameFlowController.i.playerSkirmishSettings = players;
			CGC.i.networkUI.StartSkirmish();
		}
		#endregion
	}
}
