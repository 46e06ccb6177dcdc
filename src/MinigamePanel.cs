/*
 * Shows a finished minigame's reward and icon; closing the panel is what hands the stored reward
 * to the location controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigamePanel : MonoBehaviour
{
	public Image MinigameIcon;

	public Text RewardAmount;

	private int _reward;

	public void Show(int amount, MinigameInfo info)
	{
		base.gameObject.SetActive(true);
		RewardAmount.text = $"{amount}";
		// The amount is kept so that Hide can pass it to FinishMinigame.
		_reward = amount;
		MinigameIcon.sprite = info.MinigameBigImage;
	}

	public void Hide()
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		ServiceLocator.Instance.LocationLoader.GetLocationController().FinishMinigame(_reward);
		base.gameObject.SetActive(false);
	}
}
