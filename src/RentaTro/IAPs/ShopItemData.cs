/*
 * Serializable description of one shop product; the constructor sets name, price, amount and store
 * id and leaves description and picture unset.
 */
using UnityEngine;

namespace RentaTro.IAPs
{
	[System.Serializable]
	public class ShopItemData
	{
		public string name;
		public string description;
		public float price;
		public int ammount;
		public string shopId;
		public Sprite picture;

		public ShopItemData(string name, float price, int ammount, string shopId)
		{
			this.name = name;
			this.shopId = shopId;
			this.price = price;
			this.ammount = ammount;
		}
	}
}
