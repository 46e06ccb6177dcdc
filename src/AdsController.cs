/*
 * Gates interstitial ads behind a two-minute cooldown and a disable flag, and shows rewarded
 * videos through the plugin. Both paths stamp _lastAdsTime, so a watched rewarded video also
 * postpones the next interstitial.
 */
using System;
using Minigame;
using UnityEngine;
using Dordevel;

public class AdsController : MonoBehaviour
{
	private DateTime _lastAdsTime;

	private bool _disabled;

	/// <summary>
	/// Day of year of the last successful rewarded video, kept in PlayerPrefs so it survives
	/// restarts.
	/// </summary>
	private int _lastVADay
	{
		get
		{
			return PlayerPrefs.GetInt("_lastVADay", 0);
		}
		set
		{
			PlayerPrefs.SetInt("_lastVADay", value);
		}
	}

	public void ShowVA(Action<bool> callback)
	{
		DordevelLocator.getPlugin().ShowRewardedVideoAd(delegate(bool result)
		{
			if (result)
			{
				callback(result);
				_lastAdsTime = DateTime.Now;
				Debug.Log($"Day: {DateTime.Now.DayOfYear}");
				if (_lastVADay != DateTime.Now.DayOfYear)
				{
					_lastVADay = DateTime.Now.DayOfYear;
				}
			}
		});
	}

	public void DisableAds()
	{
		_disabled = true;
	}

	public void ReenableAds()
	{
		if (_disabled)
		{
			_disabled = false;
			// Restarting the cooldown here keeps an ad from showing right after ads come back.
			_lastAdsTime = DateTime.Now;
		}
	}

	public void ShowAd()
	{
		if (!_disabled && (DateTime.Now - _lastAdsTime).TotalMinutes >= 2)
		{
			PlayerType playerType = ServiceLocator.Instance.Profile.IsPlayerPaying();
			if (playerType == PlayerType.Unknown)
			{
				DordevelLocator.getPlugin().ShowWA();
			}
			else if (playerType == PlayerType.Free)
			{
				DordevelLocator.getPlugin().ShowInterstitial();
			}
			_lastAdsTime = DateTime.Now;
		}
	}
}
