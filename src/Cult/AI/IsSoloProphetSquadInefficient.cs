/*
 * Scores whether a person in the solo prophet squad has gone too long without a kill, with _not
 * inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class IsSoloProphetSquadInefficient : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private float _secondsWithNoKill;

		public IsSoloProphetSquadInefficient()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;

			ComputerPlayer computerPlayer = personContext.ComputerPlayer;

			var personKillTimestamp = personObject.LastKillTimestamp;
			var joingGroupTimestamp = computerPlayer.JoinSoloProphetSquadTimeStamp;
			// The clock restarts at the later of the person's last kill and the joining of the
			// solo prophet squad: a kill at 100, a join at 90, time 130 and a limit of 20 give 30
			// > 20, so it scores.
			float lastEventTimestamp = Mathf.Max(personKillTimestamp, joingGroupTimestamp);

			var condition = CGC.time - lastEventTimestamp > _secondsWithNoKill;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
