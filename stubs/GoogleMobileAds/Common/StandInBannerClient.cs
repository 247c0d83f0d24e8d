// Stand-in for the Google Mobile Ads plug-in's platform banner client: no ad network is reached, so a
// banner loads at once and shows nothing.
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal class StandInBannerClient : IGoogleMobileAdsBannerClient
	{
		private string _adUnitId;
		private bool _isLoaded;

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			_isLoaded = true;
			Debug.Log("[ads] banner loaded " + _adUnitId);
		}

		public void ShowBannerView() { }
		public void HideBannerView() { }

		public void DestroyBannerView()
		{
			_isLoaded = false;
		}
	}
}
