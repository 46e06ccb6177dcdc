/*
 * Daily reward popup built on the DailyTimer found among the time controller's timers. RewardLevel
 * 0 to 3 gives 100 to 400 coins, and level 4 gives a premium chest. Show resets a streak that has
 * gone stale and chooses between the claim button and a countdown. Take pays out once per showing
 * and resets the timer, and Update redraws the countdown every frame.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyReward : MonoBehaviour
{
	public GameObject PopupBody;

	public Image[] CoinsProgress;

	public GameObject[] CoinsProgressCheck;

	public Image ChestProgress;

	public Text CurrentReward;

	public Image RewardTitleImage;

	public GameObject CoinsRewardTitle;

	public Sprite ChestPrizeSprite;

	public GameObject ClaimButton;

	public Text TimerText;

	public Sprite[] CoinProgressSprites;

	public Sprite[] CoinProgressSpritesLock;

	public Sprite ChestRewardSprite;

	public Sprite ChestRewardSpriteLock;

	private StringBuilder stringBuilder;

	private DailyTimer dailyTimer;

	private int coinReward;

	/// <summary>
	/// 86400 seconds is one day.
	/// </summary>
	private readonly int SecondsInDay = 86400;

	/// <summary>
	/// Set after a claim so a repeated Take in the same showing does nothing; Show clears it when a
	/// claim is available.
	/// </summary>
	private bool done;

	public bool IsEnabled
	{
		get;
		private set;
	}

	public void Show()
	{
		if (dailyTimer == null)
		{
			List<TimerObject> timers = ServiceLocator.Instance.TimeController.GetTimers();
			// The timer is looked up once and cached; the cast requires a DailyTimer among the
			// timers.
			dailyTimer = (DailyTimer)timers.Find((TimerObject timer) => timer is DailyTimer);
		}
		// More than two days (172800 s) past the timer restarts the streak at level 0 in the
		// waiting state and saves it.
		if (dailyTimer.IsOutdated(SecondsInDay * 2))
		{
			double currentTime = ServiceLocator.Instance.TimeController.GetCurrentTime();
			dailyTimer.Initialize(currentTime, currentTime, 0);
			dailyTimer.Wait();
			ServiceLocator.Instance.Profile.SaveTimers();
		}
		if (dailyTimer.IsWaiting)
		{
			ClaimButton.SetActive(true);
			TimerText.gameObject.SetActive(false);
			done = false;
		}
		else
		{
			ClaimButton.SetActive(false);
			TimerText.gameObject.SetActive(true);
		}
		IsEnabled = true;
		PopupBody.transform.localScale = Vector3.zero;
		LeanTween.scale(PopupBody, Vector3.one, 0.5f).setEaseInOutQuad();
		Refresh();
		// Activation and the input blocker wait 0.1 s, after the scale has been set to zero and
		// the texts refreshed.
		LeanTween.delayedCall(0.1f, () =>
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().BlockGameobject.SetActive(true);
			base.gameObject.SetActive(true);
		});
	}

	private void Refresh()
	{
		for (int i = 0; i < CoinsProgress.Length; i++)
		{
			// Levels already passed show the unlocked sprite with a check. Example: at level 2,
			// slots 0 and 1 are checked, and slot 2 gets the unlocked sprite without a check as
			// today's reward.
			if (i < dailyTimer.RewardLevel)
			{
				CoinsProgress[i].sprite = CoinProgressSprites[i];
				CoinsProgressCheck[i].SetActive(true);
			}
			else
			{
				CoinsProgress[i].sprite = CoinProgressSpritesLock[i];
				CoinsProgressCheck[i].SetActive(false);
			}
		}
		if (dailyTimer.RewardLevel == 4)
		{
			ChestProgress.sprite = ChestRewardSprite;
		}
		else
		{
			ChestProgress.sprite = ChestRewardSpriteLock;
			// Indexes CoinsProgress by RewardLevel, so levels 0 to 3 need matching entries.
			CoinsProgress[dailyTimer.RewardLevel].sprite = CoinProgressSprites[dailyTimer.RewardLevel];
		}
		switch (dailyTimer.RewardLevel)
		{
		case 0:
			coinReward = 100;
			break;
		case 1:
			coinReward = 200;
			break;
		case 2:
			coinReward = 300;
			break;
		case 3:
			coinReward = 400;
			break;
		case 4:
			coinReward = 0;
			break;
		}
		// The chest day swaps the coins title for the chest sprite; coin days show the coins title.
		if (dailyTimer.RewardLevel == 4)
		{
			CoinsRewardTitle.SetActive(false);
			RewardTitleImage.sprite = ChestPrizeSprite;
			RewardTitleImage.transform.localScale = Vector3.one * 0.5f;
		}
		else
		{
			CoinsRewardTitle.SetActive(true);
			CurrentReward.text = coinReward.ToString();
		}
	}

	public void Take()
	{
		if (!done)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("streakCount", dailyTimer.RewardLevel);
			Amplitude.Instance.logEvent("Daily_Reward", dictionary);
			if (dailyTimer.RewardLevel < 4)
			{
				ServiceLocator.Instance.LocationLoader.GetLocationController().CreateCoinsReward(coinReward);
				// Coin days restart the wait for one more day.
				dailyTimer.ResetTimer(SecondsInDay);
				ServiceLocator.Instance.Profile.SaveTimers();
			}
			else
			{
				ServiceLocator.Instance.LocationLoader.GetLocationController().GivePremiumChest(0);
				double currentTime = ServiceLocator.Instance.TimeController.GetCurrentTime();
				// After the chest day the streak returns to level 0, with the timer ending one day
				// from now.
				dailyTimer.Initialize(currentTime, currentTime + SecondsInDay, 0);
				ServiceLocator.Instance.Profile.SaveProfile();
				ServiceLocator.Instance.Profile.SaveTimers();
			}
			done = true;
			Hide();
		}
	}

	public void Hide()
	{
		IsEnabled = false;
		ServiceLocator.Instance.LocationLoader.GetLocationController().BlockGameobject.SetActive(false);
		LeanTween.scale(PopupBody, Vector3.zero, 0.5f).setEaseInOutQuad().setOnComplete(() =>
		{
			base.gameObject.SetActive(false);
		});
	}

	private void Update()
	{
		TimerText.text = GetTimeLeft();
	}

	private string GetTimeLeft()
	{
		if (dailyTimer == null)
		{
			return string.Empty;
		}
		if (stringBuilder == null)
		{
			stringBuilder = new StringBuilder();
		}
		// Seconds left until TimeEnd, formatted as hh:mm:ss: 3725 seconds gives 01:02:05.
		int secondsLeft = (int)(dailyTimer.TimeEnd - ServiceLocator.Instance.TimeController.GetCurrentTime());
		stringBuilder.Clear();
		return stringBuilder.Append((secondsLeft / 60 / 60).ToString("00")).Append(":").Append((secondsLeft / 60 % 60).ToString("00"))
			.Append(":")
			.Append((secondsLeft % 60).ToString("00"))
			.ToString();
	}
}
