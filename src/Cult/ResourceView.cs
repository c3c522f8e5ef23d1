/*
 * A resource counter. ResourceData carries a value and a percentage flag. ResourceView prints the
 * value with thousand separators and an optional "%", while a color blinker, updated every frame,
 * tints both the icon and the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	class ResourceData
	{
		public ResourceData(int resourceValue, bool isPercentage = false)
		{
			ResourceValue = resourceValue;
			IsPercentage = isPercentage;
		}

		public int ResourceValue { get; }
		public bool IsPercentage { get; }
	}

	class ResourceView : DetailViewBase<ResourceData>
	{
		[SerializeField]
		private Image _resourceIcon = default;
		[SerializeField]
		private Text _resourceText = default;

		private Color _resourcesColor = default;

		private GraphicColorBlinker _colorBlinker;

		private void Awake()
		{
			// Created in Awake, so InitializeColor, SetBlocked and BlinkColor depend on Awake
			// having run.
			_colorBlinker = new GraphicColorBlinker(new Graphic[] { _resourceIcon, _resourceText });
		}

		public void InitializeColor(Color resourcesColor)
		{
			_resourcesColor = resourcesColor;
			_colorBlinker.SetColor(_resourcesColor);
		}

		private void Update()
		{
			_colorBlinker.CustomUpdate();
		}

		protected override void FillContent(ResourceData data)
		{
			string valueToPrint = StringFormat.IntToStringWithThousandSeparators(data.ResourceValue);

			if (data.IsPercentage)
				valueToPrint += "%";

			_resourceText.text = valueToPrint;
		}

		internal void SetBlocked(bool isBlocked)
		{
			// The blocked color overrides the resource color, and unblocking restores the color
			// set by InitializeColor.
			Color newColor = isBlocked ? Colors.blocked : _resourcesColor;
			_colorBlinker.SetColor(newColor);
		}

		public void BlinkColor()
		{
			_colorBlinker.Blink(_resourcesColor, TimePeriods.detailResourceLerp, 2);
		}
	}
}
