/*
 * Shows a translated label with an optional number and tints or blinks its background through a
 * GraphicColorBlinker, which Update advances every frame.
 */
using UnityEngine;
using UnityEngine.UI;




namespace Cult
{
	public class LabelView : DetailViewBase<LabelData>
	{
		[SerializeField]
		private Image _labelBackground;

		[SerializeField]
		private Text _label;

		private GraphicColorBlinker _labelColorBlinker;

		private void Awake()
		{
			// Created in Awake, before Update first calls it.
			_labelColorBlinker = new GraphicColorBlinker(_labelBackground);
		}

		private void Update()
		{
			_labelColorBlinker.CustomUpdate();
		}

		protected override void FillContent(LabelData data)
		{
			bool hasData = data != null;
			base.gameObject.SetActive(hasData);
			if (hasData)
			{
				string valueSuffix = string.Empty;
				string translationKey = data.TranslationKey;
				string translatedLabel = GameFlowController.i.translationTool.GetText(translationKey);
				float? time = data.Time;
				int? value = data.Value;
				// Time takes priority over value. For example, time 12.34 gives " 12.3" with one
				// decimal, value 7 gives " 7", and neither gives no suffix.
				if (time.HasValue)
				{
					valueSuffix = $" {time:F1}";
				}
				else if (value.HasValue)
				{
					valueSuffix = $" {value}";
				}
				_label.text = string.Format("{0}{1}", translatedLabel, valueSuffix);
			}
		}

		internal void SetBlocked(bool isBlocked)
		{
			Color newColor = (isBlocked ? Colors.blocked : Colors.cultButtons.availableIdle);
			_labelColorBlinker.SetColor(newColor);
		}

		public void BlinkBackgroundColor()
		{
			// Blinks using the available colour and the labelLerp period from the game parameters.
			_labelColorBlinker.Blink(Colors.cultButtons.availableIdle, TimePeriods.labelLerp, 2);
		}
	}
}
