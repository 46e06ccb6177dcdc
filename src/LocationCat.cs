/*
 * A cat in a location scene that walks between grid points, can be dragged with the mouse, falls
 * back into the play area when dropped too high, and sits or works in chairs. Initialize must run
 * before anything else, because it caches the animator, controller and transform that Update and
 * every handler use. Each frame Update checks states in a fixed order: a seated cat is frozen,
 * then dragging follows the pointer, then falling, then walking along the points CreatePath built
 * for MoveTo. The static SelectedLocationCat is shared with LocationChair, whose click sends that
 * cat to it through GoToChair.
 */
using System;
using UnityEngine;
public class LocationCat : MonoBehaviour {
	/// <summary>
	/// The one selected cat across all instances. Select sets it, and only the end of Deselect's
	/// fade clears it.
	/// </summary>
	public static LocationCat SelectedLocationCat;

	public CatMinigameBubble MinigameBubbles;
	public CatChestBubble ChestBubbles;
	public GameObject SelectionGlow;
	private LocationController locationController;
	private Cat catInfo;
	private Vector3[] pathNodes;
	private int pathIndex;
	/// <summary>
	/// Hides the inherited transform property. Initialize caches it, so it is null until then.
	/// </summary>
	private Transform transform;
	private CatAnimator animator;
	/// <summary>
	/// -1 means the cat holds no grid node. This is the case while dragged, while working, or
	/// before MoveTo or SetNodeIndex.
	/// </summary>
	private int currentGridIndex = -1;
	private bool isBeingDraged;
	private bool falling;
	/// <summary>
	/// The offset from the pointer's world point to the cat's position at pickup, so dragging keeps
	/// the grab point instead of snapping the cat's centre to the pointer.
	/// </summary>
	private Vector3 clickPosition;
	private bool inChair;
	private bool isWorking;
	private LocationChair myChair;
	private Collider2D collider;
	private Vector3 bubblePosition;
	private Vector3 bubblePositionFliped;

	/// <summary>
	/// The falling speed factor. OnMouseUp resets it to 1.2, and it grows by 0.2 every frame while
	/// falling.
	/// </summary>
	private float fallingGravity = 1.2f;
	private bool fliped;
	private bool deselecting;
	private bool movingToChair;
	private Vector3 startTouchPosition;

	public void Initialize(LocationController controller, Cat catInfo, Vector2 node) {
		this.animator = GetComponent<CatAnimator>();
		this.animator.Initialize(catInfo.CatSkeleton);

		this.locationController = controller;
		this.catInfo = catInfo;
		this.transform = base.transform;
		this.transform.position = (Vector3)node;
		// Z is kept at y/50 here, in Update and while dragging, so depth follows height on screen.
		this.transform.position = new Vector3(
			this.transform.position.x,
			this.transform.position.y,
			this.transform.position.y / 50);

		this.collider = this.GetComponent<Collider2D>();

		this.animator.SubscribeToRunCycle(this.StopRunning);
		this.bubblePosition = this.MinigameBubbles.transform.localPosition;
		this.bubblePositionFliped = this.MinigameBubbles.transform.localPosition;
		// The flipped bubble spot equals the normal one except for z, which becomes 0.3.
		this.bubblePositionFliped.z = 0.3f;
		// GetSize grows with the number of cats of this kind. For example, 4 cats gives 0.9 +
		// sqrt(sqrt(400)) * 0.06 ≈ 1.17, and the 1.5 cap is reached at 100 cats.
		this.transform.localScale = new Vector3(this.GetSize(), this.GetSize(), 1);
		if (this.transform.localScale.x > 1.5f) {
			this.transform.localScale = Vector3.one * 1.5f;
		}
		LeanTween.alpha(this.SelectionGlow, 0.0f, 0.1f);
		this.ShowBubble();
		this.animator.Rest();
	}

	private float GetSize() {
		int catCount = ServiceLocator.Instance.Profile.GetCatCount(ServiceLocator.Instance.LocationLoader.GetLocationId(), this.catInfo.CatID);
		return 0.9f + Mathf.Sqrt(Mathf.Sqrt(catCount * 100)) * 0.06f;
	}
	/// <summary>
	/// Tweens toward the new GetSize only when no tween is running on the object. The else branch
	/// acts only once the scale is already at least 1.5.
	/// </summary>
	public void AddSize() {
		if (this.transform.localScale.x < 1.5f) {
			if (!LeanTween.isTweening (gameObject)) {
				LeanTween.scale (this.gameObject, Vector3.one * this.GetSize (), 0.8f).setEaseInOutExpo ();
			}
		} else {
			this.transform.localScale = Vector3.one * 1.5f;
		}
	}

	public void UpdateSize() {
		
	}

	public void Update() {
		if(this.inChair) {
			return;
		}
		if(this.isBeingDraged) {
			// The drag position is the pointer's world point plus the grab offset. X is clamped to
			// the grid and y only from below, so a cat lifted above the grid is left there and
			// falls after release.
			Vector3 v = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
			v = v + clickPosition;
			v.z = v.y / 50;
			if(v.x < LocationGrid.LowerBound.x) {
				v.x = LocationGrid.LowerBound.x;
			}
			if(v.x > LocationGrid.UpperBound.x) {
				v.x = LocationGrid.UpperBound.x;
			}
			if(v.y < LocationGrid.LowerBound.y * 1.5f) {
				v.y = LocationGrid.LowerBound.y * 1.5f;
			}
			this.transform.position = v;
			return;
		}

		if(this.falling) {
			this.transform.position += Time.deltaTime * Constants.Down * fallingGravity;
			fallingGravity += 0.2f;
			// Landing height is UpperBound.y times a random factor in [0.9, 1], so dropped cats
			// settle at slightly different heights.
			if(this.transform.position.y < LocationGrid.UpperBound.y * UnityEngine.Random.Range(0.9f, 1f)) {
				this.falling = false;
				this.animator.Rest();
				this.ShowBubble();
			}
		}

		if(this.pathNodes == null) {
			return;
		}

		if(pathIndex >= pathNodes.Length) {
			return;
		}

		// A point counts as reached within 0.1 units. Reaching the last point ends the walk, shows
		// the bubble and clears the path.
		if((pathNodes[pathIndex] - this.transform.position).magnitude < 0.1) {
			if(pathIndex < pathNodes.Length - 1) {
				pathIndex++;
			} else {
				this.ShowBubble();
				this.animator.Rest();
				this.pathNodes = null;
				return;
			}
		}
		Vector3 heading = (pathNodes[pathIndex] - this.transform.position).normalized;
		this.transform.position += Time.deltaTime * heading * 2;
		this.transform.position = new Vector3(
			this.transform.position.x,
			this.transform.position.y,
			this.transform.position.y / 50);
		// The sprite faces right by rotation when heading right. The fliped flag means the
		// rotation and bubble positions are assigned only when the direction changes, not every
		// frame.
		if(heading.x > 0) {
			if (!fliped) {
				this.transform.localRotation = Constants.FlipSpriteQuaternion;
				this.ChestBubbles.transform.localPosition = this.bubblePositionFliped;
				this.MinigameBubbles.transform.localPosition = this.bubblePositionFliped;
				fliped = true;
			}
		} else {
			if (fliped) {
				this.transform.localRotation = Constants.IdentityQuaternion;
				this.MinigameBubbles.transform.localPosition = this.bubblePosition;
				this.ChestBubbles.transform.localPosition = this.bubblePosition;
				fliped = false;
			}
		}
	}

    public int GetIndex()
    {
		return catInfo.CatID;    
    }

	public bool IsBusy() {
		return isBeingDraged || inChair;
	}

	public bool IsWorking() {
		return this.isWorking;
	}

	/// <summary>
	/// Ignored while dragged, seated or tweening to a chair. In those cases the stored node index
	/// is left unchanged.
	/// </summary>
	public void MoveTo(Vector3 node, int nodeIndex) {
		if(this.isBeingDraged || this.inChair || this.movingToChair) {
			return;
		}
		this.currentGridIndex = nodeIndex;
		this.animator.Run();
		this.CreatePath(node);
	}

	public void SetNodeIndex(int index) {
		this.currentGridIndex = index;
	}

	public int GetNodeIndex() {
		return this.currentGridIndex;
	}

	/// <summary>
	/// Builds 16 points: the start, 14 steps of 1/15 of the displacement, and the exact target.
	/// Each step also adds a sideways offset weighted (8 - i) / 2, from 3.5 at i=1 down to -3 at
	/// i=14. This bows the path to one side and back, leaving 3.5 times add before the final snap
	/// to the target.
	/// </summary>
	private void CreatePath(Vector3 nextGridNode) {
		this.pathIndex = 0;
		int pathNodesCount = 15;
		this.pathNodes = new Vector3 [pathNodesCount + 1];
		Vector3 direction = (nextGridNode - this.transform.position)/ pathNodesCount;
		direction.z = 0;
		Vector3 add = (Quaternion.Euler(0, 0, 90) * direction).normalized * 0.01f * UnityEngine.Random.Range(-1f, 2f);
		this.pathNodes[0] =  this.transform.position;
		for(int i = 1; i < pathNodesCount; i++) {
			Vector3 addition = add * ((pathNodesCount + 1) / 2f - i) / 2;

			this.pathNodes[i] = this.pathNodes[i-1] + direction + addition;
		}
		this.pathNodes[pathNodesCount] = nextGridNode;
	}

	private void OnMouseDown() {
		if(this.isWorking) {
			return;
		}
		if(this.movingToChair) {
			return;
		}
		// Records the screen position at press, so OnMouseUp can tell a tap from a drag.
		this.startTouchPosition = Input.mousePosition;
		this.isBeingDraged = true;
		// Picking a cat up releases its grid node and any chair at once, so other cats may take
		// them while this one is held.
		this.locationController.FreeGridNode(this.currentGridIndex);
		this.currentGridIndex = -1;
		this.pathNodes = null;
		this.collider.enabled = false;
		if(this.inChair) {
			this.myChair.SetCat(null);
			this.inChair = false;
			this.myChair = null;
		}
		this.animator.PickUp();
		this.clickPosition = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
		this.clickPosition.z = 0;
		// The offset is the cat's position minus the pointer's world point. Update adds it back
		// every frame.
		this.clickPosition = transform.position - clickPosition;
		ServiceLocator.Instance.MusicController.PlayClick();
	}

	private void OnMouseUp() {
		if(!this.isBeingDraged) {
			return;
		}
		this.isBeingDraged = false;
		if(this.isWorking) {
			return;
		}
		if(this.movingToChair) {
			return;
		}
		this.collider.enabled = true;
		// A release within 30 pixels of the press counts as a tap and selects the cat.
		if((this.startTouchPosition - Input.mousePosition).magnitude < 30f) {
			this.Select();
		}
		// The cat is seated if the controller reports a chair under the pointer, which
		// LocationChair's OnMouseEnter sets. Otherwise it rests where it was dropped.
		this.inChair = this.locationController.ActiveChair != null;
		if(this.inChair) {
			this.SitInChair(this.locationController.ActiveChair);
		} else {
			this.animator.Rest();
		}
		if(transform.position.y > LocationGrid.UpperBound.y) {
			this.fallingGravity = 1.2f;
			this.falling = true;
		}
		ServiceLocator.Instance.MusicController.PlayCatStepSound(this.locationController.GetLocationStepSound());
		ServiceLocator.Instance.MusicController.PlayDrop();
	}

	public void Select() {
		// Selection is refused when Chairs[0] and Chairs[1] are both occupied, since there is
		// nowhere to send the cat.
		if (this.locationController.Chairs[0].GetCat () != null && this.locationController.Chairs [1].GetCat () != null) {
			return;
		}
		if(LocationCat.SelectedLocationCat != null) {
			if(LocationCat.SelectedLocationCat == this) {
				return;
			}
			if(LocationCat.SelectedLocationCat.movingToChair) {
				return;
			}
			LocationCat.SelectedLocationCat.Deselect();
		}
		LocationCat.SelectedLocationCat = this;
		for(int i = 0; i < this.locationController.Chairs.Length; i++) {
			this.locationController.Chairs[i].ToggleHighlight(true);
		}
		// The glow fades in, then pulses its scale in a loop that has no end. Deselect stops it
		// with LeanTween.cancel.
		LeanTween.alpha(this.SelectionGlow, 1.0f, 0.2f).setOnStart(() => {
			this.SelectionGlow.SetActive(true);
		}).setOnComplete(() => {
			LeanTween.scale(this.SelectionGlow, Vector3.one * 0.9f, 0.8f).setLoopPingPong(-1).setEaseInOutQuart();
		});
	}

	public void Deselect() {
		// The deselecting flag makes repeated calls during the 0.2 s fade do nothing. A cat still
		// tweening to a chair keeps its selection after the fade.
		if(LocationCat.SelectedLocationCat == this && !this.deselecting) {
			this.deselecting = true;
			for (int i = 0; i < this.locationController.Chairs.Length; i++) {
				this.locationController.Chairs [i].ToggleHighlight (false);
			}
			LeanTween.alpha(this.SelectionGlow, 0.0f, 0.2f).setOnComplete(() => {
				if(LocationCat.SelectedLocationCat == this && !this.movingToChair) {
					LocationCat.SelectedLocationCat = null;
				}
				this.deselecting = false;
				LeanTween.cancel(this.SelectionGlow);
				// Resets the glow scale that the pulse loop left at some point between its ends.
				this.SelectionGlow.transform.localScale = Vector3.one * 0.75f;
			});
		}
	}

	public void LeaveChair() {
		this.inChair = false;
	}

	/// <summary>
	/// Seating snaps the cat onto the chair, faces it by the chair's side and hides both bubbles.
	/// The chair's SetCat also deselects whichever cat is selected.
	/// </summary>
	public void SitInChair(LocationChair chair) {
		this.inChair = true;
		this.myChair = chair;
		this.myChair.SetCat(this.catInfo);
		this.Deselect();
		this.transform.position = myChair.transform.position;
		if(this.myChair.IsLeftChair) {
			this.transform.localRotation = Constants.FlipSpriteQuaternion;
		} else {
			this.transform.localRotation = Constants.IdentityQuaternion;
		}
		this.animator.SitInChair();
		this.MinigameBubbles.Hide();
		this.ChestBubbles.Hide();
		ServiceLocator.Instance.MusicController.PlayDropChair();
	}

	/// <summary>
	/// Any current chair is vacated first. With a null chair, only the pickup animation plays.
	/// </summary>
	public void GoToChair(LocationChair chair) {
		if(this.movingToChair) {
			return;
		}
		this.animator.PickUp();
		if(this.inChair) {
			this.myChair.SetCat(null);
			this.myChair = null;
			this.inChair = false;
		}
		if(chair != null) {
			this.movingToChair = true;
			LeanTween.moveLocal(this.gameObject, chair.transform.localPosition, 1.0f).setEaseInOutQuad().setOnComplete(() => {
				// The chair may have been taken during the one-second move. In that case the cat
				// just rests at the chair's position, and its grid index is untouched.
				if(chair.GetCat() == null) {
					chair.SetCat(this.catInfo);
					this.SitInChair(chair);
				} else {
					this.animator.Rest();
				}
				this.movingToChair = false;
			});
		}
	}

	/// <summary>
	/// Clearing the grid index keeps a working cat from marking a node as taken in
	/// LocationGrid.GetFreeNode.
	/// </summary>
	public void Work() {
		this.currentGridIndex = -1;
		this.animator.Work();
		this.isWorking = true;
	}

	public void StopWork() {
		this.isWorking = false;
		this.animator.SitInChair();
	}

	/// <summary>
	/// Called once per run cycle through the animator subscription. Besides the step sound, it ends
	/// the walk early once the cat is within 1 unit of the last point.
	/// </summary>
	private void StopRunning() {
		ServiceLocator.Instance.MusicController.PlayCatStepSound(this.locationController.GetLocationStepSound());
		if (this.pathNodes != null) {
			if((this.pathNodes [this.pathNodes.Length - 1] - this.transform.position).magnitude < 1.0f) {
				ShowBubble();
				animator.Rest();
				this.pathNodes = null;
			}
		}
	}



	public void ShowBubble() {
		if (gameObject.activeInHierarchy) {
			this.MinigameBubbles.Show (this.catInfo);
		}
	}
}
