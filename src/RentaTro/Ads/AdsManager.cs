/*
 * Base ad backend: rewarded ads are never ready and spawning them does nothing, while
 * SpawnInterstitialAd only logs an interstitial_ad_shown analytics event.
 */
using System;
using UnityEngine;

namespace RentaTro.Ads
{
	public class AdsManager : ExtensionManager {
		public enum ShowResult
		{
			Failed,
			Skipped,
			Finished
		}

		public delegate void ShowResultCallback(ShowResult result);
		public int howManyGamesPlayedBeforeNextRewardedAd;
		public int rewardedAdPremiumCurrencyReward;

		public override void Initialize()
		{
		}

		public virtual void SpawnRewardedAd(Action onRewardGranted, Action onRewardDeclined, Action onRewardUnavailable)
		{
		}

		public virtual void SpawnInterstitialAd() {
			RentaTroManager.instance.analyticsManager.DoLog("Ad", "interstitial_ad_shown", 1);
		}

		public virtual bool IsRewardedAdReady()
		{
			return false;
		}
	}
}
