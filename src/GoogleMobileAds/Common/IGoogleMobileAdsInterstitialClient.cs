using UnityEngine;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Contract for a platform interstitial client, holding one ad with no handle. LoadAd returns
    /// nothing, so callers check IsLoaded before ShowInterstitial.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        /// Creates the interstitial client.
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads the ad into the interstitial client.
        /// </summary>
        /// <param name="request">Ad request wrapper.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Determines whether the interstitial has loaded.
        /// </summary>
        /// <returns><c>true</c> if loaded; otherwise <c>false</c>.</returns>
        bool IsLoaded();

        /// <summary>
        /// Shows the ad on the device screen.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroys the interstitial client.
        /// </summary>
        void DestroyInterstitial();
    }
}
