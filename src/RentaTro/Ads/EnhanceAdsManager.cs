/*
 * Ad backend that adds one public method with an empty body and otherwise uses AdsManager's
 * defaults.
 */
using UnityEngine;

namespace RentaTro.Ads
{
	public class EnhanceAdsManager : AdsManager {
		public void AcceptTermsAndPrivacyJALNEMEX()
		{
		}
	}
}
