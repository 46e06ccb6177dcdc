// Stand-in for the Dordevel ad plugin (not available here): a rewarded video is always loaded and
// ShowRewardedVideoAd answers its callback at once as watched, unless a test sets
// RewardedVideoFails; interstitials, the publisher's own ad (ShowWA) and the banner only print
// what they would show ("[Ads] ...").
using System;
using UnityEngine;

namespace Dordevel
{
	public class DordevelPlugin
	{
		internal static readonly DordevelPlugin Instance = new DordevelPlugin();

		// For tests: when true, a rewarded video answers its callback as not watched (false).
		public static bool RewardedVideoFails;

		public bool IsRewardedVideoLoaded
		{
			get { return true; }
		}

		public void ShowRewardedVideoAd(Action<bool> callback)
		{
			bool watched = !RewardedVideoFails;
			Debug.Log(watched ? "[Ads] rewarded video: watched" : "[Ads] rewarded video: failed");
			if (callback != null)
			{
				callback(watched);
			}
		}

		public void ShowInterstitial()
		{
			Debug.Log("[Ads] interstitial");
		}

		public void ShowWA()
		{
			Debug.Log("[Ads] WA (the publisher's own ad)");
		}

		public void HideBanner()
		{
			Debug.Log("[Ads] banner hidden");
		}
	}
}
