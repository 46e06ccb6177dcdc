/*
 * Runs the location's tutorial steps: it shows chest, chair and comic popups by search count,
 * points the finger from an idle cat to a free chair, and suggests chests through bubbles on
 * random idle cats. Initialize must run first, because it takes the scene and controller from the
 * same GameObject and stores the cat and chair lists. Most steps are chained with LeanTween
 * delays, so their callbacks run later and re-check the chairs and cats.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationTutorial : MonoBehaviour
{
    public LocalText TextUp;
    public LocalText TextDown;
    public Material GrayScale;

    public SpriteRenderer BlackFade;
    public GameObject[] Cards;
    public GameObject[] CardsSubInfo;

    public PopupChooseChest PopupChest1;
    public PopupChooseChest PopupChest2;
    public PopupTutorialChairs TutorialChairsPopup;
    public GameObject TutorialChestPopup;
    public GameObject SkipBreedingButton;
    public PopupComicPage ComicExplainerPopup;

    public GameObject ConnectedMap;

    private TutorialController _tutorial;
    private LocationScene _composer;
    private LocationController _controller;
    private List<LocationCat> _cats;
    private LocationChair[] _chairs;
    private SpriteRenderer _mapPiece;

    public void Initialize(List<LocationCat> cats, LocationChair[] chairs)
    {
        _composer = GetComponent<LocationScene>();
        _controller = GetComponent<LocationController>();

        _tutorial = ServiceLocator.Instance.TutorialController;

        _cats = cats;
        _chairs = chairs;
    }

    public void ShowTutorialComic()
    {
        ComicExplainerPopup.Show();
    }

    /// <summary>
    /// Search count 1 shows the first chest popup and 2 shows the second; any other count shows
    /// neither.
    /// </summary>
    public void ShowChestPopup()
    {
        if (_tutorial.SearchTimes() == 1)
        {
            PopupChest1.Show();
        }
        if (_tutorial.SearchTimes() == 2)
        {
            PopupChest2.Show();
        }
    }

    public void HideChestPopups()
    {
        PopupChest1.Hide();
        PopupChest2.Hide();
    }

    /// <summary>
    /// Both chairs start 12 units above chair 0's resting y and slide down to it, the second 0.1 s
    /// behind. The chest bubble follows about 7 s later, 5 s here plus 2 s inside ShowChestBubble.
    /// </summary>
    public void HideTutorialComic()
    {
        var chairY = _controller.Chairs[0].transform.localPosition.y;
        _controller.Chairs[0].transform.localPosition += new Vector3(0, 12, 0);
        _controller.Chairs[1].transform.localPosition += new Vector3(0, 12, 0);
        LeanTween.moveLocalY(_controller.Chairs[0].gameObject, chairY, 1f).setEaseInOutQuint();
        LeanTween.moveLocalY(_controller.Chairs[1].gameObject, chairY, 1f).setDelay(.1f).setEaseInOutQuint();
        _controller.Chairs[0].gameObject.SetActive(true);
        _controller.Chairs[1].gameObject.SetActive(true);
        TutorialChairsPopup.Show();

        LeanTween.delayedCall(5f, () =>
        {
            ShowChestBubble();
        });
        
        HideConnectedMap();
    }

    public void HideTutorialChairsPopup()
    {
        TutorialChairsPopup.Hide();
    }

    /// <summary>
    /// Does nothing if both chairs are taken. Otherwise it scans the opened cats cyclically from a
    /// random start and shows a bubble on the first one that is neither busy nor working. For
    /// example, with 4 cats and a start of 2 it checks 2, 3, 0 and 1. With no opened cats the loop
    /// doesn't run.
    /// </summary>
    public void ShowChestBubble()
    {
        LeanTween.delayedCall(2f, () => {
            if(_controller.Chairs[0].GetCat() != null && _controller.Chairs[1].GetCat() != null)
            {
                return;
            }
            var n = _controller.GetNumberOfOpenedCats();
            var catIndex = Random.Range(0, n);
            for (var i = 0; i < n; i++)
            {
                if (!_controller.GetLocationCat(catIndex).IsBusy() && !_controller.GetLocationCat(catIndex).IsWorking())
                {
                    _controller.GetLocationCat(catIndex).ChestBubbles.Show(_controller.GetLocationCat(catIndex));
                    break;
                }
                catIndex = (catIndex + 1) % n;
            }
        });
    }

    public void HideChestBubble()
    {
        CatChestBubble.CurrentShownBubble?.Hide();
    }

	/// <summary>
	/// Works only at tutorial step 0. The first call just stores the piece. The next call raises
	/// both pieces' sorting order, shrinks them to half size while moving them to the origin, then
	/// grows the connected map in and parents both pieces under it.
	/// </summary>
	public void ConnectMap(SpriteRenderer mapPiece)
	{
        if (_tutorial.CurrentStep() != 0)
        {
            return;
        }
        if (_mapPiece == null)
        {
            _mapPiece = mapPiece;
        }
        else
        {
            var map = Instantiate(ConnectedMap);
            map.SetActive(false);
            map.transform.localScale = Vector3.zero;

            _mapPiece.sortingOrder = 9;
            mapPiece.sortingOrder = 9;
            
            LeanTween.scale(mapPiece.gameObject, Vector3.one * 0.5f, 0.8f).setEaseInCubic();
            LeanTween.scale(_mapPiece.gameObject, Vector3.one * 0.5f, 0.8f).setEaseInCubic();
            LeanTween.move(_mapPiece.gameObject, Vector3.zero, 0.8f).setEaseInOutQuad();
            LeanTween.move(mapPiece.gameObject, Vector3.zero, 0.8f).setEaseInOutQuad().setOnComplete(()=>{
                map.SetActive(true);
                LeanTween.scale(map, Vector3.one, 0.4f).setEaseInOutCirc().setOnComplete(()=>{
                    mapPiece.transform.SetParent(map.transform, false);
                    _mapPiece.transform.SetParent(map.transform, false);
                });
            });
        }
	}

    /// <summary>
    /// The progress panel jumps to the world origin and flies back to its original position over
    /// 0.8 s.
    /// </summary>
    public void HideConnectedMap()
    {
        var locationProgress = _composer.LocationProgress.GetComponent<RectTransform>();
        Vector3 homePosition = locationProgress.transform.position;

        locationProgress.transform.position = Vector3.zero;
        LeanTween.move(locationProgress.gameObject, homePosition, 0.8f);
    }

    public void StartTutorialEvent()
    {
        
    }

    /// <summary>
    /// On the second search it shows the finger and swipe popup, then closes them automatically
    /// after 7 s.
    /// </summary>
    public void StartSearchEvent()
    {
        if (_tutorial.SearchTimes() == 2)
        {
            Finger.Instance.Show();
            TutorialChestPopup.SetActive(true);
            LeanTween.delayedCall(7f, FinishSwipeTutorial);
        }
    }

    public void FinishSwipeTutorial()
    {
        TutorialChestPopup.SetActive(false);
        Finger.Instance.Kill(true);
    }

    public void TakeRewardEvent()
    {
        ServiceLocator.Instance.SceneController.ShowTopbar();
    }

    /// <summary>
    /// Navigation comes back only from the third search onward.
    /// </summary>
    public void FinishRewardEvent()
    {
        if (_controller.Chairs[0].gameObject.activeSelf)
        {
            ShowChestBubble();
        }

        if (_tutorial.SearchTimes() >= 3)
        {
            _composer.SetNavigationButtonsActive(true);
        }
    }

    /// <summary>
    /// A loop count of -1 keeps the 1.2x ping-pong running until it is cancelled, and cancelling
    /// resets the scale to one.
    /// </summary>
    public void AnimateMap(bool animate)
    {
        if (animate)
        {
            LeanTween.scale(_composer.LocationProgress, Vector3.one * 1.2f, 0.8f).setEaseInOutExpo().setLoopCount(-1).setLoopPingPong();
        }
        else
        {
            LeanTween.cancel(_composer.LocationProgress);
            _composer.LocationProgress.transform.localScale = Vector3.one;
        }
    }

    public void FinishMinigameEvent()
    {

    }

    public void OpenCollectionsEvent()
    {
    }

    public void OpenKingEvent()
    {
    }

    public void OpenShopEvent()
    {

    }

    public void CloseShopEvent()
    {

    }

    public void StartMinigameEvent()
    {

    }

    public void BackToMapEvent()
    {

    }

    public void SkipBreedingEvent()
    {
        CatMinigameBubble.CurrentShownBubble?.Hide();
    }

    public void ChairsCheckedEvent(bool ready)
    {
        TutorialChairsPopup.Hide();
    }

    /// <summary>
    /// Picks the first empty chair of the first two and the first idle cat of the first two.
    /// Vector3.zero means none was found, so the finger is set only when both exist.
    /// </summary>
    private void HighlightNextCatChair()
    {
        var from = Vector3.zero;
        var to = Vector3.zero;
        if(_chairs[0].GetCat() == null)
        {
            to = _chairs[0].transform.position;
        }
        else if(_chairs[1].GetCat() == null)
        {
            to = _chairs[1].transform.position;
        }

        if(!_cats[0].IsBusy())
        {
            from = _cats[0].transform.position;
        }
        else if (!_cats[1].IsBusy())
        {
            from = _cats[1].transform.position;
        }

        if(from != Vector3.zero && to != Vector3.zero)
        {
            LeanTween.cancel(Finger.Instance.gameObject);
            Finger.Instance.Set(from, to);
            return;
        }
    }

    /// <summary>
    /// Pulses to 1.2 times power and back, 0.2 s each way after the delay, then invokes the
    /// callback if one was given.
    /// </summary>
    private void HighlightObject(GameObject gameobject, System.Action onComplete = null, float delay = 0, float power = 1)
    {
        LeanTween.scale(gameobject, Vector3.one * 1.2f * power, .2f).setDelay(delay).setEaseInOutQuad().setOnComplete(()=>{
            LeanTween.scale(gameobject, Vector3.one, .2f).setEaseInOutQuad().setOnComplete(()=>{
                onComplete?.Invoke();
            });
        });
    }
}
