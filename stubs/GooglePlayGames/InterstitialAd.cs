// Stand-in for the Google Mobile Ads plug-in: an interstitial that loads at once and, when shown,
// only logs that it was shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { loaded = true; }

		public bool IsLoaded() { return loaded; }

		public void Show() { Debug.Log("Interstitial ad " + adUnitId + " shown."); }
	}
}
