/*
 * Shows a pop-in bubble over an idle cat; clicking it selects the cat and hides the bubble. The
 * static CurrentShownBubble keeps at most one of these bubbles visible: showing one hides any
 * other, and Hide clears the slot.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class CatChestBubble : MonoBehaviour
{
    public static CatChestBubble CurrentShownBubble = null;

    public SkeletonAnimation BubblesAnimation;
    public SpriteRenderer Renderer;

    private LocationCat _cat;

    /// <summary>
    /// Shows nothing for an inactive or busy cat, or while a work timer exists.
    /// </summary>
    public void Show(LocationCat cat)
    {
        if (!cat.gameObject.activeInHierarchy)
        {
            return;
        }
        
        if (cat.IsBusy())
        {
            return;
        }

        if (ServiceLocator.Instance.LocationLoader.GetLocationController().GetWorkTimer() != null)
        {
            return;
        }

        if (CurrentShownBubble != null)
        {
            // Showing the bubble that is already current does nothing, so its pop-in is not
            // restarted.
            if (CurrentShownBubble != this)
            {
                CurrentShownBubble.Hide();
            }
            else
            {
                return;
            }
        }

        _cat = cat;
        
        gameObject.SetActive(true);
        
        CurrentShownBubble = this;

        if (BubblesAnimation == null)
        {
            BubblesAnimation = GetComponent<SkeletonAnimation>();
        }

        // The bubble starts at zero scale with its sprite hidden; scale jumps to 0.8 after 0.05 s,
        // and the sprite appears only when the one-shot intro ends, after which the queued looping
        // clip plays.
        transform.localScale = Vector3.zero;
        Renderer.enabled = false;
        
        LeanTween.delayedCall(0.05f, () =>
        {
            transform.localScale = Vector3.one * 0.8f;
        });
        
        BubblesAnimation.state.SetAnimation(0, "появление", false).Complete += delegate
        {
            Renderer.enabled = true;
        };
        
        BubblesAnimation.state.AddAnimation(0, "появление2", true, 0);
    }

    public void Hide()
    {
        if (Renderer != null)
        {
            Renderer.enabled = false;
        }
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
        CurrentShownBubble = null;
    }

    private void OnMouseDown()
    {
        // _cat is assigned only in Show, so a click depends on Show having run.
        _cat.Select();
        Hide();
    }
}
