/*
 * One stat row made of an icon and a value. The value gets a "+" prefix for additive modifiers,
 * and the row is colored by modifier: highlight for buffed, blocked color for nerfed, idle
 * otherwise. Disabled data counts as having no value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class StatView : DetailViewBase<StatData>
	{
		[SerializeField]
		private Image _statIcon = default;
		[SerializeField]
		private Text _statValue = default;

		private ColorCoding.UI.ButtonColors.CultButtons _cultButtonColors = default;
		/// <summary>
		/// Read from the shared Colors set on first use and cached.
		/// </summary>
		public ColorCoding.UI.ButtonColors.CultButtons CultButtonColors
		{
			get
			{
				if (_cultButtonColors == null)
					_cultButtonColors = Colors.cultButtons;
				return _cultButtonColors;
			}
		}

		protected override void FillContent(StatData data)
		{
			var modifier = data.Mod;
			var modString = modifier == StatData.EModifier.Add ? "+" : string.Empty;

			// An Add modifier with value 3 reads "+3"; every other modifier shows the bare number.
			_statValue.text = string.Format("{0}{1}", modString, data.Value);

			Color colorToUse;

			if (modifier == StatData.EModifier.Buffed)
			{
				colorToUse = CultButtonColors.availableMouseover;
			}
			else if (modifier == StatData.EModifier.Nerfed)
			{
				colorToUse = Colors.blocked;
			}
			else
			{
				colorToUse = CultButtonColors.availableIdle;
			}

			_statIcon.color = _statValue.color = colorToUse;
		}

		public void OverrideContent(StatData data)
		{
			// Only fills a row that is currently inactive, so a value already on screen wins over
			// the override.
			if (!gameObject.activeSelf)
			{
				SetVisibilityAndFillContent(data);
			}
		}

		protected override bool DoesDataHaveValue(StatData data)
		{
			return base.DoesDataHaveValue(data) && !data.IsDisabled;
		}
	}
}
