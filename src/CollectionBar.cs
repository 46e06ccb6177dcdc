/*
 * Shows a progress bar over a cat that fills from an old value to a new one, each full bar
 * covering ten units. If the fill reaches full, a pulsing collect button appears and the bar stays
 * up; otherwise the bar fades out. Collecting grows the cat, flies ten coins toward a point near
 * the top right of the screen, credits one money per coin and then fades the bar. Update keeps the
 * bar beside the cat every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class CollectionBar : MonoBehaviour
{
    public Image FillBar;

    public Image Back;

    public GameObject ButtonCollect;
    public GameObject CoinPrefab;

    private int currentState;

    private Transform _cat;

    private Vector3 _barShift = new Vector3(-0.5f, 2f, 0);
    private bool _inProgress;
    private bool _isWaiting = false;



    public void Show(float oldState, float newState, Transform cat)
    {
        // Values map to fractions of a ten-unit bar: startPoint is the old value's place within
        // its current ten, and change becomes the target fill. Example: old 13, new 18 gives
        // startPoint 0.3 and change 0.3 + 0.5 = 0.8; the bar tweens from 0.3 to 0.8 over 2 s and
        // then fades.
        var change = (newState - oldState) / 10f;
        var startPoint = oldState % 10f / 10f;

        change = startPoint + change;

        _cat = cat;
        
        FillBar.color = new Color(0, 0.8f, 1, 1);
        Back.color = new Color(1, 1, 1, 1);

        ButtonCollect.SetActive(false);
        gameObject.SetActive(true);
        _isWaiting = false;

        LeanTween.value(gameObject, (value) =>
            {
                // Values of 1 or more leave the fill where it was and switch to waiting for
                // collection; _isWaiting makes the button and its pulse start only once per Show.
                if (value < 1)
                {
                    FillBar.fillAmount = value;
                }
                else
                {
                    if(!_isWaiting)
                    {
                        ButtonCollect.SetActive(true);
                        HiglightButton(ButtonCollect, 1f);
                        _isWaiting = true;
                    }
                    
                }
            }, startPoint, change, 2f)
            .setOnComplete(() =>
            {
                // A bar that reached full is left up until CollectReward fades it.
                if (!_isWaiting)
                {
                    HideProgressbar();
                }
            });
    }

    private void HideProgressbar()
    {
        LeanTween.value(gameObject, (value) => 
                { 
                    FillBar.color = new Color(0, 0.8f, 1, value);
                    Back.color = new Color(1, 1, 1, value);
                }, 1f, 0f, 
                0.5f).
            setOnComplete(() => { gameObject.SetActive(false); });
    }

    public void CollectReward()
    {
        // _inProgress blocks a second collection until all ten coins have run their reset
        // callback.
        if (_inProgress)
        {
            return;
        }

        _inProgress = true;
        var coinsAmount = 10;
        // The target is 71% across and 96% up the screen, converted to world space at depth 5.
        var target = ServiceLocator.Instance.MainCamera.ScreenToWorldPoint(
            new Vector3(Screen.width * 0.71f, Screen.height * 0.96f, 5));
        
        var point = ButtonCollect.transform.position;

        _cat.GetComponent<LocationCat>().AddSize();
        
        var coinsLeft = coinsAmount;

        for (var i = 0; i < coinsAmount; i++)
        {
            var coin = Instantiate(CoinPrefab, new Vector3(point.x, point.y, 0), Quaternion.identity);

            // Each coin gets its own random ease on x and on y and a start staggered by 0.1 s per
            // coin plus up to 0.2 s, so the coins spread out on their way.
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                LeanTween.moveX(coin, target.x, 1f).setEaseInOutCubic().setDelay(i * 0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }
            else
            {
                LeanTween.moveX(coin, target.x, 1f).setEaseInOutCirc().setDelay(i * 0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }

            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                LeanTween.moveY(coin, target.y, 1f).setEaseInOutCubic().setDelay(i * 0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }
            else
            {
                LeanTween.moveY(coin, target.y, 1f).setEaseInOutCirc().setDelay(i * 0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }

            LeanTween.scale(coin, Vector3.one / 2, 1f).setDelay(i * 0.13f);

            // Runs at each coin's base stagger time and puts the coin back on the button; when the
            // last of the ten callbacks runs, the bar fades and collection is allowed again.
            LeanTween.delayedCall(i * 0.1f, () =>
            {
                coin.transform.position = ButtonCollect.transform.position;
                coinsLeft--;

                if (coinsLeft == 0)
                {
                    HideProgressbar();
                    _inProgress = false;
                }
            });

            // Each coin is destroyed 1.1 s after its stagger time and adds one money, so a
            // collection adds ten in total.
            LeanTween.delayedCall(1.1f + i * 0.1f, () =>
            {
                Destroy(coin);
                ServiceLocator.Instance.Profile.AddMoney(1);
            });
        }
    }

    /// <summary>
    /// Pulses the button by scaling up and tilting, then back, and schedules itself again after
    /// delay seconds, so the pulse repeats until the button is inactive or destroyed.
    /// </summary>
    private void HiglightButton(GameObject button, float delay)
    {
        if (button == null || !button.activeSelf)
        {
            return;
        }
        
        LeanTween.scale(button, Vector3.one * 1.4f, 0.3f).setDelay(delay).setEaseInExpo();
        LeanTween.rotate(button, new Vector3(0, 0, 30), 0.3f).setDelay(delay);
        LeanTween.rotate(button, new Vector3(0, 0, 0), 0.4f).setDelay(delay + 0.4f);
        LeanTween.scale(button, Vector3.one * 1, 0.4f).setDelay(delay + 0.4f).setEaseInExpo();
        LeanTween.delayedCall(delay, () => { HiglightButton(button, delay); });
    }

    private void Update()
    {
        // The cat's rotation y picks the side: zero puts the bar left of the cat, anything else to
        // its right, both 1.8 units up.
        var direction = _cat.localRotation.y == 0 ? new Vector3(-0.5f, 1.8f, 0) : new Vector3(0.4f, 1.8f, 0);
        transform.position = _cat.position + direction;

    }
}
