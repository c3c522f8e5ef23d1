/*
 * Apex contextual scorer that returns the computer player's economy score for the configured
 * spending category; isDisabled lets the scorer be switched off.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class AiScenarioScorer : IContextualScorer, ICanBeDisabled
	{
		[ApexSerialization]
		public EEconomySpending scenarioScoreType;

		public AiScenarioScorer()
		{
		}

		public float Score(IAIContext context)
		{
			var aiContext = (NonHumanPlayerContext) context;
			var computerPlayer = aiContext.ComputerPlayer;
			return computerPlayer.GetEconomyScore(scenarioScoreType);
		}

		public bool isDisabled { get; set; }
	}
}
