// Stand-in for the Google Mobile Ads plug-in's RewardBasedVideoAd: one shared rewarded video. It loads
// at once; shown, it plays nothing, raises its reward, then its close, and must be loaded again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		private static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();
		private bool _isLoaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		// Never raised: a load here does not fail.
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		private RewardBasedVideoAd() { }

		public static RewardBasedVideoAd Instance { get { return _instance; } }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			_isLoaded = true;
			Raise(OnAdLoaded, EventArgs.Empty);
		}

		public bool IsLoaded() { return _isLoaded; }

		public void Show()
		{
			if (!_isLoaded) return;
			_isLoaded = false;
			Debug.Log("[ads] rewarded video shown");
			Raise(OnAdRewarded, new Reward { Type = "reward", Amount = 1 });
			Raise(OnAdClosed, EventArgs.Empty);
		}

		// The video outlives scenes: a handler whose object was destroyed is not called.
		private void Raise<T>(EventHandler<T> handlers, T args)
		{
			if (handlers == null) return;
			foreach (EventHandler<T> handler in handlers.GetInvocationList())
			{
				UnityEngine.Object owner = handler.Target as UnityEngine.Object;
				if (!ReferenceEquals(owner, null) && !owner) continue;
				handler(this, args);
			}
		}
	}
}
