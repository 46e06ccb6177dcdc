/*
 * One-time comic page: the first Show records the "Map Comic Shown" key and scrolls the page. The
 * continue button fades in only when the scroll ends, and Hide is ignored until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupComicPage : MonoBehaviour
{
	public RectTransform Page;

	public Image ContinueButton;

	public Text ButtonText;

	private RectTransform _rectTransform;

	private bool _ready;

	public void Show()
	{
		if (!PlayerPrefs.HasKey("Map Comic Shown"))
		{
			PlayerPrefs.SetInt("Map Comic Shown", 1);
			_rectTransform = GetComponent<RectTransform>();
			base.gameObject.SetActive(true);
			// Both fades run over 0.1 s, from fully visible to invisible, so the button starts
			// hidden.
			LeanTween.value(ContinueButton.gameObject, delegate(float v)
			{
				ContinueButton.color = new Color(1f, 1f, 1f, v);
			}, 1f, 0f, 0.1f);
			LeanTween.value(ContinueButton.gameObject, delegate(float v)
			{
				ButtonText.color = new Color(1f, 1f, 1f, v);
			}, 1f, 0f, 0.1f);
			Animate();
		}
	}

	public void Hide()
	{
		if (_ready && base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
			ServiceLocator.Instance.LocationLoader.GetLocationController().LocationTutorial.HideTutorialComic();
		}
	}

	public void ShowButton(bool show)
	{
		ContinueButton.gameObject.SetActive(true);
		LeanTween.cancel(ButtonText.gameObject);
		LeanTween.cancel(ContinueButton.gameObject);
		// Both fades start from the button's current alpha, so the text follows the button's alpha
		// rather than its own.
		float startAlpha = ContinueButton.color.a;
		float targetAlpha = show ? 1 : 0;
		LeanTween.value(ContinueButton.gameObject, delegate(float v)
		{
			ContinueButton.color = new Color(1f, 1f, 1f, v);
		}, startAlpha, targetAlpha, 0.4f).setEaseInOutQuad();
		LeanTween.value(ContinueButton.gameObject, delegate(float v)
		{
			ButtonText.color = new Color(1f, 1f, 1f, v);
		}, startAlpha, targetAlpha, 0.4f).setEaseInOutQuad();
	}

	/// <summary>
	/// Needs _rectTransform, which Show sets.
	/// </summary>
	public void Animate()
	{
		float startY = 0f;
		// Scrolls by the container height minus the page height. For a 1000-unit container and a
		// 3000-unit page, endY is -2000, over 2 s after a 0.7 s delay.
		float endY = _rectTransform.rect.height - Page.rect.height;
		LeanTween.value(Page.gameObject, delegate(float y)
		{
			Page.anchoredPosition = new Vector2(0f, y);
		}, startY, endY, 2f).setDelay(0.7f).setEaseInOutCubic()
			.setOnComplete(() =>
			{
				// Hide is enabled only now, so the comic cannot be closed mid-scroll.
				_ready = true;
				ShowButton(show: true);
			});
	}
}
