/*
 * When clicked, and only once, if the object has at least four children, shrinks children 2 and 3
 * to 0.9 over 0.8s. When the second shrink ends, it shows the map and destroys this object.
 */
using UnityEngine;

public class CompletedMap : MonoBehaviour
{
	private bool _clicked;
	
	private void OnMouseDown()
	{
		if (_clicked)
		{
			return;
		}
		if (transform.childCount < 4)
		{
			return;
		}
		_clicked = true;
		LeanTween.scale(transform.GetChild(2).gameObject, Vector3.one * 0.9f, 0.8f).setEaseInOutQuad();
		LeanTween.scale(transform.GetChild(3).gameObject, Vector3.one * 0.9f, 0.8f).setEaseInOutQuad().setOnComplete(() =>
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().ShowMap();
			Destroy(gameObject);
		});
	}
}
