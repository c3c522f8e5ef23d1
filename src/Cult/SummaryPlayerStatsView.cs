/*
 * Fills in and toggles a row of end-of-game statistics for one player. It is a serializable plain
 * class whose Text and GameObject references are assigned in the inspector of whatever component
 * holds it. ShowStats writes each counter of the given Player as text and then makes the whole row
 * visible. DisableStats hides every element, including the name object, which this class never
 * writes to.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Cult
{
	[System.Serializable]
	public class SummaryPlayerStatsView
	{
		// ===== my GameObjects

		[SerializeField] private GameObject _playerName;
		[SerializeField] private Text _unitsLost;
		[SerializeField] private Text _hostilesKilled;
		[SerializeField] private Text _hostilesConverted;
		[SerializeField] private Text _citizensConverted;
		[SerializeField] private Text _structuresHacked;
		[SerializeField] private Text _cryptoCollected;
		[SerializeField] private Text _faithCollected;


		// ===== methods

		internal void DisableStats()
		{
			SetActive(false);
		}

		/// <summary>
		/// Applies the same active state to the name object and all seven stat texts.
		/// </summary>
		private void SetActive(bool value)
		{
			_playerName.SetActive(value);
			_unitsLost.gameObject.SetActive(value);
			_hostilesKilled.gameObject.SetActive(value);
			_hostilesConverted.gameObject.SetActive(value);
			_citizensConverted.gameObject.SetActive(value);
			_structuresHacked.gameObject.SetActive(value);
			_cryptoCollected.gameObject.SetActive(value);
			_faithCollected.gameObject.SetActive(value);
		}

		internal void ShowStats(Player player)
		{
			// The "{0}" format renders each counter with its default ToString.
			_unitsLost.text				= string.Format("{0}", player.UnitsLostCounter);
			_hostilesKilled.text		= string.Format("{0}", player.EnemiesKilledCounter);
			_hostilesConverted.text		= string.Format("{0}", player.EnemiesConvertedCounter);
			_citizensConverted.text		= string.Format("{0}", player.CitizensConvertedCounter);
			_structuresHacked.text		= string.Format("{0}", player.StructuresHackedCounter);
			_cryptoCollected.text		= string.Format("{0}", player.CryptoCollected);
			_faithCollected.text		= string.Format("{0}", player.FaithCollected);

			SetActive(true);
		}
	}
}
