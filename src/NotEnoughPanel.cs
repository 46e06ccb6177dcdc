/*
 * Panel offering a rewarded video ad when the player lacks coins or fish; a completed ad closes it
 * and grants coins.
 */
using UnityEngine;
using Dordevel;

public class NotEnoughPanel : MonoBehaviour
{
	public LocalText PopupText;

	public void Show(bool coins, int amount)
	{
		base.gameObject.SetActive(true);
	}

	public void ShowAd()
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		DordevelLocator.getPlugin().ShowRewardedVideoAd(ResultCallback);
	}

	private void ResultCallback(bool result)
	{
		if (result)
		{
			base.gameObject.SetActive(false);
			// Random.Range with integer bounds excludes the upper bound, so the grant is 20 to 44
			// coins.
			ServiceLocator.Instance.Profile.AddMoney(Random.Range(20, 45));
		}
	}
}
