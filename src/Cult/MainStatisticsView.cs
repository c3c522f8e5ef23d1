/*
 * Fills the four main stat rows (max HP, max faith, money cap and faith cap) from
 * MainStatisticsData; each row settles its own visibility through SetVisibilityAndFillContent.
 */
using UnityEngine;

namespace Cult
{
	public class MainStatisticsView : DetailViewBase<MainStatisticsData>
	{
		[SerializeField]
		private StatView _maxHpStat = default;
		[SerializeField]
		private StatView _maxFaithStat = default;
		[SerializeField]
		private StatView _moneyCap = default;
		[SerializeField]
		private StatView _faithCap = default;

		#region PROTECTED

		protected override void FillContent(MainStatisticsData data)
		{
			_maxHpStat.SetVisibilityAndFillContent(data.MaxHp);
			_maxFaithStat.SetVisibilityAndFillContent(data.MaxFaith);
			_moneyCap.SetVisibilityAndFillContent(data.MoneyCap);
			_faithCap.SetVisibilityAndFillContent(data.FaithCap);
		}

		#endregion
	}
}
