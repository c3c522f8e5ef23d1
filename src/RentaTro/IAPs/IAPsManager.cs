/*
 * Base IAP backend that holds the shop catalogue and currency icon settings, with an empty Buy.
 */
using UnityEngine;

namespace RentaTro.IAPs
{
	public class IAPsManager : ExtensionManager
	{
		public ShopItemData[] shopProducts;
		public Sprite currencyIcon;
		public bool currencyIconBeforeValue;

		public virtual void Buy(string storeProductId)
		{
		}

		/// <summary>
		/// Returns the first product in array order whose amount covers val, else the last product.
		/// Example: amounts 100, 500, 1000 with val 300 pick the 500 product, and val 5000 picks
		/// the 1000 one. An empty array makes that last lookup throw.
		/// </summary>
		public string findStoreProductNeededForNeededMoney(int val)
		{
			for (int i = 0; i < shopProducts.Length; i++)
			{
				if (shopProducts[i].ammount >= val)
				{
					return shopProducts[i].shopId;
				}
			}

			return shopProducts[shopProducts.Length - 1].shopId;
		}

		public override void Initialize()
		{
			base.Initialize();
		}
	}
}
