// Stand-in for the Google Mobile Ads plug-in's Reward: the event args of a rewarded video's reward.
using System;

namespace GoogleMobileAds.Api
{
	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}
}
