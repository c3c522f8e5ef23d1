/*
 * Ad backend whose Initialize does nothing; every other call uses AdsManager's defaults.
 */
using UnityEngine;

namespace RentaTro.Ads
{
	public class BlankAdsManager : AdsManager {

		public override void Initialize()
		{
		}
	}
}
