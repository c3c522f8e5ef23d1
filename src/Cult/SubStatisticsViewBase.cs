/*
 * Shared fill logic for a group of stat rows keyed by an enum; subclasses must populate _statViews
 * before any fill.
 */
using System.Collections.Generic;

namespace Cult
{
	public abstract class SubStatisticsViewBase<TEnum>
	{
		protected Dictionary<TEnum, StatView> _statViews = default;

		protected SubStatisticsViewBase()
		{
		}

		internal void FillContent(IStatDataProvider<TEnum> subStatisticsData)
		{
			// With data, each row gets its own stat and the subclass may then adjust rows in
			// FillOverrides; without data, every row is passed null.
			if (subStatisticsData != null)
			{
				foreach (KeyValuePair<TEnum, StatView> pair in _statViews)
				{
					var status = pair.Key;
					var view = pair.Value;
					StatData data = subStatisticsData.GetStatData(status);
					view.SetVisibilityAndFillContent(data);
				}

				FillOverrides(subStatisticsData);
			}
			else
			{
				Dictionary<TEnum, StatView>.ValueCollection statViews = _statViews.Values;
				foreach (StatView view in statViews)
				{
					view.SetVisibilityAndFillContent(null);
				}
			}
		}

		protected virtual void FillOverrides(IStatDataProvider<TEnum> subStatisticsData)
		{

		}

		internal void OverrideStat(TEnum statType, StatData data)
		{
			// Null data leaves the row untouched, so callers can pass optional overrides directly.
			if (data != null)
			{
				_statViews[statType].SetVisibilityAndFillContent(data);
			}
		}
	}
}
