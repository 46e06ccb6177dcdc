/*
 * Runs the world-map screen. Mouse drags scroll a texture offset on a curved-world material, a tap
 * on a location centers it and shows an info pin, and LeanTween drives the zoom and teleport
 * transitions into and out of a location. The shader floats "_t" and "_t2" are set only through
 * SetZoom and SetTeleport, which LeanTween calls on each tween step. _isActive gates input in
 * Update and also decides whether SelectLocation uses the fast or the slow transition.
 * _displacement is the shared map position: Update, CenterTo and Start write it, and
 * GetLocationByPixels reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MapController : MonoBehaviour
{
    public Material WorldCurveShader;
    public GameObject MapScene;
    public GameObject Space;
    public MapBuilder Builder;
    public Vector2[] CenterPositionOffsets;
    public InfoPin InfoPin;
    public GameObject TutorialMessage;
    public LocalText TutorialMessageText;

    private float _teleport = 1;
    /// <summary>
    /// While _previousPosition equals Vector2.zero, no press is in progress. _scrollVelocity is the
    /// summed drag in pixels, which Update applies and damps.
    /// </summary>
    private Vector2 _initialPosition, _previousPosition, _scrollVelocity, _displacement;
    private float _zoom;
    private bool _zoomIn, _startLevel, _centering, _clicked, _playedSound;
    private bool _isActive = true;
    /// <summary>
    /// Index into CenterPositionOffsets of the location the map is centered on; it stays -1 until
    /// one is chosen.
    /// </summary>
    private int _location = -1;


    /// <summary>
    /// With active true, this runs the transition into the location and loads it when the teleport
    /// tween ends. With false, it shows the map again, centered on that location.
    /// </summary>
    public void SelectLocation(bool active, int location)
    {
        _startLevel = active;
        if (_startLevel)
        {
            LeanTween.delayedCall(_isActive ? 0 : 1.8f, () =>
            {
                ServiceLocator.Instance.MusicController.PlayZoom(true);
            });
            // The map is already showing here, so these ternaries pick the fast values: no delay,
            // and a zoom lasting 1 - _zoom seconds. For example, _zoom 0.25 gives a 0.75 s zoom.
            if (_isActive)
                LeanTween.value(gameObject, SetZoom, _zoom, 1, 1 * (1 - _zoom) * (_isActive ? 1 : 4)).setEase(_isActive ? LeanTweenType.easeInOutExpo : LeanTweenType.easeInQuad).setDelay(_isActive ? 0 : 1.5f).setOnComplete(() =>
                {
                    LeanTween.delayedCall(_isActive ? 0 : 1, () =>
                    {
                        ServiceLocator.Instance.MusicController.PlayTeleport(true);
                    });
                    LeanTween.value(this.gameObject, SetTeleport, 0, 1, 1).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                    {
                        if (InfoPin.gameObject.activeInHierarchy) Amplitude.Instance.logEvent("WorldChange_Success", new Dictionary<string, object> { { "item", location } });
						// The location loads only after the teleport tween completes, so the map
						// stays visible for the whole effect.
						ServiceLocator.Instance.LocationLoader.LoadLocation(location);
                        ServiceLocator.Instance.MainCamera.backgroundColor = Color.white;
						MapScene.SetActive(false);
                        _isActive = false;
                    });
                });
            else
            {
                // Slow intro from a hidden map: the zoom runs from 1.5 s to 4.5 s and the teleport
                // from 2.5 s to 4.5 s, so both end together. The zoom sound plays at 1.8 s.
                LeanTween.value(gameObject, SetZoom, 0, 1, 3).setDelay(1.5f).setEaseInOutQuart();
                LeanTween.value(gameObject, SetTeleport, 0, 1, 2).setDelay(2.5f).setOnComplete(() =>
                {
                    ServiceLocator.Instance.LocationLoader.LoadLocation(location);
                    ServiceLocator.Instance.MainCamera.backgroundColor = Color.white;
                    MapScene.SetActive(false);
                    _isActive = false;
                });
            }
        }
        else
        {
            // This re-enables input in Update and makes the next SelectLocation(true, ...) take
            // the fast branch.
            _isActive = true;
            MapScene.SetActive(true);
            ServiceLocator.Instance.MainCamera.orthographic = false;
            ServiceLocator.Instance.MainCamera.backgroundColor = Color.black;
            // The teleport runs from 1 back to 0, undoing the value the entry transition left at
            // 1.
            LeanTween.value(gameObject, SetTeleport, 1, 0, 1).setEase(LeanTweenType.easeOutQuad);
            ServiceLocator.Instance.MusicController.PlayTeleport(false);
            // The map comes back fully zoomed in, so Update uses the zoomed-in damping and scroll
            // rate.
            _zoom = 1;
            _zoomIn = true;
            _centering = true;
            _location = location;
            CenterTo();
            InfoPin.Show(location);
            ServiceLocator.Instance.MusicController.PlaySpaceTheme();
            // On tutorial step 18 only, this shows the hint and recenters on location 1 instead.
            ServiceLocator.Instance.TutorialController.StartStep(18, () =>
            {
                TutorialMessage.SetActive(true);
                _location = 1;
                CenterTo();
            });
        }
    }

    /// <summary>
    /// Same teardown as the end of a transition, but no location is loaded.
    /// </summary>
    public void Hide()
    {
        ServiceLocator.Instance.MainCamera.backgroundColor = Color.white;
        MapScene.SetActive(false);
        _isActive = false;
    }

    /// <summary>
    /// With true, this zooms in after a 2 s pause and hides the Space background when done. With
    /// false, it shows Space at once and zooms out. Both tweens start from the current _zoom, so an
    /// unfinished zoom continues from where it is.
    /// </summary>
    public void ZoomIn(bool value)
    {
        _zoomIn = value;
        if (_zoomIn)
        {
            LeanTween.delayedCall(2f, () =>
            {
                ServiceLocator.Instance.MusicController.PlayZoom(true);
            });
            LeanTween.value(this.gameObject, SetZoom, _zoom, 1, 1).setDelay(2).setEaseInOutExpo().setOnComplete(() => { Space.SetActive(false); });
        }
        else
        {
            LeanTween.value(this.gameObject, SetZoom, _zoom, 0, 1).setEase(LeanTweenType.easeInOutQuad);
            Space.SetActive(true);
        }
    }

    // Use this for initialization
    public void Start()
    {
        ServiceLocator.Instance.LocationLoader.SetMapController(this);
        ResizeBackgroundToScreen();
        WorldCurveShader.SetFloat("_t", 0);
        WorldCurveShader.SetFloat("_t2", 0);
        // Aspect ratio for the shader; for example, 1920x1080 gives about 1.78.
        WorldCurveShader.SetFloat("_Proportions", (float)Screen.width / (float)Screen.height);
        _displacement = new Vector2(0.31f, -0.5f);

        // Unlocking has to run before the location-1 check below, since it can open location 1.
        ForceUnlock();
        // If location 1 is still closed, this is treated as a first run: the map is skipped and
        // location 0 is entered directly. Setting _isActive to false makes SelectLocation use the
        // slow intro timings.
        if (!ServiceLocator.Instance.Profile.IsLocationOpened(1))
        {
            ServiceLocator.Instance.SceneController.HideTopbar();
            _isActive = false;
            SelectLocation(true, 0);
            WorldCurveShader.SetTextureOffset("_MainTex", new Vector2(-0.38f, -.5f));
            _displacement = new Vector2(-0.38f, -0.5f);
            return;
        }

        ZoomIn(true);
    }

    /// <summary>
    /// Opens each closed location i, from 1 upward, once all nine cats (indices 0 to 8) of location
    /// i - 1 are unlocked. The inner loop leaves prevSatisfied false at the first locked cat. The
    /// map is rebuilt once after the loop if anything was unlocked.
    /// </summary>
    void ForceUnlock()
    {
        bool recalculateLocations = false;
        for (int i = 1; i < ServiceLocator.Instance.Profile.NumberOfLocations(); i++)
        {
            if(ServiceLocator.Instance.Profile.IsLocationOpened(i))
				continue;
			
			bool prevSatisfied = false;
			for (int j = 0; j < 9; j++)
			{
				prevSatisfied = false;
				if(!ServiceLocator.Instance.Profile.IsCatUnlocked(i -1, j))
					break;
				else
					prevSatisfied = true;
			}

            if(prevSatisfied){
                recalculateLocations = true;
				ServiceLocator.Instance.Profile.UnlockLocation(i);
            }
        }
        if (recalculateLocations)
        {
            Builder.Build();
        }
    }

    /// <summary>
    /// Tween callback. _zoom also scales damping and scroll speed in Update, and the tweens here
    /// keep it within 0 to 1.
    /// </summary>
    private void SetZoom(float val)
    {
        _zoom = val;
        WorldCurveShader.SetFloat("_t", _zoom);
    }

    private void SetTeleport(float val)
    {
        _teleport = val;
        WorldCurveShader.SetFloat("_t2", _teleport);
    }

    public void GoToLocation()
    {
        InfoPin.Hide();
        SelectLocation(true, _location);
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    // Update is called once per frame
    public void Update()
    {
        // Map input is ignored while a location is shown.
        if (!_isActive)
            return;

        if (Input.GetMouseButton(0))
        {
            // On the first frame of a press, the start point is recorded, so the delta added below
            // is zero.
            if (_previousPosition == Vector2.zero)
            {
                _previousPosition = Input.mousePosition;
                _initialPosition = _previousPosition;
            }
            else if (!_playedSound)
            {
                // The roll sound plays once per press, after the pointer has moved more than 10 px
                // from where the press started.
                if (((Vector2)Input.mousePosition - _initialPosition).magnitude > 10)
                {
                    _playedSound = true;
                    ServiceLocator.Instance.MusicController.PlayRollMap();
                }
            }
            _scrollVelocity += (Vector2)Input.mousePosition - _previousPosition;
            _previousPosition = (Vector2)Input.mousePosition;

            _clicked = true;
        }
        else
        {
            if (_zoomIn)
            {
                // A release within 2.5 px of the press point counts as a tap. Taps select
                // locations only while zoomed in.
                if ((_previousPosition - _initialPosition).magnitude < 2.5f && _clicked)
                {
                    int location = Builder.GetLocationByPixels((int)_previousPosition.x, (int)_previousPosition.y, _displacement);

                    // A result of -1 means the tap hit no location. A tap already taken by the
                    // info pin is ignored as well.
                    if (location != -1 && !InfoPin.IsClicked())
                    {

                        _scrollVelocity = Vector2.zero;
                        _centering = true;
                        _location = location;
                        // Cancels any running CenterTo tween on MapScene, so the new tween starts
                        // from the current position.
                        LeanTween.cancel(MapScene);
                        Amplitude.Instance.logEvent("WorldChange", new Dictionary<string, object> { { "item", location} });
                        CenterTo();
                    }
                }
            }

            _playedSound = false;
            // Restores the no-press marker for the next press.
            _previousPosition = Vector2.zero;
        }

        // While centering, drags are not applied to the map. Once the summed drag passes 30 px,
        // centering ends and the pin hides, and scrolling resumes in the branch below.
        if (_centering)
        {
            if (_scrollVelocity.magnitude > 30)
            {
                _centering = false;
                InfoPin.Hide();
            }
        }
        else
        {
            // Normalized to 0 to 1, saturating at a velocity of 800.
            float rollSpeed = _scrollVelocity.magnitude / 800.0f;
            if (rollSpeed > 1)
                rollSpeed = 1;
            // Maps drag speed onto a 1 to 4 roll-sound rate; e.g. |_scrollVelocity| = 400 gives
            // 1 + 0.5 * 3 = 2.5.
            rollSpeed = 1 + rollSpeed * 3;
            ServiceLocator.Instance.MusicController.SetRollSpeed(rollSpeed);
            if (rollSpeed <= 0.01f)
                ServiceLocator.Instance.MusicController.StopMapRoll();

            // Damping is 0.97 per frame when zoomed out (_zoom = 0) and 0.94 when zoomed in
            // (_zoom = 1). The x term adds a slow constant drift only while zoomed out.
            _scrollVelocity = _scrollVelocity * (0.97f - 0.03f * _zoom);
            _scrollVelocity.x += -(1 - _zoom) * 2;


            // Zoomed out, a velocity of 300 moves the offset by 300 / 15000 = 0.02 per frame.
            // Zoomed in, the divisor is 30000, so the map scrolls at half that speed.
            _displacement -= (_scrollVelocity / (15000f + 15000f * _zoom));
            WorldCurveShader.SetTextureOffset("_MainTex", _displacement);
        }
    }

    /// <summary>
    /// Returns to location 0 through the same path as the pin's go button.
    /// </summary>
    public void GoBackToLocation()
    {
        _location = 0;
        GoToLocation();
    }

    /// <summary>
    /// Tweens _displacement to the copy of the location's center nearest to it. Whole-unit shifts
    /// count as the same map position, so the 3x3 loop tries the center in the current unit cell
    /// and its eight neighbours. Example: with _displacement (2.3, -0.5) and offset (0.1, 0.2), the
    /// candidates have x 1.1, 2.1, 3.1 and y -1.8, -0.8, 0.2. The nearest is (2.1, -0.8), a delta
    /// of (-0.2, -0.3).
    /// </summary>
    public void CenterTo(int location = -1)
    {
        if (location == -1)
            location = _location;
        // Starts larger than any candidate delta, so the first candidate replaces it.
        Vector2 newPos = new Vector2(100, 100);

        for (int j = -1; j < 2; j++)
        {
            for (int i = -1; i < 2; i++)
            {
                Vector2 calcPos = CenterPositionOffsets[location] + new Vector2(Floor(_displacement.x) + j, Floor(_displacement.y) + i);
                if ((calcPos - _displacement).sqrMagnitude < newPos.sqrMagnitude)
                    newPos = calcPos - _displacement;
            }

        }
        // A fixed upward nudge of the target; the example delta becomes (-0.2, -0.23).
        newPos.y += 0.07f;
        Vector2 safeDisplacement = Vector2.zero;

        // The tween is skipped when the target is within 0.1 and the pin is already showing, so
        // repeated taps on the centered location do nothing.
        if (newPos.magnitude > .1f || !InfoPin.gameObject.activeSelf)
        {
            InfoPin.Hide();
            // The start point is captured once, because the lambda rewrites _displacement on every
            // step.
            safeDisplacement = _displacement;
            LeanTween.value(MapScene, (v) => { _displacement = newPos * v + safeDisplacement; WorldCurveShader.SetTextureOffset("_MainTex", _displacement); }, 0, 1, 0.8f).setEaseInOutSine().setOnComplete(() =>
            {
                // _location changes only when the tween completes, and then the pin shows for the
                // new location.
                _location = location;
                InfoPin.Show(location);
            });
        }
    }

    /// <summary>
    /// Gives the same result as Mathf.Floor, since the floor never exceeds the ceiling; for
    /// example, -0.5 gives -1 and 2.3 gives 2.
    /// </summary>
    private float Floor(float value)
    {
        return Mathf.Min(Mathf.Ceil(value), Mathf.Floor(value));
    }

    /// <summary>
    /// Scales the Space sprite to cover the camera view, then multiplies by a fixed 28.8. The
    /// visible world height is twice orthographicSize. Example: size 5 on a 1920x1080 screen gives
    /// a view of about 17.78 by 10, so a 10x10 sprite gets ratio max(1.78, 1) = 1.78 before the
    /// 28.8 factor.
    /// </summary>
    private void ResizeBackgroundToScreen()
    {
        var background = Space.GetComponent<SpriteRenderer>();
        // Returns early when no sprite is found.
        if (background?.sprite == null)
            return;

        background.transform.localScale = Vector3.one;

        var width = background.sprite.bounds.size.x;
        var height = background.sprite.bounds.size.y;
        var camera = ServiceLocator.Instance.MainCamera;
        var worldScreenHeight = camera.orthographicSize * 2;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        var ratio = Mathf.Max(worldScreenWidth / width, worldScreenHeight / height);
        background.transform.localScale = new Vector3(ratio * 28.8f, ratio * 28.8f, 1);
    }
}
