/*
 * Holds the optional duration and area-of-effect stats of an action and returns the one that
 * matches a requested ActionStatisticsView.EActionStatistics key.
 */
namespace Cult
{
	public class ActionStatistics : IStatDataProvider<ActionStatisticsView.EActionStatistics>
	{
		private StatData _duration;

		private StatData _aoe;

		public ActionStatistics(StatData duration = null, StatData aoe = null)
		{
			_duration = duration;
			_aoe = aoe;
		}

		public StatData GetStatData(ActionStatisticsView.EActionStatistics statType)
		{
			// Stays null for a key that has no case, and also when that stat was never passed to
			// the constructor.
			StatData result = null;
			switch (statType)
			{
				case ActionStatisticsView.EActionStatistics.Duration:
					result = _duration;
					break;
				case ActionStatisticsView.EActionStatistics.Aoe:
					result = _aoe;
					break;
			}
			return result;
		}
	}
}
