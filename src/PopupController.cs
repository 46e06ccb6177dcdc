/*
 * Global access point for the not-enough-coins and not-enough-fish panels.
 */
using System;
using UnityEngine;

public class PopupController : MonoBehaviour
{
	private static PopupController _instance;

	public NotEnoughPanel NotEnoughMoneyPanel;

	public NotEnoughPanel NotEnoughFishPanel;

	public static PopupController Instance
	{
		get
		{
			// The scene lookup happens only while no instance is cached; the result is reused
			// after that.
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<PopupController>();
			}
			return _instance;
		}
	}

	public void ShowNotEnoughCoins(int amount)
	{
		NotEnoughMoneyPanel.Show(coins: true, amount);
	}

	public void ShowNotEnoughFish()
	{
		// The fish panel is always shown with coins false and amount 1.
		NotEnoughFishPanel.Show(coins: false, 1);
	}
}
