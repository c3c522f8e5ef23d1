/*
 * The immutable cost of an entry; a null money or faith cost leaves that resource out, and
 * IsPercentageFaith marks the faith amount as a percentage.
 */
namespace Cult
{
	public class CostData
	{
		public int? MoneyCost
		{
			get;
		}

		public int? FaithCost
		{
			get;
		}

		public bool IsPercentageFaith
		{
			get;
		}

		public CostData(int? moneyCost, int? faithCost, bool isPercentageFaith)
		{
			MoneyCost = moneyCost;
			FaithCost = faithCost;
			IsPercentageFaith = isPercentageFaith;
		}
	}
}
