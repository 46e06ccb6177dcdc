/*
 * One reward on the reward screen, either coins or a cat, that flies in, parks in its slot and
 * pays out on a tap. The expected call order is Create, then Show, then AddRewardToList, then
 * MoveTo. Create stores the amount and cat. Show flies the item from a start point to screen
 * center. AddRewardToList registers it with the location's RewardController. MoveTo sends it back
 * to its pre-Show position and keeps it bobbing. TakeReward credits the profile and animates
 * flying coin or cat copies, destroying the item when its counter runs out.
 */
using Spine.Unity;
using UnityEngine;

public class RewardItem : MonoBehaviour
{
    public TextMesh Amount;
    public SkeletonAnimation CatSpine;
    public GameObject CoinPrefab;
    public SpriteRenderer MapPiece;
    /// <summary>
    /// Shown is set when the fly-in ends, Moving when MoveTo starts, and Done on the first
    /// TakeReward.
    /// </summary>
    public bool Shown;
    public bool Moving;
    public bool Done;
    public bool IsNewCat;
    public RewardType TypeOfReward;
    public int Index;

    private Cat _cat;
    private int _amount;
    private Transform _transform;
    /// <summary>
    /// Slot position recorded in Show before the item jumps to its start point.
    /// </summary>
    private Vector3 _targetPosition;
    /// <summary>
    /// Profile money expected after all coins from TakeReward land; ForceFinishReward reads it.
    /// </summary>
    private int _targetMoney;

    public enum RewardType
    {
        Money,
        NewCat,
        OldCat
    }

    public void Create(int amount, Cat cat = null)
    {
        if (Amount != null)
            Amount.text = $"x{amount}";
        _amount = amount;
        _cat = cat;
        gameObject.SetActive(false);
        _transform = transform;
        // In tutorial step 0 the map piece gets a tutorial sprite, chosen by whether the cat ID is
        // 0; cat must be non-null in this case.
        if (MapPiece != null && ServiceLocator.Instance.TutorialController.CurrentStep() == 0)
        {
            MapPiece.transform.localScale = Vector3.one * 0.3f;
            if (cat.CatID == 0)
                MapPiece.sprite = ServiceLocator.Instance.TutorialController.TutorialMapPieces[0];
            else
                MapPiece.sprite = ServiceLocator.Instance.TutorialController.TutorialMapPieces[1];
        }
    }

    public int GetAmount()
    {
        return _amount;
    }

    public void Show(float x = 0f, float y = -3.2f)
    {
        if (_cat != null)
        {
            CatSpine.skeletonDataAsset = _cat.CatSkeleton;
            CatSpine.Initialize(true);
        }
        var start = new Vector3(x, y, -4.3f);
        var end = new Vector3(0f, 0f, -4.3f);
        _targetPosition = _transform.position;
        _transform.position = start;
        gameObject.SetActive(true);
        // Over 1 s the item travels to screen center while its scale grows from 0.25 to 0.75.
        LeanTween.value(gameObject, (value) =>
        {
            _transform.position = start + (end - start) * value;
            _transform.localScale = (value * 0.5f + 0.25f) * Vector3.one;
        }, 0f, 1f, 1f).setEaseInOutQuad().setOnComplete(() =>
        {
            Shown = true;
        });
        ServiceLocator.Instance.MusicController.PlayTakeReward();
    }

    public void ForceFinishReward()
    {
        if (TypeOfReward == RewardType.Money)
        {
            // Adds only the difference between the target and the current balance. It does nothing
            // for cat rewards or when the balance already reaches the target.
            var extra = _targetMoney - ServiceLocator.Instance.Profile.CurrentMoney();
            Debug.Log(extra);
            if (extra > 0)
                ServiceLocator.Instance.Profile.AddMoney(extra);
        }
    }

    public void AddRewardToList()
    {
        Index = ServiceLocator.Instance.LocationLoader.GetLocationController().RewardController.AddReward(this);
    }

    public void MoveTo()
    {
        Moving = true;
        var start = _transform.position;
        var end = _targetPosition;
        // The slot's z is reduced by 0.3, and the scale eases from 0.75 to 0.6 on the way.
        end.z -= 0.3f;
        LeanTween.value(gameObject, (value) =>
        {
            _transform.position = start + (end - start) * value;
            var newScale = 1f - value * 0.2f;
            _transform.localScale = Vector3.one * 0.75f * newScale;
        }, 0f, 1f, 1f).setEaseInOutQuad().setOnComplete(() =>
        {
            // After arriving, the item loops ping-pong on x every 0.5 s and on y every 0.49 s. The
            // two loops drift out of phase, so the bob path keeps changing. ShowNewCat cancels
            // these loops.
            LeanTween.moveLocalX(gameObject, _transform.localPosition.x + 0.02f, 0.5f).setLoopPingPong().setEaseInOutQuad();
            LeanTween.moveLocalY(gameObject, _transform.localPosition.y - 0.06f, 0.49f).setLoopPingPong().setEaseInOutQuad();
        });
    }

    private void OnMouseDown()
    {
        // Taps are accepted only after the final slide has finished giving rewards; OnMouseDown
        // needs a collider on this object.
        if (ServiceLocator.Instance.LocationLoader.GetLocationController().RewardController.FinalSlide.FinishedGiving)
        {
            TakeReward();
        }
    }

    public void TakeReward()
    {
        // Done makes the payout run only once, even if both a tap and a direct call arrive.
        if (Done)
            return;
        Done = true;
        ServiceLocator.Instance.LocationLoader.GetLocationController().RewardController.FinishReward(this);
        if (_cat == null)
        {
            var targetCoinPosition = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(new Vector3(0.71f * Screen.width, Screen.height * 0.96f, 5f));
            Vector3 initialPosition = _transform.position;
            var imageAnimator = GetComponentInChildren<ImageAnimator>();
            imageAnimator?.StartAnimation();
            int costPerCoin = 1;
            int leftOvers = 0;
            // Above 20 units, only 20 coins are used, each worth amount / 20, and the remainder is
            // paid when the counter reaches zero. For example, 45 gives 20 coins of 2 plus 5 left
            // over. Up to 20 units, there is one coin per unit and nothing left over.
            if (_amount > 20)
            {
                costPerCoin = _amount / 20;
                leftOvers = _amount % 20;
                _amount = 20;
            }
            _targetMoney = ServiceLocator.Instance.Profile.CurrentMoney() + _amount;
            // Coin i starts after i × 0.1 s plus up to 0.2 s of jitter. Its x and y are eased
            // independently, each picking cubic or circular by a coin flip, so coins take varied
            // curved paths.
            for (int i = 0; i < _amount; i++)
            {
                var coin = Instantiate(CoinPrefab, new Vector3(initialPosition.x, initialPosition.y, 0f), Quaternion.identity);
                if (Random.Range(0, 100) > 50)
                    LeanTween.moveX(coin, targetCoinPosition.x, 1f).setEaseInOutCubic()
                        .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                else
                    LeanTween.moveX(coin, targetCoinPosition.x, 1f).setEaseInOutCirc()
                        .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                if (Random.Range(0, 100) > 50)
                    LeanTween.moveY(coin, targetCoinPosition.y, 1f).setEaseInOutCubic()
                        .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                else
                    LeanTween.moveY(coin, targetCoinPosition.y, 1f).setEaseInOutCirc()
                        .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                LeanTween.scale(coin, Vector3.one / 2f, 1f).setDelay(i * 0.13f);
                // This counter ticks at i × 0.1 s, shrinking the item by 10% and updating the
                // label, so Amount must be set for coin rewards. The item is destroyed on the last
                // tick, before the last coins are credited.
                LeanTween.delayedCall(i * 0.1f, () =>
                {
                    _transform.localScale *= 0.9f;
                    _amount--;
                    Amount.text = $"x{_amount}";
                    if (_amount == 0)
                    {
                        ServiceLocator.Instance.Profile.AddMoney(leftOvers);
                        Destroy(gameObject);
                    }
                });
                // Each coin is removed and credited costPerCoin at 1.1 s + i × 0.1 s.
                LeanTween.delayedCall(1.1f + i * 0.1f, () =>
                {
                    Destroy(coin);
                    ServiceLocator.Instance.Profile.AddMoney(costPerCoin);
                });
            }
        }
        else
        {
            LocationCat locCat = ServiceLocator.Instance.LocationLoader.GetLocationController().GetLocationCat(_cat.CatID);
            // IDs below the first special cat's ID are regular cats of the current location. They
            // are unlocked, and the full amount is added to the profile before any animation.
            // Other IDs unlock special cat ID − 10.
            if (_cat.CatID < ServiceLocator.Instance.SalesController.SpecialCats[0].CatID)
            {
                var locationId = ServiceLocator.Instance.LocationLoader.GetLocationId();
                ServiceLocator.Instance.Profile.UnlockCat(locationId, _cat.CatID);
                ServiceLocator.Instance.Profile.AddCats(locationId, _cat.CatID, _amount);
                // Cat 8 of locations 0–2 opens the next location. Build is rerun so the world map
                // switches to that location's texture.
                if (_cat.CatID == 8 && locationId < 3)
                {
                    ServiceLocator.Instance.Profile.UnlockLocation(locationId + 1);
                    ServiceLocator.Instance.LocationLoader.GetMapController().Builder.Build();
                }
            }
            else
            {
                ServiceLocator.Instance.Profile.UnlockSpecialCat(_cat.CatID - 10);
            }
            if (IsNewCat)
            {
                ShowNewCat();
            }
            else
            {
                var imageAnimator = GetComponentInChildren<ImageAnimator>();
                imageAnimator?.StartAnimation();
                var targetCatPosition = locCat.transform.position;
                Vector3 initialPosition = _transform.position;
                var currentCount = ServiceLocator.Instance.Profile.GetCatCount(ServiceLocator.Instance.LocationLoader.GetLocationId(),
                                                                                _cat.CatID);
                // Counts were already added above, so subtracting the amount gives the count
                // before this reward, for the progress bar.
                var initialCount = currentCount - _amount;
                ServiceLocator.Instance.LocationLoader.GetLocationController().CatProgressbar.Show(initialCount, currentCount, locCat.transform);
                CatSpine.enabled = false;
                // Only the flying copies are capped: with 40 cats the profile gets 40, but only 15
                // copies fly.
                if (_amount > 15) _amount = 15;
                for (int i = 0; i < _amount; i++)
                {
                    // CoinPrefab is reused as the copy and must carry a SkeletonAnimation, which
                    // gets this cat's skeleton.
                    var cat = Instantiate(CoinPrefab, new Vector3(initialPosition.x, initialPosition.y, 0f), Quaternion.identity)
                                .GetComponent<SkeletonAnimation>();
                    cat.skeletonDataAsset = _cat.CatSkeleton;
                    cat.Initialize(true);
                    if (Random.Range(0, 100) > 50)
                        LeanTween.moveX(cat.gameObject, targetCatPosition.x, 1f).setEaseInOutCubic()
                           .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                    else
                        LeanTween.moveX(cat.gameObject, targetCatPosition.x, 1f).setEaseInOutCirc()
                           .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                    if (Random.Range(0, 100) > 50)
                        LeanTween.moveY(cat.gameObject, targetCatPosition.y, 1f).setEaseInOutCubic()
                           .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                    else
                        LeanTween.moveY(cat.gameObject, targetCatPosition.y, 1f).setEaseInOutCirc()
                           .setDelay(i * 0.1f + Random.Range(0f, 0.2f));
                    // Same countdown as for coins, but shrinking by 20% per tick; copies are
                    // destroyed at 1.05 s + i × 0.1 s.
                    LeanTween.delayedCall(i * 0.1f, () =>
                    {
                        _transform.localScale *= 0.8f;
                        _amount--;
                        if (_amount == 0)
                        {
                            Destroy(gameObject);
                        }
                    });
                    LeanTween.delayedCall(1.05f + i * 0.1f, () =>
                    {
                        Destroy(cat.gameObject);
                    });
                }
            }
        }
    }

    private void ShowNewCat()
    {
        // Cat ID 10 shows no map piece.
        if (_cat.CatID == 10)
        {
            MapPiece.gameObject.SetActive(false);
        }

        // Cancelling stops the MoveTo bobbing before the item moves to center and grows to full
        // size.
        LeanTween.cancel(gameObject);
        LeanTween.move(gameObject, new Vector3(0f, 0f, -4.3f), 0.8f).setEaseInOutQuad();
        LeanTween.scale(gameObject, Vector3.one, 0.9f).setEaseInOutCubic().setOnComplete(() =>
        {
            GetComponentInChildren<ImageAnimator>()?.StartAnimation();
            var childImages = GetComponentsInChildren<SpriteRenderer>();
            // All child sprites except the map piece fade out over 0.9 s, leaving the piece
            // visible on its own.
            LeanTween.value(gameObject, (v) =>
            {
                for (int i = 0; i < childImages.Length; i++)
                {
                    if (childImages[i] == MapPiece)
                        continue;
                    childImages[i].color = new Color(1f, 1f, 1f, v);
                }
            }, 1f, 0f, 0.9f).setEaseInOutCubic();
        });
        LeanTween.delayedCall(2f, () =>
        {
            GameObject mapPieceGo = MapPiece.gameObject;
            // The piece is moved to the item's parent so that deactivating and later destroying
            // the item does not take it along.
            mapPieceGo.transform.parent = _transform.parent;
            gameObject.SetActive(false);
            ServiceLocator.Instance.LocationLoader.GetLocationController().SpawnNewCat(_cat.CatID);
            var targetMapPiecePosition = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(new Vector3(0.1f * Screen.width, Screen.height * 0.95f, 5f));
            var DurationDeployMap = 1f;
            // In tutorial step 0 the target is lowered by 0.2 world units.
            if(ServiceLocator.Instance.TutorialController.CurrentStep()==0)
            {
                targetMapPiecePosition = targetMapPiecePosition + new Vector3(0f, -0.2f, 0f);
                DurationDeployMap = 1f;
            }
            LeanTween.moveX(mapPieceGo, targetMapPiecePosition.x, DurationDeployMap).setEaseInOutCirc();
            LeanTween.scale(mapPieceGo, Vector3.one * 0.12f, DurationDeployMap).setEaseInCubic();
            // On arrival the item is destroyed, the piece is drawn at sorting order 4 and handed
            // to the tutorial's ConnectMap.
            LeanTween.moveY(mapPieceGo, targetMapPiecePosition.y, DurationDeployMap).setEaseInOutCubic().setOnComplete(
                () =>
                {
                    Destroy(gameObject);
                    MapPiece.sortingOrder = 4;
                    ServiceLocator.Instance.LocationLoader.GetLocationController().LocationTutorial.ConnectMap(MapPiece);
                });
        });
    }
}
