// Stand-in for the Google Mobile Ads plug-in's InterstitialAd: hands each call to an interstitial
// client. The stand-in client loads at once and shows nothing, so a shown ad closes at once.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private readonly IGoogleMobileAdsInterstitialClient _client;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			_client = new StandInInterstitialClient();
			_client.CreateInterstitialAd(adUnitId);
		}

		public void LoadAd(AdRequest request)
		{
			_client.LoadAd(request);
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return _client.IsLoaded(); }

		public void Show()
		{
			if (!_client.IsLoaded()) return;
			_client.ShowInterstitial();
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { _client.DestroyInterstitial(); }
	}
}
