/*
 * Runs the in-app shop screen: Show checks the store's price data, records the visit, tints the
 * screen for the current location and starts the entry animations, and BuyInApp turns a button
 * index into a store purchase. AnimateShow launches two coroutines, AnimateChests and AnimateFX.
 * Each is guarded by its own running flag so a second Show cannot start it twice. Hide deactivates
 * the screen and then calls CancelAnimations, which stops the looping effects and puts sparks and
 * lights back where they started. GivePremiumChest picks a location to deliver a bought chest to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.Purchasing;

public class InappScreen : MonoBehaviour
{
	public Text[] PriceText;

	public PopupBuyPremium PopupWarning;

	public RectTransform[] Chests;

	public Image[] BaseImages;

	public RectTransform ImageTitle;

	public Material BlurMaterial;

	public StaticBlur BlurEffect;

	public Sprite[] BaseSprites;

	public Color[] TintColors;

	public Transform[] StarSparks;

	public Transform[] PointSparks;

	public Transform[] LightEffects;

	public int YOffset = 500;

	public int YChestOffset = 50;

	private bool initialized;

	private Vector2 chestPosition;

	private Vector2 titleImagePosition;

	private Vector2 titlePosition;

	private Vector2 subtitlePosition;

	private bool jumpAnimationRunning;

	private Vector3[] pointsPositions;

	private bool fxAnimationRunning;

	public void Show()
	{
		PurchaseInfo[] purchasesInfo = Purchaser.Instance.GetPurchasesInfo();
		// The screen opens only when the store returns at least one price entry per price label;
		// otherwise nothing happens and the visit counter is not incremented.
		if (purchasesInfo == null || purchasesInfo.Length < PriceText.Length)
		{
			return;
		}
		// The count is logged before it is incremented, so the first visit is sent as num 0.
		int showCount = PlayerPrefs.GetInt("Shop_Show", 0);
		PlayerPrefs.SetInt("Shop_Show", showCount + 1);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("num", showCount);
		Amplitude.Instance.logEvent("Shop", dictionary);
		base.gameObject.SetActive(true);
		BlurEffect.Blur();
		AnimateShow();
		// The location id indexes both TintColors and BaseSprites, so each array needs an entry
		// for every location.
		int locationId = ServiceLocator.Instance.LocationLoader.GetLocationId();
		BlurMaterial.SetColor("_Color", TintColors[locationId]);
		for (int i = 0; i < BaseImages.Length; i++)
		{
			BaseImages[i].sprite = BaseSprites[locationId];
		}
		for (int j = 0; j < PriceText.Length; j++)
		{
			PriceText[j].text = purchasesInfo[j].PriceString;
		}
	}

	private void AnimateShow()
	{
		// The resting positions are captured only on the first show, so later shows animate back
		// to the same spots.
		if (!initialized)
		{
			chestPosition = Chests[0].anchoredPosition;
			titleImagePosition = ImageTitle.anchoredPosition;
			initialized = true;
		}
		Vector2 titleOffset = new Vector2(0f, YOffset);
		ImageTitle.anchoredPosition += titleOffset;
		LeanTween.value(ImageTitle.gameObject, delegate(Vector2 v)
		{
			ImageTitle.anchoredPosition = v;
		}, ImageTitle.anchoredPosition + titleOffset, titleImagePosition, 0.5f).setDelay(0.1f).setEaseOutExpo();
		for (int i = 0; i < BaseImages.Length; i++)
		{
			BaseImages[i].transform.localScale = Vector3.zero;
			// Scale-ins are staggered by 0.2 s after a 0.5 s delay: the third image starts at 0.9
			// s.
			LeanTween.scale(BaseImages[i].gameObject, Vector3.one, 0.8f).setDelay(0.5f + 0.2f * (float)i).setEaseInOutExpo();
		}
		LeanTween.value(base.gameObject, delegate(float v)
		{
			// Alpha rises as the cube of the tween value while the tint rises linearly, so halfway
			// through the tint is 0.5 and the alpha only 0.125.
			BlurMaterial.SetFloat("_Alpha", v * v * v);
			BlurMaterial.SetFloat("_Tint", v);
		}, 0f, 1f, 0.5f);
		StartCoroutine(AnimateChests());
		StartCoroutine(AnimateFX());
	}

	private IEnumerator AnimateChests()
	{
		if (jumpAnimationRunning)
		{
			yield break;
		}
		jumpAnimationRunning = true;
		for (int i = 0; i < Chests.Length; i++)
		{
			// The loop index is copied because the callback runs later and must keep this chest's
			// index.
			int chestIndex = i;
			// One tween runs from 0 to 2 over 1 s. Up to 1 it lifts the chest by YChestOffset;
			// after that it bounces back down using v minus 1. X is set to 0. Chest i starts after
			// 1 + 0.2·i s, so chest 2 starts at 1.4 s.
			LeanTween.value(Chests[i].gameObject, delegate(float v)
			{
				Vector2 anchoredPosition = Vector2.zero;
				if (v < 1f)
				{
					anchoredPosition.y = LeanTween.easeInOutExpo(chestPosition.y, chestPosition.y + (float)YChestOffset, v);
				}
				else
				{
					anchoredPosition.y = LeanTween.easeOutBounce(chestPosition.y + (float)YChestOffset, chestPosition.y, v - 1f);
				}
				Chests[chestIndex].anchoredPosition = anchoredPosition;
			}, 0f, 2f, 1f).setDelay(1f + (float)i * 0.2f);
		}
		// The running flag clears after 1 s, although the staggered tweens may still be playing.
		yield return new WaitForSeconds(1f);
		jumpAnimationRunning = false;
	}

	private IEnumerator AnimateFX()
	{
		if (fxAnimationRunning)
		{
			yield break;
		}
		fxAnimationRunning = true;
		if (pointsPositions == null)
		{
			pointsPositions = new Vector3[PointSparks.Length];
		}
		for (int i = 0; i < PointSparks.Length; i++)
		{
			// A slot's start position is recorded once, when it is still zero, so a restart floats
			// from the original spot rather than a mid-tween one.
			if (pointsPositions[i] == Vector3.zero)
			{
				pointsPositions[i] = PointSparks[i].localPosition;
			}
			// Each point floats 15 units up and down forever, with a 0.2 s stagger per point.
			LeanTween.moveLocalY(PointSparks[i].gameObject, pointsPositions[i].y + 15f, 1f).setDelay((float)i * 0.2f).setLoopPingPong(-1)
				.setEaseInOutSine();
		}
		while (base.gameObject.activeSelf)
		{
			for (int j = 0; j < StarSparks.Length; j++)
			{
				int sparkIndex = j;
				// The value runs from -1 to 1 and the scale is 1 - val², so each star grows from 0
				// to full size at val 0 and shrinks back to 0.
				LeanTween.value(StarSparks[j].gameObject, delegate(float val)
				{
					float scale = 1f - val * val;
					StarSparks[sparkIndex].transform.localScale = new Vector3(scale, scale, scale);
				}, -1f, 1f, 1.8f).setDelay((float)j * 0.2f).setEaseInOutQuart();
			}
			for (int k = 0; k < LightEffects.Length; k++)
			{
				LeanTween.scale(LightEffects[k].gameObject, Vector3.one * 1.2f, 2.5f).setLoopPingPong(1).setEaseInOutSine();
			}
			// The star and light pulses are restarted every 5 s while the screen stays active.
			yield return new WaitForSeconds(5f);
		}
		fxAnimationRunning = false;
	}

	private void CancelAnimations()
	{
		if (fxAnimationRunning)
		{
			jumpAnimationRunning = false;
			fxAnimationRunning = false;
			for (int i = 0; i < StarSparks.Length; i++)
			{
				LeanTween.cancel(StarSparks[i].gameObject);
			}
			for (int j = 0; j < PointSparks.Length; j++)
			{
				LeanTween.cancel(PointSparks[j].gameObject);
				PointSparks[j].localPosition = pointsPositions[j];
			}
			for (int k = 0; k < LightEffects.Length; k++)
			{
				LeanTween.cancel(LightEffects[k].gameObject);
				LightEffects[k].localScale = Constants.VectorOne;
			}
		}
	}

	public void GivePremiumChest(int rarity)
	{
		IProfile profile = ServiceLocator.Instance.Profile;
		int locationIndex = 0;
		// Looks for the first opened location whose cat at index 8 is still locked. If every
		// location fails the test, the index ends at NumberOfLocations and falls back to 0.
		for (locationIndex = 0; locationIndex < profile.NumberOfLocations(); locationIndex++)
		{
			if (profile.IsLocationOpened(locationIndex) && !profile.IsCatUnlocked(locationIndex, 8))
			{
				break;
			}
		}
		// The rarity is saved before any location switch happens.
		SPlayerPrefs.SetInt("premiumChest", rarity);
		if (locationIndex == profile.NumberOfLocations())
		{
			locationIndex = 0;
		}
		// Rarity 3 is always given in the current location. Other rarities load the chosen
		// location when it differs from the current one.
		if (locationIndex != ServiceLocator.Instance.LocationLoader.GetLocationId() && rarity != 3)
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().BackToMap();
			ServiceLocator.Instance.LocationLoader.GetMapController().Hide();
			ServiceLocator.Instance.LocationLoader.LoadLocation(locationIndex);
		}
		else
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().GivePremiumChest(rarity);
			Hide();
		}
	}

	public void Hide()
	{
		ServiceLocator.Instance.LocationLoader.GetLocationController().Screens.HideShop();
		base.gameObject.SetActive(false);
		CancelAnimations();
	}

	public void BuyInApp(int i)
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		// On a rooted device the click still plays but no purchase starts.
		if (RootChecker.IsRootedDevice())
		{
			return;
		}
		// Indexes 0, 1 and 2 map to the three chest products; any other index does nothing.
		if (i == 0)
		{
			Purchaser.Instance.BuyProductWithId("chest1");
		}
		else if (i == 1)
		{
			Purchaser.Instance.BuyProductWithId("chest2");
		}
		else if (i == 2)
		{
			Purchaser.Instance.BuyProductWithId("chest3");
		}
	}
}
