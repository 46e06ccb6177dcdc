/*
 * Announces a newly reached location by its English and Russian names and blocks other input while
 * it is open.
 */
using UnityEngine;

public class PopupNewLocation : MonoBehaviour
{
	public LocalText NextLocationName;

	public void Show(int location)
	{
		// Names come from variant 0 of the location's data.
		Location locationData = ServiceLocator.Instance.ResourceLoader.GetLocation(location, 0);
		NextLocationName.TextEnglish = locationData.NameEng;
		NextLocationName.TextRussian = locationData.NameRu;
		base.gameObject.SetActive(true);
		base.transform.localScale = Constants.VectorZero;
		LeanTween.scale(base.gameObject, Constants.VectorOne, 0.8f).setEaseInOutExpo();
		// The input blocker is turned on here and turned off again in Hide.
		ServiceLocator.Instance.LocationLoader.GetLocationController().BlockGameobject.SetActive(true);
	}

	public void Hide()
	{
		ServiceLocator.Instance.LocationLoader.GetLocationController().BlockGameobject.SetActive(false);
		base.gameObject.SetActive(false);
	}
}
