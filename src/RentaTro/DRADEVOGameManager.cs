/*
 * Base set of game hooks that RentaTroManager exposes as gameManager: player label, total score,
 * social-login results, saving, currency changes, purchases and achievements. Every member returns
 * a fixed default or does nothing until a subclass overrides it.
 */
using RentaTro.IAPs;
using UnityEngine;

namespace RentaTro
{
	public class DRADEVOGameManager : MonoBehaviour
	{
		public virtual string PlayerLabel
		{
			get { return "player"; }
		}

		public virtual int TotalScore
		{
			get { return 0; }
		}

		public virtual void OnSocialLoginSuccesfull()
		{
		}

		public virtual void OnSocialLoginFailed()
		{
		}

		public virtual void Save()
		{
		}

		public virtual void Load()
		{
		}

		public virtual void ClearSave()
		{
		}

		public virtual void ChangeCurrencyAmmount(int changeNumber, string currencyId = null)
		{
			
		}

		public virtual void OnSuccesfulPurchase(ShopItemData shopItem)
		{
			
		}

		public virtual void AddAchievements()
		{
		}
	}
}
