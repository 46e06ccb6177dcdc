/*
 * Premium chest offer: shows a chest's store price, name, coin and cat rewards and sprite, and
 * passes the purchase to the in-app screen. The index selects the entry in the store's price list
 * and in the sprite and text arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPremiumChest : MonoBehaviour
{
	public InappScreen InappScreen;

	public Image PopupBody;

	public Image ChestImage;

	public Text PriceText;

	public Text RewardCoinsText;

	public LocalText ChestNameText;

	public LocalText RewardCatsText;

	public Sprite[] ChestSprites;

	public string[] RussianChestStrings;

	public string[] EnglishChestStrings;

	private int index;

	private bool isShown;

	public void Show(int index)
	{
		// The isShown flag ignores repeated Show calls until Hide runs, so the first index stays.
		if (!isShown)
		{
			isShown = true;
			this.index = index;
			PriceText.text = Dordevel.Purchasing.Purchaser.Instance.GetPurchasesInfo()[index].PriceString;
			ChestNameText.TextEnglish = StaticValues.GetPremiumChestName(index, english: true);
			ChestNameText.TextRussian = StaticValues.GetPremiumChestName(index, english: false);
			RewardCoinsText.text = string.Format("+{0}", StaticValues.GetPremiumReward(index));
			RewardCatsText.TextEnglish = EnglishChestStrings[index];
			RewardCatsText.TextRussian = RussianChestStrings[index];
			ChestImage.sprite = ChestSprites[index];
			base.gameObject.SetActive(true);
			PopupBody.transform.localScale = Constants.VectorZero;
			LeanTween.scale(PopupBody.gameObject, Constants.VectorOne, 0.8f).setEaseInOutCubic();
		}
	}

	public void Hide()
	{
		if (isShown)
		{
			isShown = false;
			LeanTween.scale(PopupBody.gameObject, Constants.VectorZero, 0.2f).setEaseInOutCubic().setOnComplete(() =>
			{
				base.gameObject.SetActive(false);
			});
			// The click plays only when the popup was open.
			ServiceLocator.Instance.MusicController.PlayClick();
		}
	}

	public void Buy()
	{
		Hide();
		// Deactivates at once instead of waiting for the 0.2 s shrink, then buys the product at
		// the same index: 0 to 2 map to the three chest products.
		base.gameObject.SetActive(false);
		InappScreen.BuyInApp(index);
	}
}
