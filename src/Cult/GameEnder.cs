/*
 * Shows the end-of-level summary once a headquarters falls. CheckWhoWon starts a coroutine that
 * decides win or loss from the fallen HQ's relation to the local cult. It keeps cutscene mode on
 * for a delay chosen by outcome and defeat reason, then opens the win or lose view with its sound.
 */
using System.Collections;
using UnityEngine;
using Cult.LevelBuilding;

namespace Cult
{
	public class GameEnder : MonoBehaviour
	{
		public HQ deadHQ;

		private GameMechanicsParameters.TimePeriods _timePeriods;

		/// <summary>
		/// Read from GameFlowController on first use and cached; a null result is read again next
		/// time.
		/// </summary>
		private GameMechanicsParameters.TimePeriods TimePeriods => _timePeriods ?? (_timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods);

		private void Awake()
		{
			CGC.i.GameEnder = this;
		}

		private IEnumerator ShowEnd(HQ deadBase, LevelSummaryPanelController.EDefeatReason defeatReason)
		{
			deadHQ = deadBase;
            // A win when the ENEMY bit is set in the fallen HQ's relation to the local player's
            // cult.
            bool isGameWon = (deadBase.GetRelation(CGC.i.PlayersControler.localPlayer.Cult) & CultObject.CultRelation.ENEMY) != 0;

            CGC.i.timeController.ForceResetTimeScale();
			CutsceneController.instance.duringCutscene = true;
			// WaitForSeconds counts scaled time, which is why the time scale is reset first.
			yield return new WaitForSeconds(SummaryScreenDelay(isGameWon, defeatReason));
			CutsceneController.instance.duringCutscene = false;
			CGC.i.PersonPanelControl.endPanel.SetActive(true);
			if (isGameWon)
			{
				CGC.i.uiController.levelSummaryPanelController.ShowWinPanel();
				CGC.i.AudioEffectSingleton.PlaySpeakerSound("Victory");
			}
			else
			{
				CGC.i.uiController.levelSummaryPanelController.ShowLosePanel(defeatReason);
				CGC.i.AudioEffectSingleton.PlaySpeakerSound("YouLost");
			}
			yield break;
		}

		private float SummaryScreenDelay(bool isGameWon, LevelSummaryPanelController.EDefeatReason defeatReason)
		{
			float result;
			if (isGameWon)
			{
				result = CGC.i.mapSettings.victoryScreenDelay;
			}
			else if (defeatReason == LevelSummaryPanelController.EDefeatReason.SanctuaryDestroyed)
			{
				result = TimePeriods.defeatScreenAfterDestroyHqDelay;
			}
			else
			{
				result = TimePeriods.defeatScreenDefaultDelay;
			}
			return result;
		}

		/// <summary>
		/// Every call starts a separate coroutine.
		/// </summary>
		public void CheckWhoWon(HQ deadBase, LevelSummaryPanelController.EDefeatReason defeatReason = LevelSummaryPanelController.EDefeatReason.None)
		{
			StartCoroutine(ShowEnd(deadBase, defeatReason));
		}
	}
}
