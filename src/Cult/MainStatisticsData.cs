/*
 * Main stats for the detail panel. MaxFaith can only be set through the two-value constructor,
 * while MaxHp and the caps can also be assigned later.
 */
namespace Cult
{
	public class MainStatisticsData
	{
		public StatData MaxHp
		{
			get;
			set;
		}

		public StatData MaxFaith
		{
			get;
		}

		public StatData MoneyCap
		{
			get;
			set;
		}

		public StatData FaithCap
		{
			get;
			set;
		}

		public MainStatisticsData()
		{
		}

		public MainStatisticsData(int maxHp, int maxFaith)
		{
			MaxHp = new StatData(maxHp);
			MaxFaith = new StatData(maxFaith);
		}
	}
}
