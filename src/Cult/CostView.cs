/*
 * Shows an entry's money and faith costs through two ResourceView children and colours them to
 * show which resource the player lacks. FillContent turns each nullable cost into a ResourceData
 * or null and hands it to its view. SetState tints the heading and blocks the matching views, and
 * BlinkColors flashes only the resources named by the state. DetailPanel drives these calls, and
 * the colours come lazily from the shared colour coding.
 */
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

		/// <summary>
		/// Cached on first read, so the colour coding is looked up once per view.
		/// </summary>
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

		protected override void FillContent(CostData data)
		{
			ResourceData moneyData = null;
			ResourceData faithData = null;
			if (data.MoneyCost.HasValue)
			{
				// Money amounts are never flagged as percentages; only faith can be.
				moneyData = new ResourceData(data.MoneyCost.Value, false);
			}
			if (data.FaithCost.HasValue)
			{
				faithData = new ResourceData(data.FaithCost.Value, data.IsPercentageFaith);
			}
			_moneyView.SetVisibilityAndFillContent(moneyData);
			_faithView.SetVisibilityAndFillContent(faithData);
		}

		internal void SetState(EDescriptionState descriptionState)
		{
			// InsufficientFunds counts as both: it sets isMoneyBlocked and isFaithBlocked to true,
			// so both views and the heading turn blocked.
			bool isMoneyBlocked = descriptionState == EDescriptionState.InsufficientMoney || descriptionState == EDescriptionState.InsufficientFunds;
			bool isFaithBlocked = descriptionState == EDescriptionState.InsufficientFaith || descriptionState == EDescriptionState.InsufficientFunds;
			Color color = ((!isFaithBlocked && !isMoneyBlocked) ? Colors.cultButtons.availableIdle : Colors.blocked);
			_costText.color = color;
			_moneyView.SetBlocked(isMoneyBlocked);
			_faithView.SetBlocked(isFaithBlocked);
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
