/*
 * Lets the player raise a chest's rarity (0 to 2) by paying coins, then start searching with it.
 * The current rarity is kept under "Last Chest Level", so it carries over between openings until
 * TakeChest resets it to 0. Show and UpgradeChest both fill the reward ranges and next-chest price
 * from StaticValues. They grey out the upgrade button through UIGSMaterial when the next price is
 * more than the player's money. Up to tutorial step 2, the reward and upgrade UI is left
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupChooseChest : MonoBehaviour
{
	public Image ChestImage;

	public Text NextChestPrice;

	public GameObject NextChestButton;

	public UIImageAnimator Explosion;

	public LocalText ChestName;

	public Text ChestCatReward;

	public Text ChestMoneyReward;

	public Text ChestProbabilityReward;

	public Material UIGSMaterial;

	private int _currentRarity;

	private Sprite[] _chestImages;

	private Color _whiteGS = Color.white;

	/// <summary>
	/// Tint applied to the grayscale material when the next upgrade is unaffordable; white is used
	/// otherwise.
	/// </summary>
	private Color _tintGS = new Color32(221, 192, 169, 119);

	public void Show()
	{
		_currentRarity = PlayerPrefs.GetInt("Last Chest Level", 0);
		int locationId = ServiceLocator.Instance.LocationLoader.GetLocationId();
		// Chest sprites come from variant 0 of the current location and are indexed by rarity.
		_chestImages = ServiceLocator.Instance.ResourceLoader.GetLocation(locationId, 0).ChestImages;
		ChestImage.sprite = _chestImages[_currentRarity];
		ChestName.TextEnglish = Chest.NamesEn[_currentRarity];
		ChestName.TextRussian = Chest.NamesRu[_currentRarity];
		Explosion.gameObject.SetActive(false);
		// The explosion effect is reset and hidden so it plays only after an upgrade.
		Explosion.ResetAnimation();
		Explosion.StopAnimation();
		base.gameObject.SetActive(true);
		base.transform.localScale = Constants.VectorZero;
		LeanTween.cancel(base.gameObject);
		LeanTween.scale(base.gameObject, Constants.VectorOne, 0.8f).setEaseInOutExpo();
		if (ServiceLocator.Instance.TutorialController.CurrentStep() <= 2)
		{
			return;
		}
		// At rarity 2 there is no next chest, so the price and upgrade button are hidden.
		if (_currentRarity < 2)
		{
			StaticValues.ChestInfo chestInfo = StaticValues.GetChestInfo(_currentRarity + 1);
			// Example: at rarity 0 the price of rarity 1 is compared with current money; if the
			// price is higher, the button is shown greyed.
			if (chestInfo.Price > ServiceLocator.Instance.Profile.CurrentMoney())
			{
				UIGSMaterial.SetFloat("_EffectAmount", 1f);
				UIGSMaterial.SetColor("_Color", _tintGS);
			}
			else
			{
				UIGSMaterial.SetFloat("_EffectAmount", 0f);
				UIGSMaterial.SetColor("_Color", _whiteGS);
			}
			NextChestPrice.text = chestInfo.Price.ToString();
			NextChestPrice.gameObject.SetActive(true);
			NextChestButton.gameObject.SetActive(true);
		}
		else
		{
			NextChestPrice.gameObject.SetActive(false);
			NextChestButton.gameObject.SetActive(false);
		}
		StaticValues.ChestInfo currentChestInfo = StaticValues.GetChestInfo(_currentRarity);
		ChestCatReward.text = $"{currentChestInfo.MinOldCats}-{currentChestInfo.MaxOldCats}";
		ChestMoneyReward.text = $"{currentChestInfo.MinMoney}-{currentChestInfo.MaxMoney}";
		ChestProbabilityReward.text = $"{currentChestInfo.NewCatProbability}%";
	}

	public void UpgradeChest()
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		if (_currentRarity == 2)
		{
			return;
		}
		int price = StaticValues.GetChestInfo(_currentRarity + 1).Price;
		// During the first tutorial steps the upgrade costs nothing.
		if (ServiceLocator.Instance.TutorialController.CurrentStep() < 3)
		{
			price = 0;
		}
		if (ServiceLocator.Instance.Profile.CurrentMoney() < price)
		{
			return;
		}
		ServiceLocator.Instance.Profile.Spend(price);
		Explosion.gameObject.SetActive(true);
		Explosion.ResetAnimation();
		Explosion.StartAnimation();
		_currentRarity++;
		PlayerPrefs.SetInt("Last Chest Level", _currentRarity);
		ChestImage.sprite = _chestImages[_currentRarity];
		ChestName.TextEnglish = Chest.NamesEn[_currentRarity];
		ChestName.TextRussian = Chest.NamesRu[_currentRarity];
		// Up to tutorial step 2, only the sprite and name change; reward texts and the next price
		// are not refreshed.
		if (ServiceLocator.Instance.TutorialController.CurrentStep() <= 2)
		{
			return;
		}
		StaticValues.ChestInfo chestInfo = StaticValues.GetChestInfo(_currentRarity);
		ChestCatReward.text = $"{chestInfo.MinOldCats}-{chestInfo.MaxOldCats}";
		ChestMoneyReward.text = $"{chestInfo.MinMoney}-{chestInfo.MaxMoney}";
		ChestProbabilityReward.text = $"{chestInfo.NewCatProbability}%";
		if (_currentRarity == 2)
		{
			NextChestPrice.gameObject.SetActive(false);
			NextChestButton.gameObject.SetActive(false);
			return;
		}
		StaticValues.ChestInfo nextChestInfo = StaticValues.GetChestInfo(_currentRarity + 1);
		if (nextChestInfo.Price > ServiceLocator.Instance.Profile.CurrentMoney())
		{
			UIGSMaterial.SetFloat("_EffectAmount", 1f);
			UIGSMaterial.SetColor("_Color", _tintGS);
		}
		else
		{
			UIGSMaterial.SetFloat("_EffectAmount", 0f);
			UIGSMaterial.SetColor("_Color", _whiteGS);
		}
		NextChestPrice.text = nextChestInfo.Price.ToString();
	}

	public void TakeChest()
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		// The stored rarity is reset, so the next opening starts from the base chest.
		PlayerPrefs.SetInt("Last Chest Level", 0);
		ServiceLocator.Instance.LocationLoader.GetLocationController().StartSearching(_currentRarity);
		base.gameObject.SetActive(false);
	}

	public void Hide()
	{
		// Chairs are freed only when the popup was actually open, so a repeat Hide does nothing.
		if (base.gameObject.activeSelf)
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().FreeChairs();
			ServiceLocator.Instance.MusicController.PlayClick();
			base.gameObject.SetActive(false);
		}
	}
}
