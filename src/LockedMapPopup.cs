/*
 * Shows a locked location's name and how many of its nine cats are unlocked, counting in order
 * from the first cat, with a scale-in animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedMapPopup : MonoBehaviour
{
	public LocalText NameText;

	public Image ProgressBar;

	public Text ProgressText;

	public void Show(string locationNameEn, string locationNameRu, int currentLocation)
	{
		base.gameObject.SetActive(true);
		NameText.TextEnglish = locationNameEn;
		NameText.TextRussian = locationNameRu;
		int unlockedCats = 0;
		// Counting stops at the first locked cat. If cats 0 and 1 are unlocked, cat 2 is locked
		// and cat 3 is unlocked, the popup shows 2/9 and the bar fills to about 0.22.
		for (int i = 0; i < 9; i++)
		{
			if (ServiceLocator.Instance.Profile.IsCatUnlocked(currentLocation, i))
			{
				unlockedCats++;
			}
			else
			{
				break;
			}
		}
		ProgressText.text = $"{unlockedCats}/9";
		ProgressBar.fillAmount = (float)unlockedCats / 9f;
		base.transform.localScale = Constants.VectorZero;
		LeanTween.scale(base.gameObject, Constants.VectorOne, 0.8f).setEaseInOutExpo();
	}

	public void Hide()
	{
		ServiceLocator.Instance.MusicController.PlayClick();
		base.gameObject.SetActive(false);
	}
}
