// Stand-in for the Google Mobile Ads plug-in's BannerView: hands each call to a banner client. The
// stand-in client loads at once and shows nothing.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private readonly IGoogleMobileAdsBannerClient _client;

		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			_client = new StandInBannerClient();
			_client.CreateBannerView(adUnitId, adSize, position);
		}

		public void LoadAd(AdRequest request)
		{
			_client.LoadAd(request);
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show() { _client.ShowBannerView(); }
		public void Destroy() { _client.DestroyBannerView(); }
	}
}
