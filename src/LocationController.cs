/*
 * Runs one location scene: Start reads the location id, builds the grid, spawns the unlocked
 * regular and special cats into a `_cats` list that the tutorial also holds, and restores any
 * saved search. When every chair holds a cat, StartSearching creates a CatsWorkTimer, and the
 * TimeController calls Handler for both that timer and a repeating CatsMoveTimer that walks idle
 * cats between grid nodes. An expired search turns into a chest waiting to be taken; TakeReward
 * passes the seated cat IDs and rarity to RewardController, and FinishRewards later frees the
 * chairs. A premium chest that arrives during a search sets `_postponedChest` until
 * CheckForPostponedChests restores the search chest. BackToMap and GoToNextLocation cancel tweens,
 * clear the static bubble and cat selections, and unsubscribe Handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel;
using Random = System.Random;

public class LocationController : MonoBehaviour
{
    /// <summary>
    /// Parent transform for every spawned regular and special cat.
    /// </summary>
    public Transform CatsContainer;
    /// <summary>
    /// A search needs a cat in every chair. LoadWork seats the i-th saved cat ID in `Chairs[i]`,
    /// and StartSearching reads the cat IDs in chair order.
    /// </summary>
    public LocationChair[] Chairs;
    /// <summary>
    /// Single chest object shared by the tutorial drop, the search chest and premium chests;
    /// SetChestSkin swaps its Spine data.
    /// </summary>
    public GameObject ChestObject;

    public Transform RewardSlideContainer;

    public PopupChooseChest ChooseChestPopup;
    public MinigamePanel FinishMinigamePopup;

    public PopupSkipChest PopupSkipChest;
    public PopupNewLocation PopupNewLocation;

    public LocationScreen Screens;
    public LocationMap MapScreen;

    public GameObject PoofObject;

    public CollectionBar CatProgressbar;

    public RewardItem CoinsReward;
    public SkeletonDataAsset PremiumSkeleton;
    /// <summary>
    /// Indexed by `rarity - 3` for premium rarities 3 and above, so rarity 3 uses element 0.
    /// </summary>
    public SkeletonDataAsset[] PremiumSaleSkeleton;

    private int _sceneID; // порядковый номер локации

    private Location _location;
    private LocationGrid _grid;
    private Location _locationInfo;
    /// <summary>
    /// Scene component that owns the location UI state, the timer display and the progress bar.
    /// </summary>
    private LocationScene _composer;
    /// <summary>
    /// Same list instance as the one given to LocationTutorial. It holds regular cats followed by
    /// special cats, and Handler, GetLocationCat and GetNumberOfOpenedCats all read it.
    /// </summary>
    private List<LocationCat> _cats;
    /// <summary>
    /// Two slots, one per special cat. They are filled lazily by SpawnSpecialCat and matched by
    /// CatID in GetLocationCat.
    /// </summary>
    private LocationCat[] _specialCat;

    public LocationTutorial LocationTutorial;

    public RewardController RewardController;

    public GameObject BlockGameobject;

    public PopupDailyReward DailyRewardPopup;
    public PopupRateUs RateUsPopup;

    /// <summary>
    /// Set by a chair through SetChairActive. LoadWork also sets it briefly while seating saved
    /// cats and resets it to null afterwards.
    /// </summary>
    public LocationChair ActiveChair { get; private set; }

    /// <summary>
    /// Non-null from StartSearching (or LoadWork) until StopWorkTimer. While it is set,
    /// ChairsStateUpdate and StartSearching do nothing.
    /// </summary>
    private CatsWorkTimer _workTimer;
    private CatsMoveTimer _moveTimer;
    /// <summary>
    /// True during the 3 s skip animation; GetLeftWorkTime reports 0 meanwhile so the display does
    /// not fight the animation.
    /// </summary>
    private bool _skipping;

    /// <summary>
    /// Running minigame instance. While it is non-null, RunMinigame ignores new requests and
    /// MinigameInProgress returns true.
    /// </summary>
    private GameObject _currentMinigame;

    private TutorialController _tutorial;

    /// <summary>
    /// Minigame index recorded by RunMinigame and read later by RunMinigameAgain, OnMinigameEnd,
    /// HideMinigame and FinishMinigame.
    /// </summary>
    private int _minigameIdex;

    /// <summary>
    /// CatID whose bubble started the minigame; FinishMinigame shows the coins at that cat.
    /// </summary>
    private int _minigameCatIndex;

    private int _prespwnCat;

    /// <summary>
    /// Skin names indexed by chest rarity 0 to 2, used for regular chests and for premium chests
    /// below rarity 3.
    /// </summary>
    private string[] _chestsSkinName = {"деревянный сундук", "серебряный сундук", "золотой сундук"};

    /// <summary>
    /// Set by SpawnCat and cleared by TakeReward and GivePremiumChest. ShowFinishedLocationPopup
    /// acts only if a cat was spawned after the last reward.
    /// </summary>
    private bool _spawnedCat;

    /// <summary>
    /// Set only while `_workTimer` is non-null. It blocks Handler's expiry path, StopWorkTimer and
    /// the tail of FinishRewards until CheckForPostponedChests clears it.
    /// </summary>
    private bool _postponedChest;

    public bool HasPostponedChest { get { return _postponedChest; } }

    /// <summary>
    /// Per-instance counters that start at zero with each scene load and are reported in analytics.
    /// </summary>
    private int _sessionMGCount;
    private int _sessionSearchCount;

    /// <summary>
    /// Runs before Start, so the loader knows this controller before the location id is read back
    /// from it.
    /// </summary>
    private void Awake()
    {
        ServiceLocator.Instance.LocationLoader.SetLocationController(this);
        ServiceLocator.Instance.MainCamera.orthographic = true;
    }


    private void Start()
    {
        // The location id comes from the loader that opened this scene; it selects the location
        // data, the rewards and the saved timers.
        _sceneID = ServiceLocator.Instance.LocationLoader.GetLocationId();
        _location = ServiceLocator.Instance.ResourceLoader.GetLocation(_sceneID, 0);

        var scene = SceneManager.GetSceneByName("Location");
        // The scene is made active after a 0.5 s delay rather than immediately.
        StartCoroutine(WaitForSceneLoad(scene));

        RewardController = GetComponent<RewardController>();
        RewardController.Inititialize(this, _sceneID, _location.CatsList);

        _composer = GetComponent<LocationScene>();
        _composer.Initialize(_location);
        _composer.SetSprites();

        // The grid must exist before CreateCats, because each spawn claims a free node.
        _grid = new LocationGrid();
        _grid.InitializeNodes();

        Screens.Initialize(_location);

        // One subscription serves both timer kinds; Handler tells them apart by type.
        ServiceLocator.Instance.TimeController.SubscribeToEvent(Handler);

        ServiceLocator.Instance.MusicController.PlayLocationTheme();

        // Resets the grayscale amount that ShowFade and HideFade animate between 0 and 0.4.
        LocationTutorial.GrayScale.SetFloat("_EffectAmount", 0);

        // Must run before CreateCats and the step checks below: it sets `_tutorial` and creates
        // the `_cats` list that CreateCats fills.
        InitializeTutorial();

        //start tutorial animation

        if (_tutorial.CurrentStep() == 0)
        {
            // At tutorial step 0 the chest falls in with both chairs and the UI hidden, and on
            // landing grants the reward for cats 0 and 1 at rarity 0.
            ChestObject.SetActive(true);
            SetChestSkin(false, 0);

            // The PlayerPrefs flag makes this analytics step fire once per install, even if step 0
            // is replayed.
            if (PlayerPrefs.GetInt("ALOG-Step-0", 0) == 0)
            {
                Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 0 } });

                PlayerPrefs.SetInt("ALOG-Step-0", 1);
            }

            // The chest is raised 13 units and tweens back to its rest Y with a bounce over 1.5 s
            // after a 1 s delay.
            float yStart = ChestObject.transform.localPosition.y;
            ChestObject.transform.localPosition += new Vector3(0, 13f);

            _composer.HideForTutorial(true);
            _composer.LocationProgress.SetActive(false);
            ServiceLocator.Instance.SceneController.HideTopbar();

            Chairs[0].gameObject.SetActive(false);
            Chairs[1].gameObject.SetActive(false);

            LeanTween.moveLocalY(ChestObject, yStart, 1.5f).setDelay(1f).setEaseOutBounce().setOnComplete(() =>
            {
                RewardController.GetReward(0, 1, 0);
            });

            // Ads stay off through the first tutorial reward; FinishRewards (step 3) and
            // StartSearching re-enable them.
            ServiceLocator.Instance.AdsController.DisableAds();
            
        }
        else
        if (_tutorial.CurrentStep() < 3)
        {
            // Steps 1 and 2 keep the tutorial layout but show location progress.
            _composer.HideForTutorial(true);
            _composer.LocationProgress.SetActive(true);
        }

        // create cats
        CreateCats();

        // Runs after CreateCats because it looks cats up by ID to seat them.
        LoadWork();

        // A stored premium chest is granted on load. LoadWork has already run, so an active search
        // makes it postponed.
        if (SPlayerPrefs.HasKey("premiumChest"))
        {
            GivePremiumChest(SPlayerPrefs.GetInt("premiumChest"));
            _composer.HideForTakingReward(true);
            ServiceLocator.Instance.SceneController.ShopInApp.Hide();
        }

        if (_tutorial.CurrentStep() >= 3)
        {
            _composer.SetNavigationButtonsActive(true);
        }

        // No running search, so the chest bubble prompts the player to seat cats.
        if (_workTimer == null)
        {
            LocationTutorial.ShowChestBubble();
        }
    }

    public LocationScene.LocationState GetState()
    {
        return _composer.GetState();
    }

    /// <summary>
    /// Waits 0.5 s before making the scene found by name in Start the active scene.
    /// </summary>
    public IEnumerator WaitForSceneLoad(Scene scene)
    {
        yield return new WaitForSeconds(.5f);
        SceneManager.SetActiveScene(scene);
    }

    /// <summary>
    /// Example: premium with rarity 4 uses `PremiumSaleSkeleton[1]` with the third skin name;
    /// regular with rarity 1 uses the location's chest skeleton with `_chestsSkinName[1]`.
    /// </summary>
    private void SetChestSkin(bool premium, int rarity)
    {
        var skin = ChestObject.GetComponent<SkeletonAnimation>();
        if (premium)
        {
            if (rarity < 3)
            {
                skin.skeletonDataAsset = PremiumSkeleton;
                skin.initialSkinName = _chestsSkinName[rarity];
            }
            else
            {
                skin.skeletonDataAsset = PremiumSaleSkeleton[rarity - 3];
                skin.initialSkinName = "золотой сундук";
            }
        }
        else
        {
            skin.skeletonDataAsset = _location.ChestSkelton;
            skin.initialSkinName = _chestsSkinName[rarity];
        }

        // Rebuilds the skeleton so the new data asset and skin take effect.
        skin.Initialize(true);
    }

    private void InitializeTutorial()
    {
        _tutorial = ServiceLocator.Instance.TutorialController;
        LocationTutorial = GetComponent<LocationTutorial>();
        // Creates `_cats` here, so the tutorial and this controller share one list.
        LocationTutorial.Initialize(_cats = new List<LocationCat>(), Chairs);
        LocationTutorial.StartTutorialEvent();
        // A move timer saved with the others comes back on a restart; it is stopped so one timer paces the cats.
        ServiceLocator.Instance.TimeController.GetTimers().ForEach(t => { if (t is CatsMoveTimer) t.Stop(); });
        // Fires Handler after 5 s; Handler resets it each time, so it keeps repeating until
        // Unsubscribe stops it.
        _moveTimer = ServiceLocator.Instance.TimeController
            .CreateTimer<CatsMoveTimer>(5f);
    }

    /// <summary>
    /// Locked cats are skipped unless the profile has unlocked them. Because SpawnCat appends once
    /// its index passes the count, list positions can differ from IDs: with cats 0 to 2 and 5 open,
    /// cat 5 lands at position 3.
    /// </summary>
    private void CreateCats()
    {
        // The list handed to the tutorial is filled here.
        _cats.Clear();

        for (var i = 0; i < _location.CatsList.Length; i++)
        {
            if(_location.CatsList[i].IsLocked && !ServiceLocator.Instance.Profile.IsCatUnlocked(_sceneID, i))
                continue;

            SpawnCat(i);
        }

        // Special cats are spawned after the regular ones, so they sit at the end of `_cats`.
        SpawnSpecialCat();

    }

    /// <summary>
    /// Can be called again, from SpawnNewCat. Only unlocked slots that are still empty get a cat,
    /// and nothing spawns while SalesController is absent.
    /// </summary>
    private void SpawnSpecialCat()
    {
        if (_specialCat == null)
        {
            _specialCat = new LocationCat[2];
        }

        for (var i = 0; i < 2; i++)
        {
            if(!ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(i))continue;
        
            if(ServiceLocator.Instance.SalesController == null) continue;
            if(_specialCat[i] != null) continue;

             // The free node is picked before the cat exists and is occupied right after it joins
             // `_cats`.
             var gridIndex = _grid.GetFreeNode(_cats);
             var cat = ServiceLocator.Instance.SalesController.SpecialCats[i];

             _specialCat[i] = Instantiate(cat.CatPrefab, Constants.VectorZero, Constants.IdentityQuaternion)
                 .GetComponent<LocationCat>();
             _specialCat[i].transform.SetParent(CatsContainer);
             _specialCat[i].Initialize(this, cat, (Vector2) _grid.GetNode(gridIndex));
             _cats.Add(_specialCat[i]);
             _grid.OccupyNode(gridIndex);
             _specialCat[i].SetNodeIndex(gridIndex);
        
             // Progress counts regular cats only, because GetNumberOfOpenedCats subtracts unlocked
             // special cats.
             _composer.UpdateProgress(GetNumberOfOpenedCats(), _location.CatsList.Length);
        }


    }

    /// <summary>
    /// Restores a search saved before the scene was closed. It finds the CatsWorkTimer for this
    /// location among the TimeController's timers and reseats its cats in chair order.
    /// </summary>
    private void LoadWork()
    {
        if (ServiceLocator.Instance.Profile.IsLocationInProgress(_sceneID))
        {
            _workTimer =
                (CatsWorkTimer)
                    ServiceLocator.Instance.TimeController.GetTimers()
                        .Find(
                            timer => timer.GetType() == typeof(CatsWorkTimer) && ((CatsWorkTimer)timer).LocationID == _sceneID);

            int[] cats = _workTimer.CatsID;

            for (int i = 0; i < cats.Length; i++)
            {
                var cat = GetLocationCat(cats[i]);
                ActiveChair = Chairs[i];
                cat.SitInChair(ActiveChair);

                // A seated cat no longer needs its grid node, so the node is freed for wandering
                // cats.
                _grid.LeaveNode(cat.GetNodeIndex());

                cat.Work();
            }

            ActiveChair = null;

            ChestObject.SetActive(true);

            // Logs video availability only for rarity above 0, past tutorial step 2, a loaded
            // rewarded video, and a search not ended over 60 s ago. With now = 1000 and TimeEnd =
            // 950, 950 > 940, so it logs.
            if (_workTimer.ChestRarity > 0 && _tutorial.CurrentStep() > 2 && _workTimer.TimeEnd > ServiceLocator.Instance.TimeController.GetCurrentTime() - 60 && DordevelLocator.getPlugin().IsRewardedVideoLoaded)
            {
                Amplitude.Instance.logEvent("Video_Availiable", new Dictionary<string, object>
                {
                    { "chestLevel", _workTimer.ChestRarity}
                });
            }


            SetChestSkin(false, _workTimer.ChestRarity);
            _composer.SetState(LocationScene.LocationState.InProgress);

            // The search expired while the scene was closed, so Handler runs now to switch to the
            // waiting chest without waiting for a timer tick.
            if (_workTimer.TimeEnd < ServiceLocator.Instance.TimeController.GetCurrentTime())
            {
                Handler(_workTimer);
            }
        }
    }

    public void ShowCollection()
    {
        LocationTutorial.OpenCollectionsEvent();
        _composer.AccentNavigation(2, false);
    }

    /// <summary>
    /// Fades in over 2 s: the overlay alpha reaches 0.8 and the grayscale reaches 0.4 at `val` = 1.
    /// </summary>
    public void ShowFade()
    {
        LeanTween.value(gameObject, (float val) =>
        {
            LocationTutorial.BlackFade.gameObject.SetActive(true);
            LocationTutorial.BlackFade.color = new Color(33 / 255f, 74 / 255f, 133 / 255f, val * 0.8f);
            LocationTutorial.GrayScale.SetFloat("_EffectAmount", val * 0.4f);
        }, 0f, 1.0f, 2f).setEaseInCubic();
    }

    /// <summary>
    /// Reverses ShowFade and turns the overlay off only on completion, so the tween can still write
    /// its color until the end.
    /// </summary>
    public void HideFade()
    {
        LeanTween.value(gameObject, (val) =>
        {
            LocationTutorial.BlackFade.color = new Color(33 / 255f, 74 / 255f, 133 / 255f, val * 0.8f);
            LocationTutorial.GrayScale.SetFloat("_EffectAmount", val * 0.4f);
        }, 1f, 0f, 2f).setEaseInCubic().setOnComplete(() =>
        {
            LocationTutorial.BlackFade.gameObject.SetActive(false);
        });
    }


    public void SetChairActive(LocationChair chair)
    {
        ActiveChair = chair;
    }

    /// <summary>
    /// Clears only when the same chair is the active one, so a late release from another chair
    /// keeps the current selection.
    /// </summary>
    public void SetChairInactive(LocationChair chair)
    {
        if (ActiveChair == chair)
        {
            ActiveChair = null;
        }
    }

    /// <summary>
    /// Special cat IDs are matched first; any other ID is used directly as a position in `_cats`,
    /// and a position at or past Count returns null.
    /// </summary>
    public LocationCat GetLocationCat(int index)
    {
        if (index == ServiceLocator.Instance.SalesController.SpecialCats[0].CatID)
        {
            return _specialCat[0];
        }
        if (index == ServiceLocator.Instance.SalesController.SpecialCats[1].CatID)
        {
            return _specialCat[1];
        }

        if(index >= _cats.Count) return null;

        return _cats[index];
    }

    /// <summary>
    /// Runs only with no search and the final reward slide finished. Full chairs with the shop
    /// closed lead to the chest picker (or the tutorial chest popup in steps 0 and 1); otherwise
    /// the prompt returns and the pickers close.
    /// </summary>
    public void ChairsStateUpdate()
    {
        if(_workTimer != null)return;
        if(!RewardController.FinalSlide.Finished) return;

        if (CheckChairs())
        {
            if (ServiceLocator.Instance.SceneController.ShopInApp.gameObject.activeSelf)
                return;
            _composer.SetState(LocationScene.LocationState.WaitingToStart);
            LocationTutorial.HideChestBubble();
            if (_tutorial.CurrentStep() > 1)
            {
                ShowChestsChoosePopup();
            }
            else
            {
                LocationTutorial.ShowChestPopup();
            }
        }
        else
        {
            LocationTutorial.ShowChestBubble();
            LocationTutorial.HideChestPopups();
            ChooseChestPopup.Hide();
        }
    }

    void Update()
    {
        _grid.Update();
    }

    public void HideSalesButton()
    {
        _composer.ToggleSaleButton(false);
    }

    /// <summary>
    /// The tutorial event and the finished-location check always run. With a postponed chest or an
    /// active search it stops there, leaving chairs seated.
    /// </summary>
    public void FinishRewards()
    {
        LocationTutorial.FinishRewardEvent();

        ShowFinishedLocationPopup();

        if(_postponedChest || _workTimer != null) return;

        // Each call logs the first of steps 1, 2 and 3 not yet recorded, so three reward
        // completions log steps 1, 2 and 3 in order.
        if (PlayerPrefs.GetInt("ALOG-Step-1", 0) == 0)
        {
            Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 1 } });
            PlayerPrefs.SetInt("ALOG-Step-1", 1);
        }
        else if (PlayerPrefs.GetInt("ALOG-Step-2", 0) == 0)
        {
            Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 2 } });
            PlayerPrefs.SetInt("ALOG-Step-2", 1);
        }
        else if (PlayerPrefs.GetInt("ALOG-Step-3", 0) == 0)
        {
            // Step 3 also schedules the sales popup 3 s later and re-enables the ads disabled for
            // step 0.
            LeanTween.delayedCall(3, () =>
            {
                ServiceLocator.Instance.SalesController.ShowPopup();
            });

            Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 3 } });
            PlayerPrefs.SetInt("ALOG-Step-3", 1);

            ServiceLocator.Instance.AdsController.ReenableAds();
        }

        if (_tutorial.CurrentStep() > 2)
        {
            _composer.HideForTakingReward(false);
        }

        ServiceLocator.Instance.SceneController.EnableTopbar();
        FreeChairs();

        RateUsPopup.Show();
    }

    /// <summary>
    /// For each occupied chair, a free node is chosen, the cat leaves the chair and walks there,
    /// and the chair is emptied. Empty chairs are skipped.
    /// </summary>
    public void FreeChairs()
    {
        for (var i = 0; i < Chairs.Length; i++)
        {
            if(Chairs[i].GetCat() == null)continue;

            var catIndex = Chairs[i].GetCat().CatID;
            var cat = GetLocationCat(catIndex);

            var newNode = _grid.GetFreeNode(_cats);
       
            cat.LeaveChair();

            _grid.OccupyNode(newNode);
            cat.MoveTo(_grid.GetNode(newNode), newNode);

            Chairs[i].SetCat(null);
        }
    }

    public void FinishShowingRewards()
    {
        if (_tutorial.CurrentStep() > 2)
        {
            _composer.HideForTakingReward(false);
        }
    }

    /// <summary>
    /// Fires only when cat 8 of this location is unlocked and a cat was spawned since the last
    /// reward. Location 3 shows the finish placeholder; any other offers location `_sceneID + 1`
    /// and starts a sale.
    /// </summary>
    void ShowFinishedLocationPopup()
    {
        if(ServiceLocator.Instance.Profile.IsCatUnlocked(_sceneID,8) && _spawnedCat)
        {
            if (_sceneID == 3)
            {
                ServiceLocator.Instance.SceneController.HideTopbar();
                Screens.ShowFinishPlaceholder();
            }
            else
            {
                _composer.ToggleShopButton(false);

                PopupNewLocation.Show(_sceneID+1);

                ServiceLocator.Instance.SalesController.StartNewSale();
            }
        }
    }
    

    /// <summary>
    /// Restores the search chest after a premium chest. `_workTimer` is still set here, because the
    /// flag is raised only with a timer and StopWorkTimer refuses to clear it while the flag is up.
    /// </summary>
    public void CheckForPostponedChests()
    {
        if (_postponedChest)
        {
            _postponedChest = false;

            _composer.ActiveRegionTimer.SetActive(true);
            ChestObject.SetActive(true);
            SetChestSkin(false, _workTimer.ChestRarity);
            return;
        }
    }

    /// <summary>
    /// Marks the location free before saving timers, so the saved profile and timers agree.
    /// </summary>
    public void StopWorkTimer()
    {
        if (_postponedChest) return;

        if (_workTimer == null) return;

        _workTimer.Stop();
        _workTimer = null;
        ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, false);
        ServiceLocator.Instance.Profile.SaveTimers();
    }

    /// <summary>
    /// Tutorial steps 8 to 11 always report false, before the tutorial event. Otherwise every chair
    /// must hold a cat; an empty Chairs array yields true.
    /// </summary>
    private bool CheckChairs()
    {
        bool chairsTaken = true;

        if (_tutorial.CurrentStep() >= 8 && _tutorial.CurrentStep() < 12)
        {
            return false;
        }

        for (int i = 0; i < Chairs.Length; i++)
        {
            chairsTaken = chairsTaken && Chairs[i].GetCat() != null;

            if (!chairsTaken)
                break;
        }

        LocationTutorial.ChairsCheckedEvent(chairsTaken);

        return chairsTaken;
    }

    /// <summary>
    /// Handles both subscribed timers: a CatsMoveTimer moves one idle cat, and a CatsWorkTimer for
    /// this location turns an expired search into a waiting chest.
    /// </summary>
    private void Handler(TimerObject timer)
    {
        var moveTimer = timer as CatsMoveTimer;

        if (moveTimer != null)
        {
            // With no cats the move timer retries after 15 s instead of the usual 5 s.
            if (_cats.Count == 0)
            {
                moveTimer.ResetTimer(15f);
                return;
            }

            // Starts at a random cat. If that cat is busy, the loop scans forward with
            // wrap-around: with 4 cats starting at 2, it checks 3, 0, 1, then 2.
            int catIndex = UnityEngine.Random.Range(0, _cats.Count);

            if (_cats[catIndex].IsBusy())
            {
                if (_cats[catIndex].IsWorking())
                {
                    // A busy cat that is working gets Work called again before the scan looks for
                    // another cat.
                    _cats[catIndex].Work();
                }

                bool idleCatsExist = false;

                for (int i = 0; i < _cats.Count; i++)
                {
                    catIndex = (catIndex + 1) % _cats.Count;
                    idleCatsExist = !_cats[catIndex].IsBusy();

                    if (idleCatsExist) break;
                }

                if (!idleCatsExist)
                {
                    moveTimer.ResetTimer(5f);
                    return;
                }
            }

            // The new node is taken before the old one is released, then the cat walks to it.
            var newIndex = _grid.GetFreeNode(_cats);

            _grid.OccupyNode(newIndex);
            _grid.LeaveNode(_cats[catIndex].GetNodeIndex());

            _cats[catIndex].MoveTo(_grid.GetNode(newIndex), newIndex);
            
            moveTimer.ResetTimer(5f);
            return;
        }

        var workTimer = timer as CatsWorkTimer;

        if (workTimer != null && workTimer.LocationID == _sceneID)
        {
            // A chest already taken is left alone until StopWorkTimer clears the timer.
            if (workTimer.IsTaken)
                return;

            // After Wait, later calls only refresh the waiting UI. The composer check covers calls
            // that arrive after the scene objects are gone.
            if (workTimer.IsWaiting)
            {
                if (_composer == null || _composer.gameObject == null) return;
                _composer.SetState(LocationScene.LocationState.WaitingToTake);
                _composer.ResetTimer();
                return;
            }

            // A premium chest on screen defers the expiry; the next call after the flag clears
            // handles it.
            if (_postponedChest) return;

            _composer.SetState(LocationScene.LocationState.WaitingToTake);
            _composer.ResetTimer();

            // Expiry path: stops every seated cat, hides the minigame bubble, puts the timer into
            // its waiting state and saves.
            for (int i = 0; i < workTimer.CatsID.Length; i++)
            {
                var catID = workTimer.CatsID[i];
                GetLocationCat(catID).StopWork();
            }

            if (CatMinigameBubble.CurrentShownBubble != null)
                CatMinigameBubble.CurrentShownBubble.Hide();

            ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, true);
            workTimer.Wait();
                
            ServiceLocator.Instance.Profile.SaveTimers();
        }
    }

    public void ShowMap()
    {
        MapScreen.Show(_sceneID);
        _composer.HideForMap(true);
        LocationTutorial.AnimateMap(false);
    }

    public void HideMap()
    {
        MapScreen.Hide();
        _composer.HideForMap(false);
        LocationTutorial.ShowTutorialComic();
    }

    public void FreeGridNode(int node)
    {
        _grid.LeaveNode(node);
    }

    /// <summary>
    /// CloseLocation gets -1 here, while GoToNextLocation passes `_sceneID + 1`.
    /// </summary>
    public void BackToMap()
    {
        LeanTween.cancelAll();

        LocationTutorial.BackToMapEvent();

        ServiceLocator.Instance.LocationLoader.CloseLocation(-1);

        if (CatChestBubble.CurrentShownBubble != null)
            CatChestBubble.CurrentShownBubble.Hide();

        // Static references outlive the scene, so they are cleared before leaving.
        CatChestBubble.CurrentShownBubble = null;
        CatMinigameBubble.CurrentShownBubble = null;

        LocationCat.SelectedLocationCat = null;

        // Logs the count before incrementing: the first map visit logs 0 and stores 1.
        var mapShows = PlayerPrefs.GetInt("WorldMap", 0);
        PlayerPrefs.SetInt("WorldMap", mapShows+1);
        Amplitude.Instance.logEvent("WorldMap", new Dictionary<string, object>() { { "num", mapShows } });

        Unsubscribe();
    }

    public void GoToNextLocation()
    {
        LeanTween.cancelAll();

        LocationTutorial.BackToMapEvent();

        ServiceLocator.Instance.LocationLoader.CloseLocation(_sceneID+1);

        if (CatChestBubble.CurrentShownBubble != null)
            CatChestBubble.CurrentShownBubble.Hide();

        CatChestBubble.CurrentShownBubble = null;
        CatMinigameBubble.CurrentShownBubble = null;

        LocationCat.SelectedLocationCat = null;

        Unsubscribe();
    }

    public void UpdateLocationObjects()
    {
        _composer.SetSprites();
    }

    public void ShowKing()
    {
        _composer.AccentNavigation(1, false);
        LocationTutorial.OpenKingEvent();
    }

    /// <summary>
    /// Stops the move timer as well; InitializeTutorial creates a new one on the next Start.
    /// </summary>
    private void Unsubscribe()
    {
        ServiceLocator.Instance.TimeController.Unsubscribe(Handler);

        if (_moveTimer != null)
            _moveTimer.Stop();
    }

    /// <summary>
    /// IDs of 10 and above go to SpawnSpecialCat, without the poof and progress effects.
    /// </summary>
    public void SpawnNewCat(int catId)
    {
        if (catId >= 10)
        {
            SpawnSpecialCat();
            return;
        }

        SpawnCat(catId);
        // SpawnCat inserts the cat at its index, or adds it last.
        catId = Mathf.Min(catId, _cats.Count - 1);
        var poof= Instantiate(PoofObject,Vector3.zero, Quaternion.identity);
        // Parented without keeping world position, so the local offset places the poof relative to
        // the new cat.
        poof.transform.SetParent(_cats[catId].transform,false);
        poof.transform.localPosition = new Vector3(-0.323f,0.71f,0);
        ServiceLocator.Instance.MusicController.PlaySpawnNewCat();
        LeanTween.delayedCall(2f,() =>
        {
            poof.SetActive(false);
            
        });
        
        // Pulses the progress bar to 1.2× over 0.8 s, then back to 1× over 0.8 s.
        LeanTween.scale(_composer.LocationProgress, Vector3.one*1.2f, 0.8f).setEaseInOutQuad().setOnComplete(() =>
        {
            LeanTween.scale(_composer.LocationProgress, Vector3.one, 0.8f).setEaseInOutQuad();
            
        });
    }

    /// <summary>
    /// Inserts at position `cat` when that is inside the list and appends otherwise, then claims
    /// the grid node picked before instantiation.
    /// </summary>
    public void SpawnCat(int cat)
    {
        var gridIndex = _grid.GetFreeNode(_cats);
           
        LocationCat locationCat = Instantiate(_location.CatsList[cat].CatPrefab, Constants.VectorZero, Constants.IdentityQuaternion)
            .GetComponent<LocationCat>();
        locationCat.transform.SetParent(CatsContainer);
        locationCat.Initialize(this, _location.CatsList[cat], (Vector2)_grid.GetNode(gridIndex));

        if (cat < _cats.Count)
        {
            _cats.Insert(cat, locationCat);
        }
        else
        {
            _cats.Add(locationCat);
        }

        _grid.OccupyNode(gridIndex);
        locationCat.SetNodeIndex(gridIndex);

        _spawnedCat = true;
            
        _composer.UpdateProgress(GetNumberOfOpenedCats(), _location.CatsList.Length);
        // With nine regular cats open, ads are disabled; the same count of 9 gates
        // GivePremiumChest.
        if (GetNumberOfOpenedCats() == 9)
        {
            ServiceLocator.Instance.AdsController.DisableAds();
        }
        
    }

    public void ShowChestsChoosePopup()
    {
        ChooseChestPopup.Show();
    }

    /// <summary>
    /// Ignored while a search exists. Every chair must hold a cat, because each chair's CatID is
    /// read directly.
    /// </summary>
    public void StartSearching(int rare)
    {
        if (_workTimer == null)
        {
            // Tutorial progress follows SearchTimes: at 1, step 0 finishes and step 1 starts; at
            // 2, step 1 finishes and step 2 starts.
            if (_tutorial.SearchTimes() == 1)
            {
                _tutorial.FinishStep(0);
                _tutorial.StartStep(1);
            }
            if (_tutorial.SearchTimes() == 2)
            {
                _tutorial.FinishStep(1);
                _tutorial.StartStep(2);
            }

            var catsIndexes = new int[Chairs.Length];

            for (var i = 0; i < catsIndexes.Length; i++)
            {
                catsIndexes[i] = Chairs[i].GetCat().CatID;
                GetLocationCat(catsIndexes[i]).Work();
            }

            // The timer stores the location, the cat IDs in chair order and the rarity; LoadWork,
            // TakeReward and Handler read them back.
            _workTimer = ServiceLocator.Instance.TimeController
                .CreateTimer<CatsWorkTimer>(GetSearchLength(rare), _sceneID, catsIndexes, rare);


            _composer.SetState(LocationScene.LocationState.InProgress);
            ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, true);
            ServiceLocator.Instance.Profile.SaveTimers();

            _sessionSearchCount++;

            LocationTutorial.StartSearchEvent();

            Amplitude.Instance.logEvent("Search_Start", new Dictionary<string, object>()
            {
                {"numForGame",_tutorial.SearchTimes()},
                {"numForSession",_sessionSearchCount},
                {"playerMoney",ServiceLocator.Instance.Profile.CurrentMoney()},
                {"chestLevel", rare}
            });

            if (_tutorial.CurrentStep() > 2 && rare > 0 && DordevelLocator.getPlugin().IsRewardedVideoLoaded)
            {
                Amplitude.Instance.logEvent("Video_Availiable", new Dictionary<string, object>
                {
                    { "chestLevel", rare }
                });
            }

            ChestObject.SetActive(true);
            SetChestSkin(false ,rare);

            float y = ChestObject.transform.localPosition.y;
            // The chest starts 5 units right and 13 up; the Y tween (1.5 s, bounce) and the X
            // tween to 0.16 (0.8 s) run together.
            ChestObject.transform.localPosition += new Vector3(5.0f, 13f);

            // Shows a bubble on the first cat in the list that is not working.
            for (var i = 0; i < _cats.Count; i++)
            {
                if (!_cats[i].IsWorking())
                {
                    _cats[i].ShowBubble();
                    break;
                }
            }

            LeanTween.moveLocalY(ChestObject, y, 1.5f).setEaseOutBounce();
            LeanTween.moveLocalX(ChestObject, 0.16f, 0.8f).setEaseOutQuad();

            AddNotification();

            ServiceLocator.Instance.MusicController.PlayClick();

            ServiceLocator.Instance.AdsController.ReenableAds();
        }
    }

    /// <summary>
    /// Subtracts one for each unlocked special cat, since SpawnSpecialCat adds those to `_cats`: 9
    /// entries with one special unlocked gives 8.
    /// </summary>
    public int GetNumberOfOpenedCats()
    {
        int catsLength = _cats.Count;

        if (ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(0)) catsLength--;

        if (ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(1)) catsLength--;

        return catsLength;
    }

    /// <summary>
    /// Returns seconds: 10 for the first search, 60 for the second, then the chest's time × 60, so
    /// a time of 30 gives 1800 s.
    /// </summary>
    private int GetSearchLength(int rarity)
    {
        if (_tutorial.SearchTimes() <= 1)
        {
            return 10;
        }
        if (_tutorial.SearchTimes() == 2)
        {
            return 60;
        }
        return StaticValues.GetChestInfo(rarity).Time* 60;
    }

    /// <summary>
    /// Rewards the first two seated cat IDs at the timer's rarity and marks the timer taken. The
    /// timer itself stays until StopWorkTimer.
    /// </summary>
    public void TakeReward()
    {
        LocationTutorial.TakeRewardEvent();

        if (_workTimer != null)
        {
            RewardController.GetReward(_workTimer.CatsID[0], _workTimer.CatsID[1], _workTimer.ChestRarity);
            _workTimer.Take();
        }

        _composer.SetState(LocationScene.LocationState.Idle);

        if (_tutorial.CurrentStep() > 2)
        {
            _composer.HideForTakingReward(true);
        }

        // Clearing the flag means the finished-location popup needs a new cat spawned after this
        // reward.
        _spawnedCat = false;
        ServiceLocator.Instance.SceneController.DisableTopbar();
        ServiceLocator.Instance.Profile.SaveProfile();
        ServiceLocator.Instance.Profile.SaveTimers();
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    /// <summary>
    /// Records which minigame and cat to use and shows the intro UI; RunMinigameAgain creates the
    /// actual minigame.
    /// </summary>
    public void RunMinigame(int index, int catIndex)
    {
        if (_currentMinigame != null) return;

        var info = _location.Minigames[index];
        _composer.HideForMiniGame(true, info);

        _minigameIdex = index;
        _minigameCatIndex = catIndex;

        ServiceLocator.Instance.MusicController.PlayClick();
    }

    public bool MinigameInProgress()
    {
        return _currentMinigame != null;
    }

    /// <summary>
    /// With the help panel open, only that panel closes. Otherwise the running minigame is
    /// destroyed and the location music resumes.
    /// </summary>
    public void HideMinigame()
    {
        if (_composer.HelpMinigames.activeSelf)
        {
            _composer.MinigameTutorial.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            ServiceLocator.Instance.MusicController.PlayLocationTheme();

            _currentMinigame.SetActive(false);
            Destroy(_currentMinigame);
            _composer.HideForMiniGame(false, null);
            _currentMinigame = null;

            Amplitude.Instance.logEvent("Minigame_Back", new Dictionary<string, object>
            {
                { "Type", _location.Minigames[_minigameIdex].NameRussian },
                { "PlayerMoney",ServiceLocator.Instance.Profile.CurrentMoney()}
            });
        }
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    public void HideMinigamePopup()
    {
        _composer.HideForMiniGame(false, null);
    }

    /// <summary>
    /// Creates the minigame and registers OnMinigameEnd as its completion callback. Step 4 is
    /// logged once per install.
    /// </summary>
    public void RunMinigameAgain()
    {
        var info = _location.Minigames[_minigameIdex];
        _currentMinigame = Instantiate(info.MinigameObject);
        _currentMinigame.GetComponent<IMinigame>().Show(OnMinigameEnd);
        _composer.HideForMiniGame(true, null);

        LocationTutorial.StartMinigameEvent();

        ServiceLocator.Instance.MusicController.PlayStartMinigame();
        ServiceLocator.Instance.MusicController.PlayBonus();
        ServiceLocator.Instance.MusicController.Minigame.PlayToggleBonus(true);

        if (PlayerPrefs.GetInt("ALOG-Step-4", 0) == 0)
        {
            Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 4 } });
            PlayerPrefs.SetInt("ALOG-Step-4", 1);
        }

       

        Amplitude.Instance.logEvent("Minigame_Start", new Dictionary<string, object>()
        {
            {"Name",_location.Minigames[_minigameIdex].NameRussian },
            { "PlayerMoney",ServiceLocator.Instance.Profile.CurrentMoney()},
            { "numForSession",_sessionMGCount},
            { "numForGame",PlayerPrefs.GetInt("Total Minigame Play Times",0)}
        });
    }

    public string GetLocationStepSound()
    {
        return _location.SoundFileName;
    }

    /// <summary>
    /// Shows the result popup but keeps `_currentMinigame`; FinishMinigame destroys it and pays
    /// out.
    /// </summary>
    private void OnMinigameEnd(int reward)
    {
        _composer.HideForMiniGame(false, null);

        FinishMinigamePopup.Show(reward, _location.Minigames[_minigameIdex]);
    }

    /// <summary>
    /// Coins appear at (0, 2) with a start offset of (0, -2) before moving off.
    /// </summary>
    public void CreateCoinsReward(int amount)
    {
        var reward = Instantiate(CoinsReward);
        reward.transform.position = new Vector3(0,2f,0);
        reward.Create(amount, null);
        reward.Show(0, -2f);
        reward.MoveTo();
    }

    public void FinishMinigame(int reward)
    {
        var cat = GetLocationCat(_minigameCatIndex);
        // Coins are shown only for a positive reward, starting at the cat that launched the
        // minigame.
        if (reward > 0)
        {
            var r = Instantiate(CoinsReward);
            r.transform.position = new Vector3(0,2f,0);
            r.Create(reward, null);
            r.Show(cat.transform.localPosition.x, cat.transform.localPosition.y);
            r.MoveTo();
        }

        if (PlayerPrefs.GetInt("ALOG-Step-5", 0) == 0)
        {
            Amplitude.Instance.logEvent("Tutorial_Step", new Dictionary<string, object>() { { "step", 5 } });
            PlayerPrefs.SetInt("ALOG-Step-5", 1);
        }

        _currentMinigame.SetActive(false);
        Destroy(_currentMinigame);
        _currentMinigame = null;

        ServiceLocator.Instance.MusicController.Minigame.PlayToggleBonus(false);
        ServiceLocator.Instance.MusicController.PlayLocationTheme();

        // The total play count persists across sessions, while `_sessionMGCount` counts only this
        // scene instance.
        var mgAmount = PlayerPrefs.GetInt("Total Minigame Play Times", 0);
        PlayerPrefs.SetInt("Total Minigame Play Times", mgAmount + 1);
        _sessionMGCount++;


        Amplitude.Instance.logEvent("Minigame_Finished", new Dictionary<string, object>()
        {
            { "Type", _location.Minigames[_minigameIdex].NameRussian },
            { "PlayerMoney", ServiceLocator.Instance.Profile.CurrentMoney() + reward }
        });
    }

    /// <summary>
    /// No skip popup while the composer's timer animation is running.
    /// </summary>
    public void ShowSkipPopup()
    {
        if (_composer.IsTimerInProgress())
            return;

        PopupSkipChest.Show(_workTimer);
    }

    /// <summary>
    /// After a completed video the new end time is animated at once but committed 3 s later. With
    /// TimeEnd = 5000 the result is 3200.
    /// </summary>
    public void SkipBreeding()
    {
        DordevelLocator.getPlugin().ShowRewardedVideoAd(result =>
        {
            if (result)
            {
                _skipping = true;
                // The skip always removes 1800 s (30 min) from TimeEnd, whatever time remains.
                var newTimeEnd = _workTimer.TimeEnd - 1800d;
                _composer.AnimateTimer(_workTimer.TimeEnd, newTimeEnd);

                LeanTween.delayedCall(3f, () =>
                {
                    _skipping = false;
                    _workTimer.TimeEnd = newTimeEnd;
                    ServiceLocator.Instance.Profile.SaveTimers();

                    if (_workTimer.TimeEnd > ServiceLocator.Instance.TimeController.GetCurrentTime() &&
                        DordevelLocator.getPlugin().IsRewardedVideoLoaded)
                    {
                        Amplitude.Instance.logEvent("Video_Availiable", new Dictionary<string, object>
                        {
                            { "chestLevel", _workTimer.ChestRarity}
                        });
                    }

                    CancelNotification();
                });

                Amplitude.Instance.logEvent("Video_Shown", new Dictionary<string, object>
                {
                    { "chestLevel", _workTimer.ChestRarity}
                });

                LocationTutorial.SkipBreedingEvent();
            }
            else
            {
                Amplitude.Instance.logEvent("Video_Failed", new Dictionary<string, object>
                {
                    { "chestLevel", _workTimer.ChestRarity}
                });
            }
        });
    }

    public int GetLeftWorkTime()
    {
        if (_workTimer == null) return 0;
        if (_skipping) return 0;
        // Whole seconds left, truncated: TimeEnd 1000.7 with now 990 gives 10. It can be negative
        // after expiry.
        return (int)(_workTimer.TimeEnd - ServiceLocator.Instance.TimeController.GetCurrentTime());
    }

    public TimerObject GetWorkTimer()
    {
        return _workTimer;
    }

    /// <summary>
    /// With nine regular cats open and a rarity below 3, the chest is granted only if every
    /// location has cat 8 unlocked; otherwise it returns.
    /// </summary>
    public void GivePremiumChest(int rarity)
    {
        if (GetNumberOfOpenedCats() == 9 && rarity < 3)
        {
            for (var i = 0; i < ServiceLocator.Instance.Profile.NumberOfLocations(); i++)
            {
                if(!ServiceLocator.Instance.Profile.IsCatUnlocked(i, 8))
                    return;
            }        
        }

        // A running search is kept but hidden; its chest returns through CheckForPostponedChests.
        if (_workTimer != null)
        {
            _postponedChest = true;
            _composer.ActiveRegionTimer.SetActive(false);
        }

        ChestObject.SetActive(true);
        SetChestSkin(true, rarity);

        _spawnedCat = false;

        float y = ChestObject.transform.localPosition.y;
        ChestObject.transform.localPosition += new Vector3(0, 13f);

        if (CatChestBubble.CurrentShownBubble != null)
            CatChestBubble.CurrentShownBubble.Hide();

        if (CatMinigameBubble.CurrentShownBubble != null)
            CatMinigameBubble.CurrentShownBubble.Hide();

        _composer.HideForTakingReward(true);

        // Same drop as the tutorial chest: up 13 units, 1 s delay, 1.5 s bounce, then the premium
        // reward.
        LeanTween.moveLocalY(ChestObject, y, 1.5f).setDelay(1f).setEaseOutBounce().setOnComplete(() =>
        {
            RewardController.GetPremiumReward(rarity);
        });
    }

    private void AddNotification()
    {

    }

    void CancelNotification()
    {

    }
}
