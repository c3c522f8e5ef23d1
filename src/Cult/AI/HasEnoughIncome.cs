/*
 * Sums the ActiveIncomeInInterval of the computer cult's mines or temples, picked by
 * buildingsType, and scores when that sum reaches treshold.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class HasEnoughIncome : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			float totalIncome = 0f;
			// Any other building type leaves the total at zero, so the check then passes only when
			// treshold is zero or less.
			if (this.buildingsType == BuildingTypeDescriptor.TypesOfBuildings.Mine)
			{
				totalIncome = this.SumIncomeFrom<Mine>(nonHumanPlayerContext.Cult.mines);
			}
			else if (this.buildingsType == BuildingTypeDescriptor.TypesOfBuildings.Temple)
			{
				totalIncome = this.SumIncomeFrom<Temple>(nonHumanPlayerContext.Cult.temples);
			}
			// The check is inclusive: mines earning 20 and 35 give 55, which passes a treshold of
			// 55 or 50 but not 56.
			if (totalIncome >= (float)this.treshold)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		private float SumIncomeFrom<T>(IEnumerable<T> resourceBuildings) where T : ResourceBuilding
		{
			float totalIncome = 0f;
			foreach (T resourceBuilding in resourceBuildings)
			{
				totalIncome += resourceBuilding.ActiveIncomeInInterval;
			}
			return totalIncome;
		}

		[ApexSerialization]
		public BuildingTypeDescriptor.TypesOfBuildings buildingsType;

		[ApexSerialization]
		public int treshold;

		[ApexSerialization]
		public bool not;
	}
}
