/*
 * Shows a location's map, revealing only pieces whose cats the profile has unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationMap : MonoBehaviour {
	public Image MapBackground;
	public Image[] MapPieces;

	public void Show(int locationId) {
		Location location = ServiceLocator.Instance.ResourceLoader.GetLocation(locationId, 0);
		Cat[] catsList = location.CatsList;
		this.MapBackground.sprite = location.MapBackground;
		// One piece per cat, so MapPieces needs at least CatsList.Length entries.
		for (int i = 0; i < catsList.Length; i++) {
			this.MapPieces[i].sprite = location.MapPieces[i];
			if (ServiceLocator.Instance.Profile.IsCatUnlocked(locationId, i)) {
				// Visibility targets slot MapSequence[i], which may differ from slot i given the
				// sprite.
				this.MapPieces[(int)location.MapSequence[i]].gameObject.SetActive(true);
			} else {
				this.MapPieces[(int)location.MapSequence[i]].gameObject.SetActive(false);
			}
		}
		this.gameObject.SetActive(true);
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}
}
