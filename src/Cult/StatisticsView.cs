/*
 * Fills a unit's full statistics panel in a fixed order. It fills the base person and action stats
 * first, then destructible or underground values, then the extra rows, and last the explicit
 * per-stat overrides. Awake builds the lookup tables of both sub-views, which FillContent relies
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class StatisticsView : DetailViewBase<StatisticsData>
	{
		[SerializeField]
		private PersonStatisticsView _personStatisticsView = default;
		[SerializeField]
		private ActionStatisticsView _actionStatisticsView = default;
		[SerializeField]
		private StatView _spawnCount = default;
		[SerializeField]
		private StatView _unitCap = default;
		[SerializeField]
		private StatView _faithPerUnit = default;

		#region UNITY NODES

		private void Awake()
		{
			_personStatisticsView.InitializeStatsDictionary();
			_actionStatisticsView.InitializeStatsDictionary();
		}

		#endregion

		#region PROTECTED

		protected override void FillContent(StatisticsData data)
		{
			// These stay null unless there are underground statistics; in that case the spawn row
			// gets null and OverrideStat skips the Duration row.
			StatData spawnQuantity = null;
			StatData spawnInterval = null;

			_personStatisticsView.FillContent(data.PersonStatistics);

			var destructibleDescriptor = data.DestructibleDescriptor;
			var undergroundStatistics = data.UndergroundStatistics;

			// A destructible descriptor takes precedence, and underground statistics are read only
			// when there is none.
			if (destructibleDescriptor != null)
			{
				_personStatisticsView.OverrideContent(destructibleDescriptor);
			}
			else if (undergroundStatistics != null)
			{
				spawnQuantity = new StatData(undergroundStatistics.spawnQuantity, StatData.EModifier.None);
				spawnInterval = new StatData(undergroundStatistics.spawnInterval, StatData.EModifier.None);
			}

			_actionStatisticsView.FillContent(data.ActionStatistics);

			_spawnCount.SetVisibilityAndFillContent(spawnQuantity);
			_unitCap.SetVisibilityAndFillContent(data.UnitCap);
			_faithPerUnit.SetVisibilityAndFillContent(data.FaithPerUnit);

			// These run last and replace only rows whose data is non-null, so they win over the
			// earlier fills.
			_personStatisticsView.OverrideStat(Statistics.EStatistic.Strength, data.Strength);
			_personStatisticsView.OverrideStat(Statistics.EStatistic.Charizma, data.Charisma);
			_personStatisticsView.OverrideStat(Statistics.EStatistic.Armor, data.Armor);
			_personStatisticsView.OverrideStat(Statistics.EStatistic.AttackRange, data.Range);
			_personStatisticsView.OverrideStat(Statistics.EStatistic.ConvertingResistance, data.ConvertingResistance);

			// The underground spawn interval is shown in the Duration row of the action stats.
			_actionStatisticsView.OverrideStat(ActionStatisticsView.EActionStatistics.Duration, spawnInterval);
		}

		#endregion
	}
}
