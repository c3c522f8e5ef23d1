/*
 * Picks the best underground spawner by this action's option scorers and orders the person to
 * attack or convert toward its position. Nothing happens when no spawner is chosen.
 */
using System.Collections.Generic;
using Apex.AI;

namespace Cult.AI
{
	public class SetAttackOrConvertToPositionToUndergroundSpawner : ActionWithOptions<Building>
	{
		private IList<Building> UndergroundSpawners
		{
			get
			{
				return CGC.i.PersonManager.UndergroundSpawners;
			}
		}

		public override void Execute(IAIContext context)
		{
			Building best = this.GetBest(context, this.UndergroundSpawners);
			if (best != null)
			{
				PersonContext personContext = (PersonContext)context;
				PersonObject personObject = personContext.personObject;
				personObject.ExecuteAttackOrConvertToPosition(best.Position);
			}
		}
	}
}
