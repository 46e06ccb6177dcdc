/*
 * Confirmation popup that stores a purchase action, runs it when the player confirms, and animates
 * itself in and out.
 */
using System;
using UnityEngine;

public class PopupBuyPremium : MonoBehaviour
{
	public GameObject PopupBody;

	private Action _buyAction;

	public void Show(Action buyAction)
	{
		_buyAction = buyAction;
		PopupBody.transform.localScale = Vector3.zero;
		LeanTween.scale(PopupBody, Vector3.one, 0.6f).setEaseInOutCubic();
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Cancels any running scale-in so the shrink starts from the current size. The object is
		// deactivated only once the shrink finishes.
		LeanTween.cancel(PopupBody);
		LeanTween.scale(PopupBody, Vector3.zero, 0.6f).setEaseInOutCubic().setOnComplete(() =>
		{
			base.gameObject.SetActive(false);
		});
	}

	public void BuyAnyway()
	{
		if (_buyAction != null)
		{
			_buyAction();
		}
		Hide();
	}
}
