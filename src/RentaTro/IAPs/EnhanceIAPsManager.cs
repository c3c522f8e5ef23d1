/*
 * IAP backend with an empty Buy. The private BuyProductWithId finds the product by store id,
 * passes it to the game manager's OnSuccesfulPurchase and then calls an empty spend logger.
 */
using System;

namespace RentaTro.IAPs
{
	public class EnhanceIAPsManager : IAPsManager
	{
		public override void Initialize()
		{
			base.Initialize();
		}

		public override void Buy(string storeProductId)
		{
		}

		private void BuyProductWithId(string storeProductId)
		{
			// Array.Find gives null when no product has this id, and that null is passed on
			// unchanged.
			ShopItemData shopItem = Array.Find(shopProducts, x => x.shopId == storeProductId);
			RentaTroManager.instance.gameManager.OnSuccesfulPurchase(shopItem);
			LogSpentEvents(storeProductId);
		}

		private void LogSpentEvents(string storeProductId)
		{
		}
	}
}
