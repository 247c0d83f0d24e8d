using UnityEngine;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Contract for a platform banner client. No method returns or takes a view handle, so each
    /// client holds one banner, set up by CreateBannerView and released by DestroyBannerView.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Creates the banner view client.
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Ad position.</param>
        void CreateBannerView(string adUnitId, AdSize adSize,
                              AdPosition position);

        /// <summary>
        /// Loads the ad into the banner view.
        /// </summary>
        /// <param name="request">Ad request wrapper.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the ad on the device screen.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the ad from the device screen.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
