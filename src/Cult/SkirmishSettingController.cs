/*
 * Holds the two players' skirmish lobby choices and exposes each choice to the lobby UI as an int
 * getter and setter pair. The player array lives on GameFlowController.i.playerSkirmishSettings
 * rather than in this object, so building a controller resets that shared array to defaults, and
 * every closure re-reads it on each call. GetTileActions keys one SettingData per
 * ESkirmishSetting, with per-player entries bound to slot 0 or 1. The map and fog-of-war entries
 * write through to CGC.i. Save and Load store the controller's primitive data and then each player
 * under a slot-based ID.
 */
using System;
using System.Collections.Generic;

namespace Cult
{
	public class SkirmishSettingController : ISavable
	{
		[Serializable]
		public class PlayerSkirmishSetting : ISavable
		{
			public ComputerPlayer.EDifficulty difficulty;
			public bool controlledByAi;
			public EComputerScenario scenario;
			public bool scenarioShouldChange;
			public Cult.AvailableCults creed;
			/// <summary>
			/// Copies every field from the template but narrows creed: Divine_AI is kept, and any
			/// other creed, LightBringers included, becomes Legion.
			/// </summary>
			public PlayerSkirmishSetting(PlayerSkirmishSetting aiVsAiSettings)
			{
				this.difficulty = aiVsAiSettings.difficulty;
				this.controlledByAi = aiVsAiSettings.controlledByAi;
				this.scenario = aiVsAiSettings.scenario;
				this.scenarioShouldChange = aiVsAiSettings.scenarioShouldChange;
				this.creed = aiVsAiSettings.creed == Cult.AvailableCults.Divine_AI ? Cult.AvailableCults.Divine_AI : Cult.AvailableCults.Legion;

			}
			#region Saving
			public string SavingID { get; set; }
			public List<string> PrimitiveFields { get; }
			public void Save(ES3File writer)
			{
				SaveGameManager.Instance.SavePrimitiveData(writer, this);
			}
			public void Load(ES3File reader)
			{
				SaveGameManager.Instance.LoadPrimitiveData(reader, this);
			}
			#endregion
		}

		#region Variables
		private const int PLAYER1_SLOT = 0;
		private const int PLAYER2_SLOT = 1;
		/// <summary>
		/// Reads and writes go straight to GameFlowController.i, so replacing that array elsewhere
		/// (as StartDefaultAiVsAi does) redirects every existing control to the new entries.
		/// </summary>
		private SkirmishSettingController.PlayerSkirmishSetting[] Players
		{
			get
			{
				return GameFlowController.i.playerSkirmishSettings;
			}
			set
			{
				GameFlowController.i.playerSkirmishSettings = value;
			}
		}
		/// <summary>
		/// Only the SwitchSides control sets this, so it stays false until that tile is changed.
		/// </summary>
		public bool ShouldSwitchSides { get; private set; }
		#endregion

		public SkirmishSettingController()
		{
			// Replaces whatever array GameFlowController.i held, discarding earlier lobby choices.
			this.Players = new PlayerSkirmishSetting[2];

			PlayerSkirmishSetting aiVsAiSettings = GameFlowController.i.GameMechanicsParameters.aiParameters.defaultPlayerSettings;

			// Slot 0 is the human side as Legion, and slot 1 is the AI as Divine_AI with scenario
			// change on. The initializers run after the copy constructor, so they override its
			// creed narrowing.
			this.Players[0] = new PlayerSkirmishSetting(aiVsAiSettings)
			{
				controlledByAi = false,
				creed = Cult.AvailableCults.Legion
			};
			this.Players[1] = new PlayerSkirmishSetting(aiVsAiSettings)
			{
				controlledByAi = true,
				scenarioShouldChange = true,
				creed = Cult.AvailableCults.Divine_AI
			};
		}

		#region Set-up

		/// <summary>
		/// Builds a fresh dictionary on each call. Each closure captures its slot index rather than
		/// the PlayerSkirmishSetting, so the player is looked up every time a tile reads or writes.
		/// </summary>
		public Dictionary<ESkirmishSetting, SettingData> GetTileActions()
		{
			return new Dictionary<ESkirmishSetting, SettingData>
			{
				{ ESkirmishSetting.PlayerControl1, CreatePlayerControl(PLAYER1_SLOT)},
				{ ESkirmishSetting.PlayerControl2, CreatePlayerControl(PLAYER2_SLOT)},
				{ ESkirmishSetting.Creed1, CreateCreedControl(PLAYER1_SLOT) },
				{ ESkirmishSetting.Creed2, CreateCreedControl(PLAYER2_SLOT) },
				{ ESkirmishSetting.Difficulty1, CreateDifficultyControl(PLAYER1_SLOT)},
				{ ESkirmishSetting.Difficulty2, CreateDifficultyControl(PLAYER2_SLOT)},
				{ ESkirmishSetting.AiScenario1, CreateScenarioControl(PLAYER1_SLOT)},
				{ ESkirmishSetting.AiScenario2, CreateScenarioControl(PLAYER2_SLOT)},
				{ ESkirmishSetting.ScenarioChange1, CreateScenarioChangeControl(PLAYER1_SLOT)},
				{ ESkirmishSetting.ScenarioChange2, CreateScenarioChangeControl(PLAYER2_SLOT)},
				{ ESkirmishSetting.Map, CreateMapControl()},
				{ ESkirmishSetting.FOW, CreateFOWControl() },
				{ ESkirmishSetting.SwitchSides, CreateSwitchSidesControl() }
			};
		}

		/// <summary>
		/// Encodes the flag as 0 or 1, and any value other than 1 clears it.
		/// </summary>
		private SettingData CreateSwitchSidesControl()
		{
			Func<int> getter = delegate ()
			{
				return this.ShouldSwitchSides ? 1 : 0;
			};
			Action<int> setter = delegate (int value)
			{
				this.ShouldSwitchSides = (value == 1);
			};
			return new SettingData(0, 1, getter, setter, ESettingOptionType.Sides);
		}

		private SettingData CreateFOWControl()
		{
			Func<int> getter = delegate ()
			{
				return CGC.i.mapSettings.fogOfWarEnabled ? 1 : 0;
			};
			Action<int> setter = delegate (int value)
			{
				CGC.i.mapSettings.fogOfWarEnabled = value == 1;
			};

			return new ToggleSettingData(getter, setter);
		}

		/// <summary>
		/// The getter reports mapSkirmishID, but the setter does not write it: it passes the index
		/// to SelectSkirmishMission and then asks the lobby window to redraw the map image.
		/// </summary>
		private SettingData CreateMapControl()
		{
			Func<int> getter = () => CGC.i.mapSettings.mapSkirmishID;
			Action<int> setter = delegate (int value)
			{
				CGC.i.missionsControler.SelectSkirmishMission(value);
				CGC.i.persistentUI.skirmishWindowController.UpdateSkirmishMap();
			};
			return new SettingData(0, 2, getter, setter, ESettingOptionType.Map);
		}

		/// <summary>
		/// Creeds map to indices 0..2: 0 is LightBringers, 1 is Legion and 2 is Divine_AI.
		/// </summary>
		private SettingData CreateCreedControl(int i)
		{
			Func<int> getter = delegate ()
			{
				Cult.AvailableCults creed = this.Players[i].creed;
				if (creed == Cult.AvailableCults.Legion)
				{
					return 1;
				}
				// Any creed other than Legion or Divine_AI reads back as 0.
				if (creed != Cult.AvailableCults.Divine_AI)
				{
					return 0;
				}
				return 2;
			};
			Action<int> setter = delegate (int value)
			{
				Cult.AvailableCults creed;
				if (value == 1)
				{
					creed = Cult.AvailableCults.Legion;
				}
				else
				{
					if (value == 2)
					{
						creed = Cult.AvailableCults.Divine_AI;
					}
					else
					{
						// Every value other than 1 and 2 lands here, so out-of-range input selects
						// LightBringers.
						creed = Cult.AvailableCults.LightBringers;
					}
				}
				this.Players[i].creed = creed;
			};
			return new SettingData(0, 2, getter, setter, ESettingOptionType.Creed);
		}

		private SettingData CreateScenarioChangeControl(int i)
		{
			Func<int> getter = () => this.Players[i].scenarioShouldChange ? 1 : 0;
			Action<int> setter = delegate (int value)
			{
				this.Players[i].scenarioShouldChange = (value == 1);
			};

			return new ToggleSettingData(getter, setter);
		}

		/// <summary>
		/// The display index and the stored EComputerScenario differ: a stored 5 shows as 4, and
		/// displays 3 and 4 never store 3 or 4.
		/// </summary>
		private SettingData CreateScenarioControl(int i)
		{
			Func<int> func = delegate ()
			{
				int storedScenario = (int)this.Players[i].scenario;
				if (storedScenario == 5)
				{
					storedScenario = 4;
				}
				return storedScenario;
			};
			Action<int> action = delegate (int value)
			{
				int storedScenario = (int)this.Players[i].scenario;
				// Display 3 switches around 2. From stored 2 it jumps to 5, which shows as 4; from
				// anything else it lands on 2. For example, stored 1 set to 3 gives stored 2,
				// shown as 2, while stored 2 set to 3 gives stored 5, shown as 4.
				if (value == 3)
				{
					value = ((storedScenario == 2) ? 5 : 2);
				}
				// Display 4 stores 5, which mirrors the getter's mapping of 5 to 4.
				if (value == 4)
				{
					value = 5;
				}
				this.Players[i].scenario = (EComputerScenario)value;
			};
			return new SettingData(0, 4, func, action, ESettingOptionType.AiScenario);
		}

		private SettingData CreateDifficultyControl(int i)
		{
			// The display index equals the enum's int value, with 0..3 passed as the bounds.
			Func<int> func = () => (int)this.Players[i].difficulty;
			Action<int> action = delegate (int value)
			{
				this.Players[i].difficulty = (ComputerPlayer.EDifficulty)value;
			};
			return new SettingData(0, 3, func, action, ESettingOptionType.Difficulty);
		}

		private SettingData CreatePlayerControl(int i)
		{
			// 0 means a human player and 1 means AI.
			Func<int> getter = () => this.Players[i].controlledByAi ? 1 : 0;
			Action<int> setter = delegate (int value)
			{
				this.Players[i].controlledByAi = (value == 1);
			};

			return new ToggleSettingData(getter, setter);
		}
		#endregion
		#region Saving

		public string SavingID { get; set; }
		public List<string> PrimitiveFields { get; }
		/// <summary>
		/// Writes the controller's own primitives first and then each player. Each player's
		/// SavingID is set to SkirmishSettingsPlayer0, SkirmishSettingsPlayer1 and so on just
		/// before its write, so the keys depend only on slot order.
		/// </summary>
		public void Save(ES3File writer)
		{
			SaveGameManager.Instance.SavePrimitiveData(writer, this);
			for (int i = 0; i < this.Players.Length; i++)
			{
				this.Players[i].SavingID = string.Format("SkirmishSettingsPlayer{0}", i);
				this.Players[i].Save(writer);
			}
		}

		/// <summary>
		/// Loads into the existing Players entries under the same slot-based IDs. No entries are
		/// created here, so the array must already hold a non-null player for each saved slot.
		/// </summary>
		public void Load(ES3File reader)
		{
			SaveGameManager.Instance.LoadPrimitiveData(reader, this);
			for (int i = 0; i < this.Players.Length; i++)
			{
				this.Players[i].SavingID = string.Format("SkirmishSettingsPlayer{0}", i);
				this.Players[i].Load(reader);
			}
		}
		#endregion
	}
}
