/*
 * Wraps Google Mobile Ads banner, interstitial and rewarded video ads behind one component that
 * GetSharedInstance creates on first use and keeps across scene loads. On startup it fetches an
 * ads configuration over HTTP and logs two of its fields, then preloads an interstitial and a
 * rewarded video. Interstitials are reloaded after every close, and when a show request finds none
 * loaded. A rewarded show request made before a video is ready is remembered in
 * _isShowRewardBasedVideo and served when the load event fires. The caller then learns through
 * _boolCallback whether the reward event fired before the close.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using SimpleJSON;

public class AdManager : MonoBehaviour
{
    public delegate void VoidCallback();
    public delegate void BoolCallback(bool isBool);
    public string AD_TYPE_URL = "https://ads-config.example/ads.txt";
    /// <summary>
    /// Created by GetSharedInstance; stays null until its first call.
    /// </summary>
    static AdManager sharedInstance = null;
    private BannerView _bannerView;
    private InterstitialAd _interstitial;

    //for reward based video
    private bool _isShowRewardBasedVideo = false;
    /// <summary>
    /// Guards the rewarded video event subscriptions, because LoadRewardBasedVideo runs again after
    /// every close and subscribing each time would call every handler several times per event.
    /// </summary>
    private bool _isRewardBasedEventHandlersSet = false;
    private RewardBasedVideoAd _rewardBasedVideo;
    /// <summary>
    /// Set by the reward event and read on close; cleared at the start of each show request so a
    /// reward from an earlier viewing does not count.
    /// </summary>
    private bool _isRewardBasedVideoWatchingComplete = false;

    public event VoidCallback _callback;
    /// <summary>
    /// Holds the callback from the latest ShowRewardBasedVideo call; a new request replaces the
    /// previous one.
    /// </summary>
    public event BoolCallback _boolCallback;

    /// <summary>
    /// Adding the component to an active object runs its Awake at once, so the config download
    /// starts during this first call; later calls return the same instance.
    /// </summary>
    public static AdManager GetSharedInstance()
    {
        if (sharedInstance == null)
        {
            GameObject _object = new GameObject();
            _object.name = "AdManager";
            _object.AddComponent<AdManager>();
            sharedInstance = _object.GetComponent<AdManager>();

            DontDestroyOnLoad(_object);

        }

        return sharedInstance;
    }

    // Use this for initialization
    void Awake()
    {
        NL.Log("AdManager Awake");

        // Runs as a coroutine so the HTTP request does not block the frame.
        StartCoroutine (GetAdType());
    }

    // Use this for initialization
    void Start()
    {
        NL.Log("Admanager Start");

        // Preloads both full-screen ad types so the first show calls can usually display at once.
        LoadInterstitialAd();
        LoadRewardBasedVideo();
    }

    IEnumerator GetAdType()
    {
        NL.Log ("AdManager GetAdType");

        string url =  AD_TYPE_URL;
        // Yielding the WWW object suspends the coroutine until the download has finished.
        WWW www = new WWW(url);

        // Wait for download to complete
        yield return www;
        // Show results as text
        string responseData = www.text;
        NL.Log("responseData : " + responseData);

        JSONNode jsonData = JSON.Parse(responseData);
        NL.Log ("ads_frequency_type : " + (string)jsonData ["ads_frequency_type"]);
        NL.Log ("ads_frequency : " + (string)jsonData ["ads_frequency"]);
    }

    //For banner ad
    public void LoadBannerAd()
    {
        NL.Log("Admanager LoadBannerAd");

        string adBannerUnitId = "YOUR_BANNER_AD_UNIT_ID";

        // 300 by 250 is the standard medium rectangle size, anchored at the top of the screen.
        AdSize adSize = new AdSize(300, 250);
        AdRequest request = new AdRequest.Builder().Build();

        _bannerView = new BannerView(adBannerUnitId, adSize, AdPosition.Top);
        _bannerView.LoadAd(request);
    }

    public void DestroyBannerAd()
    {
        NL.Log("Admanager DestroyBannerAd");

        _bannerView.Destroy();
    }

    //For inerstitial ad
    public void LoadInterstitialAd()
    {
        NL.Log("Admanager LoadInterstitialAd");

        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        _interstitial = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);

        // Subscribed on each newly created InterstitialAd, so each object gets exactly one close
        // handler.
        _interstitial.OnAdClosed += HandleOnAdClosed;
    }

    public void ShowInterstitialAd()
    {
        NL.Log("Admanager ShowInterstitialAd");
        if (_interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
        else
        {
            // A load that failed is made again, so a later show has an ad.
            LoadInterstitialAd();
        }
    }

    void HandleOnAdClosed(object sender, System.EventArgs e)
    {
        NL.Log("Admanager HandleOnAdClosed");

        // The closed ad is released before its replacement is requested, leaving one live
        // interstitial at a time.
        _interstitial.Destroy();
        LoadInterstitialAd();
    }

    //For reward based video ad
    public void LoadRewardBasedVideo()
    {
        NL.Log("Admanager LoadRewardBasedVideo");

        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        // RewardBasedVideoAd.Instance is a single shared object, so each load reuses it and only
        // the flag below decides whether events get wired.
        _rewardBasedVideo = RewardBasedVideoAd.Instance;
        _rewardBasedVideo.LoadAd(request, adUnitId);

        if (!_isRewardBasedEventHandlersSet)
        {
            _rewardBasedVideo.OnAdLoaded += HandleOnAdLoaded;
            _rewardBasedVideo.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            _isRewardBasedEventHandlersSet = true;    
        }

    }

    void HandleOnAdLoaded(object sender, System.EventArgs e)
    {
        NL.Log("Admanager HandleOnAdLoaded");
        // Only a pending show request plays the video on load; ordinary preloads leave it ready.
        // Clearing the flag stops a later load from showing again.
        if (_isShowRewardBasedVideo)
        {
            _rewardBasedVideo.Show();
            _isShowRewardBasedVideo = false;
        }
                
    }

    void HandleOnAdFailedToLoad(object sender, System.EventArgs e)
    {
        // A show request waiting for this load ends unwatched, and the next request loads again.
        if (_isShowRewardBasedVideo)
        {
            _isShowRewardBasedVideo = false;
            if (_boolCallback != null)
            {
                _boolCallback(false);
            }
        }
    }

    void HandleRewardBasedVideoRewarded(object sender, System.EventArgs e)
    {
        NL.Log("Admanager HandleRewardBasedVideoRewarded");
        _isRewardBasedVideoWatchingComplete = true;
    }

    /// <summary>
    /// A ready video shows at once; otherwise the request is marked pending and a load starts,
    /// unless one is already pending, so repeated taps start only one load. The caller's callback
    /// is then called from the close handler with the reward flag, or with false if the pending
    /// load fails.
    /// </summary>
    public void ShowRewardBasedVideo(BoolCallback boolCallback)
    {
        NL.Log("Admanager ShowRewardBasedVideo");
        _isRewardBasedVideoWatchingComplete = false;

        _boolCallback = boolCallback;

        if (!_rewardBasedVideo.IsLoaded())
        {
            if (!_isShowRewardBasedVideo)
            {
                _isShowRewardBasedVideo = true;
                LoadRewardBasedVideo();
            }
        }
        else
        {
            _rewardBasedVideo.Show();
        }


    }

    //for reward based video ad
    void HandleRewardBasedVideoClosed(object sender, System.EventArgs e)
    {
        NL.Log("AdManager HandleRewardBasedVideoClosed");

        // Clears any pending request, reports the outcome, then preloads the next video so a later
        // show can play at once.
        _isShowRewardBasedVideo = false;
        if (_boolCallback != null)
        {
            _boolCallback(_isRewardBasedVideoWatchingComplete);
        }

        LoadRewardBasedVideo();

    }
}
