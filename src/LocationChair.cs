/*
 * A seat for one cat. It records the seated Cat, glows while a cat is selected and the seat is
 * empty, and grows slightly under the pointer. It reports hover and occupancy changes to the
 * Controller, and clicking it sends the selected cat to it.
 */
using UnityEngine;

public class LocationChair : MonoBehaviour {

	public bool IsLeftChair;
	public LocationController Controller;
	public GameObject Glow;
	private Cat _currentCat;
	private Collider2D _collider;
	private bool _isFocused;
	private Transform _transform;


	private void Start() {
		this._collider = this.GetComponent<Collider2D>();
		this._transform = this.transform;
		LeanTween.alpha (Glow, 0, 0.1f);
	}

	public void SetCat(Cat cat) {
		this._currentCat = cat;
		// The collider is enabled only while empty, so an occupied chair gets no hover or click
		// events.
		this.EnableCollider(this._currentCat == null);
		this.Controller.ChairsStateUpdate();
		LocationCat.SelectedLocationCat?.Deselect();
	}

	public Cat GetCat() {
		return this._currentCat;
	}

	public void OnMouseEnter() {
		this._isFocused = true;
		this.Controller.SetChairActive(this);
		ServiceLocator.Instance.MusicController.PlayChair();
	}

	public void OnMouseDown() {
		if(LocationCat.SelectedLocationCat != null) {
			LocationCat.SelectedLocationCat.GoToChair(this);
			// GoToChair has already set movingToChair, so this Deselect fades the glow but leaves
			// the cat selected until it arrives.
			LocationCat.SelectedLocationCat.Deselect();
		}
	}

	public void OnMouseExit() {
		this._isFocused = false;
		this.Controller.SetChairInactive(this);
	}

	public void ToggleHighlight(bool activate) {
		// Occupied chairs never light up.
		activate = activate && this._currentCat == null;
		if (activate) {
			Glow.SetActive (true);
			LeanTween.cancel (Glow);
			LeanTween.alpha (Glow, 1.0f, 0.15f).setEaseInOutQuad ();
		} else {
			LeanTween.cancel (this.Glow);
			LeanTween.alpha (this.Glow, 0.0f, 0.15f).setEaseInOutQuad ();
		}


	}

	private void Update() {
		if(this._isFocused) {
			if(this._transform.localScale.x < 1.1f) {
				// The scale moves by 0.02 per frame between about 1.0 and 1.1.
				this._transform.localScale += Constants.VectorOne / 50;
			}
		} else {
			if(this._transform.localScale.x > 1.0f) {
				this._transform.localScale -= Constants.VectorOne / 50;
			}
		}
	}



	private void EnableCollider(bool enable) {
		// SetCat can run before Unity calls Start, so Start is called here to cache the collider.
		if(this._collider == null) {
			this.Start();
		}
		this._collider.enabled = enable;
	}


}
