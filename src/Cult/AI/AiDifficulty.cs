/*
 * Holds one AI difficulty level's settings: lag timers, scenario probabilities, starting crypto
 * and faith, and attack, retreat and HQ-attack percentages. LoadDataFromColumn fills them from one
 * column of a spreadsheet, and LoadDataFromJson restores only the two dictionaries from the JSON
 * file named after the difficulty. Other AI code reads the values back through the getters and
 * GetLagTimer.
 */
using System.Collections.Generic;
using Cult.Helper;
using Sirenix.Serialization;
using UnityEngine;

namespace Cult.AI
{
	[CreateAssetMenu(fileName = "ArmyComposition.asset", menuName = "ScriptableObject/Ai/Difficulty")]
	public class AiDifficulty : SheetData
	{
		public ComputerPlayer.EDifficulty difficulty;

		/// <summary>
		/// Set only by LoadDataFromColumn. It is serialized, so asset values persist between loads.
		/// </summary>
		[SerializeField] private int _startingCrypto;

		[SerializeField] private int _startingFaith;

		[OdinSerialize]
		public Dictionary<EComputerScenario, float> scenariosProbabilities;

		[OdinSerialize]
		public Dictionary<EDifficultyLagTimer, float> lagTimers = new Dictionary<EDifficultyLagTimer, float>();

		[SerializeField] private int _attackHqPercent;
		[SerializeField] private int _attackEnemyPercent;
		[SerializeField] private int _retreatPercent;

		/// <summary>
		/// Each difficulty reads its own JSON file, named after the enum value, such as "Easy".
		/// </summary>
		protected override string JsonFileName => difficulty.ToString();

		internal int StartingCrypto => _startingCrypto;

		internal int StartingFaith => _startingFaith;
		public int AttackHqPercent
		{
			get { return _attackHqPercent; }
		}

		public int AttackEnemyPercent
		{
			get { return _attackEnemyPercent; }
		}

		public int RetreatPercent
		{
			get { return _retreatPercent; }
		}

		/// <summary>
		/// Left empty on purpose: a difficulty is loaded per column through LoadDataFromColumn, not
		/// from the whole sheet.
		/// </summary>
		public override void LoadDataFromSheet(List<RowData> loadedData)
		{
		}

		/// <summary>
		/// Expected layout: row 0 is a header, the next N rows hold one lag timer each (name in
		/// cell 0, where N is the number of EDifficultyLagTimer values), and the last five rows
		/// hold crypto, faith, HQ-attack, enemy-attack and retreat. With 4 timers the sheet has 10
		/// rows: the loop reads rows 1 to 4, and the fixed values come from rows 5 to 9.
		/// </summary>
		public void LoadDataFromColumn(List<RowData> loadedData, int columnIndex)
		{
			// Clearing first lets the method run again without Dictionary.Add throwing on keys
			// that already exist.
			lagTimers.Clear();

			int dataLen = loadedData.Count;
			for (int i = 1; i < dataLen - 5; i++)
			{
				var hpRow = loadedData[i];
				// Enum.Parse throws if cell 0 is not an exact enum name, and a repeated name makes
				// the later Add throw.
				var lagType = (EDifficultyLagTimer) System.Enum.Parse(typeof(EDifficultyLagTimer), hpRow.cells[0].value);

				int value = 0;
				var success = int.TryParse(hpRow.cells[columnIndex].value, out value);
				// A cell that cannot be parsed is logged and stored as 0 rather than stopping the
				// load.
				if (!success)
				{
					Debug.LogError($"{lagType} lagType cannot be parsed! {hpRow.cells[columnIndex].value}");
				}

				lagTimers.Add(lagType, value);
			}

			var countEnum = System.Enum.GetValues(typeof(EDifficultyLagTimer)).Length;
			// Unlike the lag timers, these use int.Parse, so a bad cell here throws instead of
			// falling back to 0.
			_startingCrypto = int.Parse(loadedData[countEnum + 1].cells[columnIndex].value); // startingCrypto
			_startingFaith = int.Parse(loadedData[countEnum + 2].cells[columnIndex].value); // startingFaith
			_attackHqPercent = int.Parse(loadedData[countEnum + 3].cells[columnIndex].value);
			_attackEnemyPercent = int.Parse(loadedData[countEnum + 4].cells[columnIndex].value);
			_retreatPercent = int.Parse(loadedData[countEnum + 5].cells[columnIndex].value);
		}

		protected override void LoadDataFromJson()
		{
			var aiDifficulty = JsonHelper.LoadJson<AiDifficulty>(JsonPath);
			lagTimers = aiDifficulty.lagTimers;
			scenariosProbabilities = aiDifficulty.scenariosProbabilities;
		}

		public float GetLagTimer(EDifficultyLagTimer lagTimerType)
		{
			// Throws KeyNotFoundException if no lag timer of that type was loaded.
			return lagTimers[lagTimerType];
		}

		internal bool IsOfName(string comparedName)
		{
			string name = difficulty.ToString();
			return name.Equals(comparedName);
		}
	}
}
