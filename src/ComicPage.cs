/*
 * Plays an intro comic as a chain of page objects behind a full-screen fade overlay and a continue
 * button. Start fades the overlay out, zooms the first page and then reveals the button. Each
 * press calls ShowNextPart. On the first page it plays that page's Spine animation once. After
 * that, each press fades out, destroys the current page and shows the next one. After the last
 * page it stores the seen flag, loads location 0 and unloads the comic scene.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ComicPage : MonoBehaviour
{
    public GameObject[] Pages;
    public GameObject Fade;

    public Image ContinueButton;
    public Text ButtonText;
    public GameObject LoadingIndicator;

    public SpriteRenderer Background;
    public Transform ComicParent;
    
    private int _currentPage;
    /// <summary>
    /// Set on the first press on page 0. The second flag is set only when that page's animation
    /// completes, and presses on later pages need both flags.
    /// </summary>
    private bool _animatedFirst;
    bool _fallingFinished;
    bool english = true;

    public void Start()
    {
        english = Application.systemLanguage != SystemLanguage.Russian;
        Pages[0].gameObject.SetActive(true);
        ServiceLocator.Instance.MainCamera.orthographic = true;
        ServiceLocator.Instance.MainCamera.backgroundColor = new Color32(69, 222, 227, 255);
        ResizeBackgroundToScreen();
        // Both alpha tweens are registered on the button object, so cancelling that object in
        // ShowButton stops them together.
        LeanTween.value(ContinueButton.gameObject, (v) =>
        {
            ContinueButton.color = new Color(1f, 1f, 1f, v);
        }, 1f, 0f, 0.1f);

        LeanTween.value(ContinueButton.gameObject, (v) =>
        {
            ButtonText.color = new Color(1f, 1f, 1f, v);
        }, 1f, 0f, 0.1f);

        LeanTween.alpha(Fade, 0f, 1f).setEaseInOutQuad();
        LeanTween.scale(Pages[0], Vector3.one * 1.5f, 2f).setDelay(0.8f).setEaseInOutSine().setOnComplete(()=> 
        {
            ShowButton(true);
        });
        LeanTween.moveLocalY(Pages[0], -4f, 2f).setDelay(1f).setEaseInOutSine();
    }
    
    public void ShowNextPart()
    {
        // Presses are ignored while the overlay is still fading or while the button is hidden.
        if (LeanTween.isTweening(Fade))
            return;
        if (!ContinueButton.gameObject.activeSelf)
            return;

        if (_currentPage == 0 && !_animatedFirst)
        {
            var skeletonAnimation = Pages[0].GetComponent<SkeletonAnimation>();
            skeletonAnimation.AnimationState.SetAnimation(0, "падает", false).Complete +=
            (e)=>
            {
                _fallingFinished = true;
                ShowButton(true);
            };
            _animatedFirst = true;
            LeanTween.scale(Pages[0], Vector3.one, 1.8f).setDelay(0.4f).setEaseInOutSine();
            LeanTween.moveLocalY(Pages[0], 0f, 1.8f).setDelay(0.8f).setEaseInOutSine();
            ShowButton(false);
            return;
        }
        else if (!_fallingFinished)
        {
            // Page 0 was already animated, but its animation has not completed yet.
            return;
        }

        ShowButton(false);
        if (_currentPage == Pages.Length - 1)
        {
            LoadingIndicator.SetActive(true);
        }
        else
        {
            // Reshows the button after 1.8 s, which is later than the 0.7 s fade out plus the 0.7
            // s fade in.
            LeanTween.delayedCall(1.8f, ()=>
            {
                ShowButton(true);
            });
        }
        LeanTween.alpha(Fade, 1f, 0.7f).setEaseInOutQuad().setOnComplete(()=>
        {
            Pages[_currentPage].SetActive(false);
            LeanTween.cancel(Pages[_currentPage]);
            // The destroyed entry stays in Pages, and _currentPage moves past it before anything
            // reads that slot again.
            Destroy(Pages[_currentPage]);
            _currentPage++;
            if (_currentPage < Pages.Length)
            {
                Pages[_currentPage].SetActive(true);
                LeanTween.alpha(Fade, 0f, 0.7f).setEaseInOutQuad();
            }
            else
            {
                System.GC.Collect();
                PlayerPrefs.SetInt("Comic Seen", 1);
                ServiceLocator.Instance.LocationLoader.LoadLocation(0);
                SceneManager.UnloadSceneAsync("Comic");
            }
        });
    }

    public void ShowButton(bool show)
    {
        ContinueButton.gameObject.SetActive(show);
        LeanTween.cancel(ButtonText.gameObject);
        LeanTween.cancel(ContinueButton.gameObject);
        // The text fades from the button's alpha, not its own, with the same target, duration and
        // ease, so both move in step.
        float from = ContinueButton.color.a;
        float target = show?1:0;
        LeanTween.value(ContinueButton.gameObject, (v) =>
        {
            ContinueButton.color = new Color(1f, 1f, 1f, v);
        }, from, target, 0.4f).setEaseInOutQuad();

        LeanTween.value(ContinueButton.gameObject, (v) =>
        {
            ButtonText.color = new Color(1f, 1f, 1f, v);
        }, from, target, 0.4f).setEaseInOutQuad();
    }

    private void ResizeBackgroundToScreen()
    {
        if (Background?.sprite == null)
            return;

        float spriteWidth = Background.sprite.bounds.size.x;
        float spriteHeight = Background.sprite.bounds.size.y;

        float worldScreenHeight = ServiceLocator.Instance.MainCamera.orthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // Takes the larger ratio so the sprite covers the screen on both axes, then adds 10%. For
        // example, orthographic size 5 on 1920x1080 gives a 17.78x10 view, and a 10x10 sprite gets
        // max(1.778, 1.0) × 1.1 ≈ 1.96.
        float ratio = Mathf.Max(worldScreenWidth / spriteWidth, worldScreenHeight / spriteHeight);

        ComicParent.localScale = new Vector3(ratio * 1.1f, ratio * 1.1f, 1f);
    }
}
