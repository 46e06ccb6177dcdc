/*
 * Drives the location's on-screen layer: it scales the background to cover the camera view, shows
 * or hides the navigation, sale and shop buttons, and swaps visible controls as the search state
 * changes. SetState stores the state and then UpdateScene chooses which buttons, timer and
 * particles appear, sliding new ones in from below. Update redraws the countdown every frame from
 * the controller's work timer, unless AnimateTimer is running its rewind tween, which owns the
 * text until it finishes. The sale and shop buttons run looping coroutines that stop once their
 * button is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class LocationScene : MonoBehaviour
{
    public enum LocationState
    {
        Idle,
        InProgress,
        WaitingToStart,
        WaitingToTake
    }

    public GameObject Scene;
    public GameObject PlayField;
    public GameObject ButtonTakeResult;
    public GameObject RegionTimer;
    public GameObject ActiveRegionTimer;
    public Text ActiveTimerText;
    public GameObject TutorialRegionTimer;
    public Text TutorialRegionTimerText;
    public GameObject ButtonTakeResultHighlight;
    public GameObject ButtonSkipHighlight;
    public Text TextTime;
    public Text MinusTimeText;
    public SpriteRenderer Background;
    public SpriteRenderer ChestHole;
    public StartMinigamePanel StartMinigamePanel;
    public Image MinigameTutorial;
    public Image WhiteBurn;
    public GameObject MilkBottle;
    public Material NormalUI;
    public Material GrayScaleUI;
    public GameObject Particles;
    public GameObject BackFromMinigames;
    public GameObject HelpMinigames;
    public GameObject ButtonHelpMinigames;
    public GameObject BackFromMap;
    public GameObject LocationProgress;
    public Text LocationProgressText;
    public Image LocationProgressFill;
    public GameObject WorldButton;
    public GameObject ShopButton;
    public GameObject[] ShopSparks;
    public GameObject DailyButton;
    public GameObject SaleButton;
    public Image SaleImageButton;
    public Image SaleLight;
    public Text SaleTimer;

    /// <summary>
    /// Read by UpdateScene, Update and delayed callbacks; the callbacks re-check it because the
    /// state may have changed while they waited.
    /// </summary>
    private LocationState _state;
    /// <summary>
    /// Fetched lazily from the controller in Update and cleared by ResetTimer, so the next
    /// in-progress frame fetches a fresh one.
    /// </summary>
    private TimerObject _timer;
    private LocationController _controller;
    /// <summary>
    /// While true, UpdateScene hides the take button, timer and particles whatever the state is.
    /// </summary>
    private bool _hideForMinigame;
    /// <summary>
    /// Guards against a second copy of the sale-button rotation loop; cleared once the button is
    /// hidden and the loop ends.
    /// </summary>
    private bool _salesAnimationRunning;
    private bool _shopAnimationRunning;

    /// <summary>
    /// Shared by Update and AnimateTimer to build the mm:ss text, and cleared after each use so the
    /// next format starts empty.
    /// </summary>
    private StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// True while AnimateTimer's sequence runs; Update skips redrawing the timer text so the two
    /// don't fight over it.
    /// </summary>
    private bool _isAnimating;
    private bool _allowMinigames = true;
    /// <summary>
    /// Holds -111 until AnimateTimer first runs; that call stores the timer's resting y here, and
    /// every later animation returns to that y.
    /// </summary>
    private float _timerY0 = -111;

    public void SetSprites()
    {
        Background.sprite = ServiceLocator.Instance.ResourceLoader.GetBackgroundSprite();
        ChestHole.sprite = ServiceLocator.Instance.ResourceLoader.GetChestShadowSprite();

        ResizeBackgroundToScreen();
    }

    public void Initialize(Location location)
    {
        _controller = FindObjectOfType<LocationController>();
        WhiteBurn.gameObject.SetActive(true);
        WhiteBurn.CrossFadeAlpha(-0.5f, 1.5f, false);
        ServiceLocator.Instance.SceneController.ShowTopbar();
    }

    /// <summary>
    /// Scales the background uniformly to cover the screen, using the larger of the two axis
    /// ratios. For example, an orthographic size of 5 gives a 10-unit-tall view, and 1920x1080
    /// gives 17.78 units across; a 20x10 sprite gets max(0.889, 1) = 1, so the height fills exactly
    /// and the sides are cropped.
    /// </summary>
    private void ResizeBackgroundToScreen()
    {
        if (Background == null || Background.sprite == null)
        {
            return;
        }
        Background.transform.localScale = Vector3.one;

        var width = Background.sprite.bounds.size.x;
        var height = Background.sprite.bounds.size.y;

        var worldScreenHeight = ServiceLocator.Instance.MainCamera.orthographicSize * 2;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        var scale = Mathf.Max(worldScreenWidth / width, worldScreenHeight / height);

        Background.transform.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// For InProgress it also chooses which timer UpdateScene will show. The tutorial timer is used
    /// for the first three searches, or for rarity-0 chests, if a rewarded video is already loaded.
    /// Otherwise the plain timer and TextTime are used.
    /// </summary>
    public void SetState(LocationState state)
    {
        _state = state;

        if (state == LocationState.InProgress)
        {
            // A null result returns before UpdateScene, so the state is stored but the scene is not
            // refreshed.
            var workTimer = (CatsWorkTimer)_controller.GetWorkTimer();
            if (workTimer == null)
            {
                return;
            }

            if (ServiceLocator.Instance.TutorialController.SearchTimes() < 3 || workTimer.ChestRarity == 0)
            {
                // With no video loaded yet, the active timer keeps whatever it was and the
                // coroutine may swap it in later.
                if (!Dordevel.DordevelLocator.getPlugin().IsRewardedVideoLoaded)
                {
                    StartCoroutine(WaitForRewardedVideo());
                }
                else
                {
                    ActiveRegionTimer = TutorialRegionTimer;
                    ActiveTimerText = TutorialRegionTimerText;
                }
            }
            else
            {
                ActiveRegionTimer = RegionTimer;
                ActiveTimerText = TextTime;
            }
        }

        UpdateScene();
    }

    /// <summary>
    /// Polls once per second for up to 10 tries; if a rewarded video loads, it swaps to the tutorial
    /// timer, shown while the search is in progress, otherwise the current timer is left as it is.
    /// </summary>
    private IEnumerator WaitForRewardedVideo()
    {
        var repeats = 0;
        while (true)
        {
            yield return new WaitForSeconds(1);
            repeats++;
            if (Dordevel.DordevelLocator.getPlugin().IsRewardedVideoLoaded)
            {
                ActiveRegionTimer.SetActive(false);
                ActiveRegionTimer = TutorialRegionTimer;
                ActiveTimerText = TutorialRegionTimerText;
                // The swapped-in timer is shown only if the search is still in progress after the
                // wait.
                ActiveRegionTimer.SetActive(_state == LocationState.InProgress);
                break;
            }
            if (repeats == 10)
            {
                break;
            }
        }
    }

    public void SetLocationActive(bool active)
    {
        WhiteBurn.gameObject.SetActive(false);
    }

    public void HideForMap(bool hide)
    {
        BackFromMap.SetActive(hide);
        LocationProgress.SetActive(!hide);
    }

    /// <summary>
    /// Hides the location UI while a minigame is shown and restores it afterwards. UpdateScene runs
    /// last so the timer and take button follow the new flag.
    /// </summary>
    public void HideForMiniGame(bool hide, MinigameInfo info = null)
    {
        _hideForMinigame = hide;

        if (_hideForMinigame)
        {
            // Hide the scene controller
            ServiceLocator.Instance.SceneController.gameObject.SetActive(false);
            LocationProgress.SetActive(false);
            WorldButton.SetActive(false);
            DailyButton.SetActive(false);
            ToggleSaleButton(false);
            ToggleShopButton(false);
            // The back and help buttons appear only once the tutorial has reached step 3.
            BackFromMinigames.SetActive(ServiceLocator.Instance.TutorialController.CurrentStep() >= 3);
            ButtonHelpMinigames.SetActive(ServiceLocator.Instance.TutorialController.CurrentStep() >= 3);
            // Info is optional; without it the start panel and tutorial image are left unchanged.
            if (info != null)
            {
                StartMinigamePanel.Show(info);
                MinigameTutorial.sprite = info.MinigameTutorial;
            }
        }
        else
        {
            // Show the scene controller
            ServiceLocator.Instance.SceneController.gameObject.SetActive(true);
            LocationProgress.SetActive(true);
            BackFromMinigames.SetActive(false);
            ButtonHelpMinigames.SetActive(false);
            HelpMinigames.SetActive(false);
            ToggleSaleButton(true);
            ToggleShopButton(true);
            WorldButton.SetActive(true);
            DailyButton.SetActive(true);
        }

        UpdateScene();
    }

    public void HideForTutorial(bool hide)
    {
        SetNavigationButtonsActive(!hide);
    }

    public void HideForTakingReward(bool hide)
    {
        SetNavigationButtonsActive(!hide);
        LocationProgress.SetActive(!hide);
    }

    public void HighlightSkipButton()
    {
        ShowHighlight(ButtonSkipHighlight, 5);
    }

    /// <summary>
    /// Shared by the tutorial and reward flows; the shop and sale toggles still apply their own
    /// availability checks on top of the requested flag.
    /// </summary>
    public void SetNavigationButtonsActive(bool active)
    {
        ToggleShopButton(active);
        ToggleSaleButton(active);
        DailyButton.SetActive(active);
        WorldButton.SetActive(active);
        LocationProgress.SetActive(active);
    }

    /// <summary>
    /// The requested flag is ANDed with shop availability and an active sale, so asking to show it
    /// can still hide it. The sale index selects matching entries from the controller's parallel
    /// glow and icon sprite arrays.
    /// </summary>
    public void ToggleSaleButton(bool active)
    {
        active &= Dordevel.Purchasing.Purchaser.Instance.IsShopAvailable();
        active &= ServiceLocator.Instance.SalesController.IsSaleActive();

        SaleButton.SetActive(active);
        if (active)
        {
            var index = ServiceLocator.Instance.SalesController.GetCurrentSaleIndex();
            SaleLight.sprite = ServiceLocator.Instance.SalesController.ChestGlowSprites[index];
            SaleImageButton.sprite = ServiceLocator.Instance.SalesController.ChestIconSprites[index];
            // StartCoroutine runs the body up to its first yield at once, so the running flag is
            // already set before a repeated call can check it.
            StartCoroutine(AnimateSaleButton());
        }
    }

    public void ToggleShopButton(bool active)
    {
        // Showing is only attempted when the shop is available and the opened-cat count isn't 9.
        // Otherwise the button keeps its current visibility.
        if (!active)
        {
            ShopButton.SetActive(false);
        }
        else if (Dordevel.Purchasing.Purchaser.Instance.IsShopAvailable() && _controller.GetNumberOfOpenedCats() != 9)
        {
            ShopButton.SetActive(true);
            StartCoroutine(AnimateShopButton());
        }
    }

    public void AccentNavigation(int button, bool add)
    {
    }

    public void AllowMinigames(bool allow)
    {
        _allowMinigames = allow;
    }

    public LocationState GetState()
    {
        return _state;
    }

    /// <summary>
    /// Maps the state to visible controls. WaitingToStart leaves the particles as they are.
    /// WaitingToTake turns the particles on only after a one-second delay, and only if the state
    /// hasn't changed by then.
    /// </summary>
    private void UpdateScene()
    {
        if (_state == LocationState.Idle || _hideForMinigame)
        {
            ButtonTakeResult.SetActive(false);
            ActiveRegionTimer.SetActive(false);
            Particles.SetActive(false);
        }
        else if (_state == LocationState.InProgress)
        {
            ButtonTakeResult.SetActive(false);
            Particles.SetActive(false);
            // The timer's Button component is re-enabled each time the search enters the
            // in-progress state.
            ActiveRegionTimer.GetComponent<Button>().enabled = true;
            ShowButton(ActiveRegionTimer, null);
        }
        else if (_state == LocationState.WaitingToStart)
        {
            ButtonTakeResult.SetActive(false);
            ActiveRegionTimer.SetActive(false);
        }
        else if (_state == LocationState.WaitingToTake)
        {
            ShowButton(ButtonTakeResult, ButtonTakeResultHighlight);
            ButtonTakeResult.SetActive(true);
            ActiveRegionTimer.SetActive(false);
            LeanTween.delayedCall(1f, () => {
                // The delayed callback may fire after the state has moved on or the particles
                // object was destroyed.
                if(_state == LocationState.WaitingToTake && Particles != null && Particles.gameObject != null)
                {
                    Particles.SetActive(true);
                }
            } );
        }
    }

    /// <summary>
    /// An already visible button is left alone. If the button is mid-tween it is only activated.
    /// Otherwise it drops by Screen.height, rises back to its old y over one second, then pulses to
    /// 1.1x and back over another second, and sweeps its highlight three times.
    /// </summary>
    private void ShowButton(GameObject button, GameObject highlight)
    {
        if (button.activeSelf)
        {
            return;
        }
        button.SetActive(true);
        var y0 = 0f;
        if (!LeanTween.isTweening(button))
        {
            PlaySound(button);

            y0 = button.transform.position.y;
            button.transform.position += new Vector3(0, -Screen.height, 0);

            LeanTween.moveY(button, y0, 1f).setEaseInOutQuart().setOnComplete(() => {
                LeanTween.scale(button, Vector3.one * 1.1f, .5f).setEaseInOutExpo();
                LeanTween.scale(button, Vector3.one, .5f).setEaseInOutExpo().setDelay(.5f);

                if (highlight != null)
                {
                    ShowHighlight(highlight, 3);
                }
            });
        }
    }

    /// <summary>
    /// Only the take button and the plain region timer have appear sounds; the tutorial timer
    /// appears silently.
    /// </summary>
    private void PlaySound(GameObject button)
    {
        if(button == ButtonTakeResult)
        {
            ServiceLocator.Instance.MusicController.PlayTakeAppear();
        }
        else if (button == RegionTimer)
        {
            ServiceLocator.Instance.MusicController.PlayTimerAppear();
        }
    }

    /// <summary>
    /// Schedules one sweep every two seconds, each moving the highlight from local x -300 to 300
    /// over 1.8 s. For example, times = 5 starts sweeps at 0, 2, 4, 6 and 8 s. The null check
    /// covers a highlight destroyed before a delayed sweep fires.
    /// </summary>
    private void ShowHighlight(GameObject highlight, int times)
    {
        for (var i = 0; i < times; i++)
        {
            LeanTween.delayedCall(i * 2, () => {
                if (highlight == null)
                {
                    return;
                }
                highlight.transform.localPosition = new Vector3(-300, 0, 0);
                LeanTween.moveLocalX(highlight, 300, 1.8f).setEaseInOutQuint();
            });
        }
    }

    private IEnumerator AnimateSaleButton()
    {
        if (_salesAnimationRunning)
        {
            yield break;
        }
        // Spins the glow one full turn over 4 s, then waits 9 s, repeating until the button is
        // hidden.
        while (SaleButton.activeSelf)
        {
            _salesAnimationRunning = true;
            LeanTween.value(
                SaleLight.gameObject,
                (float v) => {
                    SaleLight.transform.localRotation = Quaternion.Euler(0, 0, v);
                },
                0, 360, 4).setEaseInOutQuart();

            yield return new WaitForSeconds(9);
        }

        _salesAnimationRunning = false;
    }

    private IEnumerator AnimateShopButton()
    {
        if (_shopAnimationRunning)
        {
            yield break;
        }
        while (ShopButton.activeSelf)
        {
            _shopAnimationRunning = true;
            // Each spark's scale is 1 - v² as v goes from -1 to 1, so it grows from 0 to full size
            // at v = 0 and shrinks back to 0. Sparks start 0.2 s apart, and the cycle repeats
            // every 4 s.
            for (var i = 0; i < ShopSparks.Length; i++)
            {
                // A C# for loop shares one variable across iterations, so each closure needs its
                // own copy of the index.
                var safei = i;
                LeanTween.value(
                    ShopSparks[i].gameObject,
                    (float v) => {
                        var scale = 1f - v * v;
                        ShopSparks[safei].transform.localScale = new Vector3(scale, scale, scale);
                    },
                    -1, 1, 1.8f).setDelay(0.2f * i).setEaseInOutQuart();
            }

            yield return new WaitForSeconds(4);
        }

        _shopAnimationRunning = false;
    }

    private void HideButton(GameObject button)
    {
        var v0 = button.transform.position;
        LeanTween.moveY(button, v0.y - Screen.height, 1f).setEaseInOutQuart().setOnComplete(() => {
            button.SetActive(true);
            button.transform.position = v0;
        });
    }

    /// <summary>
    /// The countdown truncates the seconds left and splits them into minutes and seconds. For
    /// example, 125.7 s left becomes 125, which gives 2 and 5, so it shows "02:05". The sale timer
    /// text refreshes whenever a sale is active; once it ends, the button is hidden.
    /// </summary>
    void Update()
    {
        if (_state == LocationState.InProgress && !_isAnimating)
        {
            if(_timer == null)
            {
                GetWorkTimer();
            }
            if(_timer == null)
            {
                return;
            }

            var now = ServiceLocator.Instance.TimeController.GetCurrentTime();
            var secondsLeft = _timer.TimeEnd - now;
            ActiveTimerText.text = _stringBuilder.Append(((int)secondsLeft / 60).ToString("00")).Append(":").Append(((int)secondsLeft % 60).ToString("00")).ToString();
            _stringBuilder.Clear();
        }

        if(ServiceLocator.Instance.SalesController.IsSaleActive())
        {
            SaleTimer.text = ServiceLocator.Instance.SalesController.GetSalesHoursTimeLeft();
        }
        else
        {
            if(SaleButton.activeSelf)
            {
                ToggleSaleButton(false);
            }
        }
    }

    /// <summary>
    /// Reports whether AnimateTimer's sequence is still running, not whether the work timer is.
    /// </summary>
    public bool IsTimerInProgress()
    {
        return _isAnimating;
    }

    /// <summary>
    /// Raises the timer by 60, rolls the shown time from 'from' to 'to' over 2 s, flashes the
    /// difference in minutes, then lowers the timer. 'to' is first reduced by 4, and the closures
    /// use that adjusted value. For example, with from = now+600 and to = now+300, the text runs
    /// from 10:00 to 04:56, and the flash reads (296-600)/60 formatted as "00", which is "-05m".
    /// </summary>
    public void AnimateTimer(double from, double to)
    {
        _isAnimating = true;
        var now = ServiceLocator.Instance.TimeController.GetCurrentTime();
        var timerParent = ActiveTimerText.transform.parent;

        if (_timerY0 == -111)
        {
            _timerY0 = timerParent.position.y;
        }

        to -= 4;
        LeanTween.moveY(timerParent.gameObject, _timerY0 + 60, 1).setEaseInOutQuart().setOnComplete(() => {
            ServiceLocator.Instance.MusicController.PlayClock(false);
            // The value runs from 1 to 0, so the shown time moves linearly from 'from' to 'to'.
            // Negative values leave the previous text in place.
            LeanTween.value(timerParent.gameObject, value => {
                var secondsLeft = to + (from - to) * value - now;
                if (secondsLeft >= 0)
                {
                    ActiveTimerText.text = _stringBuilder.Append(((int)secondsLeft / 60).ToString("00")).Append(":").Append(((int)secondsLeft % 60).ToString("00")).ToString();
                }

                _stringBuilder.Clear();
            }, 1, 0, 2).setEaseInOutExpo().setOnComplete(()=>{
                ServiceLocator.Instance.MusicController.PlayClock(true);
                MinusTimeText.gameObject.SetActive(true);
                MinusTimeText.text = string.Format("{0}m", ((to - from) / 60d).ToString("00"));
                LeanTween.alphaText(MinusTimeText.GetComponent<RectTransform>(), 1, 1f).setOnComplete(() => {
                    LeanTween.alphaText(MinusTimeText.GetComponent<RectTransform>(), 0, 1f).setOnComplete(() => {
                        MinusTimeText.gameObject.SetActive(false);
                    });
                });
                LeanTween.moveY(timerParent.gameObject, _timerY0, 1).setEaseInOutQuart();
                // The flag is cleared as soon as the rewind ends, while the fade and lowering
                // tweens are still running.
                _isAnimating = false;
            });
        });
    }

    public void UpdateProgress(int catsOpened, int catsMax)
    {
        LocationProgressText.text = string.Format("{0}/{1}", catsOpened, catsMax);
        // For example, 3 of 9 cats gives "3/9" and a fill of 0.333.
        LocationProgressFill.fillAmount = (float)catsOpened / (float)catsMax;
    }

    public void ResetTimer()
    {
        _timer = null;
    }

    private void GetWorkTimer()
    {
        _timer = _controller.GetWorkTimer();
    }
}
