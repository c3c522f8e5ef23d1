/*
 * Ad backend whose Initialize and SpawnInterstitialAd are empty, so interstitial calls skip even
 * the base analytics log.
 */
using UnityEngine;

namespace RentaTro.Ads
{
	public class UnityAdsManager : AdsManager {
		public string adsAccountId;
		public bool stopLoading;

		public override void Initialize()
		{
		}
		
		public override void SpawnInterstitialAd()
		{
		}
	}
}
