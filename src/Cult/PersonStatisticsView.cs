/*
 * Per-unit stat rows keyed by statistic, filled by the shared base loop. InitializeStatsDictionary
 * must run before any fill, and it maps each statistic to its row. After the base fill, Cunning
 * can take over the Piety row if that row was left inactive. OverrideContent puts a destructible's
 * damage and range into the strength and attack-range rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	[Serializable]
	public class PersonStatisticsView : SubStatisticsViewBase<Statistics.EStatistic>
	{
		[SerializeField]
		private StatView _strength = default;
		[SerializeField]
		private StatView _charizma = default;
		[SerializeField]
		private StatView _pietyCunning = default;
		[SerializeField]
		private StatView _heal = default;
		[SerializeField]
		private StatView _visualRange = default;
		[SerializeField]
		private StatView _attackRange = default;
		[SerializeField]
		private StatView _armor = default;
		[SerializeField]
		private StatView _conversionResistance = default;
		[SerializeField]
		private StatView _maxSpeed = default;

		internal void InitializeStatsDictionary()
		{
			// Cunning is not a key here, so the base loop never fills it; FillOverrides handles it
			// instead.
			_statViews = new Dictionary<Statistics.EStatistic, StatView>()
			{
				{ Statistics.EStatistic.Strength, _strength },
				{ Statistics.EStatistic.Charizma, _charizma },
				{ Statistics.EStatistic.Piety, _pietyCunning },
				{ Statistics.EStatistic.Heal, _heal },
				{ Statistics.EStatistic.VisualRange, _visualRange },
				{ Statistics.EStatistic.AttackRange, _attackRange },
				{ Statistics.EStatistic.Armor, _armor },
				{ Statistics.EStatistic.ConvertingResistance, _conversionResistance },
				{ Statistics.EStatistic.MaxSpeed, _maxSpeed }
			};
		}

		

		protected override void FillOverrides(IStatDataProvider<Statistics.EStatistic> subStatisticsData)
		{
			StatData cunningStat = subStatisticsData.GetStatData(Statistics.EStatistic.Cunning);
			_pietyCunning.OverrideContent(cunningStat);
		}

		public void OverrideContent(DestructibleDescriptor destructibleDescriptor)
		{
			// EModifier.None gives the idle color and no plus sign in StatView.
			StatData damage = new StatData(destructibleDescriptor.damage, StatData.EModifier.None);
			_strength.OverrideContent(damage);

			StatData range = new StatData((int)destructibleDescriptor.range, StatData.EModifier.None);
			_attackRange.OverrideContent(range);
		}
	}
}
