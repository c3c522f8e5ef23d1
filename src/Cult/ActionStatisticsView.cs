/*
 * A serializable stats view for actions that binds its two inspector-assigned StatView fields to
 * the Duration and Aoe keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Cult
{
	[Serializable]
	public class ActionStatisticsView : SubStatisticsViewBase<ActionStatisticsView.EActionStatistics>
	{
		public enum EActionStatistics
		{
			Duration,
			Aoe
		}

		public StatView _duration;

		public StatView _aoe;

		internal void InitializeStatsDictionary()
		{
			// Builds a fresh lookup on each call, so fields reassigned later need another call.
			_statViews = new Dictionary<EActionStatistics, StatView>
			{
				{
					EActionStatistics.Duration,
					_duration
				},
				{
					EActionStatistics.Aoe,
					_aoe
				}
			};
		}
	}
}
