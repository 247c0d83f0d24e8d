// Stand-in for the Google Mobile Ads plug-in's platform interstitial client: no ad network is reached,
// so an interstitial loads at once and shows nothing.
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	internal class StandInInterstitialClient : IGoogleMobileAdsInterstitialClient
	{
		private bool _isLoaded;

		public void CreateInterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			_isLoaded = true;
		}

		public bool IsLoaded() { return _isLoaded; }

		public void ShowInterstitial()
		{
			_isLoaded = false;
		}

		public void DestroyInterstitial()
		{
			_isLoaded = false;
		}
	}
}
