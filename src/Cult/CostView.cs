using UnityEngine;
using UnityEngine.UI;




namespace Cult
{
	public class CostView : DetailViewBase<CostData>
	{
		[SerializeField]
		private Text _costText;

		[SerializeField]
		private ResourceView _moneyView;

		[SerializeField]
		private ResourceView _faithView;

		private ColorCoding.Resources _resourcesColors;

		private ColorCoding.Resources ResourcesColors
		{
			get
			{
				if (_resourcesColors == null)
				{
					_resourcesColors = CGC.i.colorCoding.resources;
				}
				return _resourcesColors;
			}
		}

		private void Start()
		{
			_moneyView.InitializeColor(ResourcesColors.cryptoCurrency);
			_faithView.InitializeColor(ResourcesColors.faith);
		}

		/// <summary>
		/// A cost without a value is passed as null, which hides that resource view.
		/// </summary>
		protected override void FillContent(CostData data)
		{
			ResourceData data2 = null;
			ResourceData data3 = null;
			if (data.MoneyCost.HasValue)
			{
				data2 = new ResourceData(data.MoneyCost.Value, false);
			}
			if (data.FaithCost.HasValue)
			{
				data3 = new ResourceData(data.FaithCost.Value, data.IsPercentageFaith);
			}
			_moneyView.SetVisibilityAndFillContent(data2);
			_faithView.SetVisibilityAndFillContent(data3);
		}

		internal void SetState(EDescriptionState descriptionState)
		{
			// InsufficientFunds blocks both money and faith; the cost caption turns blocked if
			// either one is blocked.
			bool flag = descriptionState == EDescriptionState.InsufficientMoney || descriptionState == EDescriptionState.InsufficientFunds;
			bool flag2 = descriptionState == EDescriptionState.InsufficientFaith || descriptionState == EDescriptionState.InsufficientFunds;
			Color color = ((!flag2 && !flag) ? Colors.cultButtons.availableIdle : Colors.blocked);
			_costText.color = color;
			_moneyView.SetBlocked(flag);
			_faithView.SetBlocked(flag2);
		}

		internal void BlinkColors(EDescriptionState descriptionState)
		{
			switch (descriptionState)
			{
				case EDescriptionState.InsufficientMoney:
					BlinkMoneyColor();
					break;
				case EDescriptionState.InsufficientFaith:
					BlinkFaithColor();
					break;
				case EDescriptionState.InsufficientFunds:
					BlinkMoneyAndFaithColor();
					break;
			}
		}

		private void BlinkMoneyColor()
		{
			_moneyView.BlinkColor();
		}

		private void BlinkFaithColor()
		{
			_faithView.BlinkColor();
		}

		private void BlinkMoneyAndFaithColor()
		{
			BlinkMoneyColor();
			BlinkFaithColor();
		}
	}
}
