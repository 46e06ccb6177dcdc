/*
 * Offers a minigame over a cat through a clickable bubble. Show checks the remaining work time and
 * location state, picks a minigame index from the range allowed for the cat's ID and sets the
 * matching sprite; clicking starts that minigame for the cat and hides the bubble. The static
 * CurrentShownBubble holds the single visible bubble, and a competing bubble takes over only on a
 * coin flip and only after every location check passes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class CatMinigameBubble : MonoBehaviour
{
    public static CatMinigameBubble CurrentShownBubble = null;

    public SkeletonAnimation BubblesAnimation;
    public SpriteRenderer Renderer;

    private int _minigameIndex;
    private int _catIndex;
    
    private int _locId = -1;

    public void Show(Cat catInfo)
    {
        CatMinigameBubble replaced = null;
        // No bubble appears when fewer than 30 units of work time remain.
        if (ServiceLocator.Instance.LocationLoader.GetLocationController().GetLeftWorkTime() < 30)
        {
            return;
        }
        
        if (CurrentShownBubble != null)
        {
            if (CurrentShownBubble != this)
            {
                // When another bubble is shown, this one replaces it half the time and otherwise
                // gives up; it is hidden once the guards below have passed.
                if (UnityEngine.Random.Range(0, 100) < 50)
                {
                    replaced = CurrentShownBubble;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        
        // The location id is read once and cached; -1 marks it as not yet read.
        if (_locId == -1)
        {
            _locId = ServiceLocator.Instance.LocationLoader.GetLocationId();
        }

        if (!ServiceLocator.Instance.Profile.IsLocationInProgress(_locId))
        {
            return;
        }
        
        if (ServiceLocator.Instance.LocationLoader.GetLocationController().RewardController.GetActiveRewardsCount() != 0)
        {
            return;
        }

        if (ServiceLocator.Instance.LocationLoader.GetLocationController().MinigameInProgress())
        {
            return;
        }

        if (ServiceLocator.Instance.LocationLoader.GetLocationController().HasPostponedChest)
        {
            return;
        }

        // The previous bubble is hidden only here, so a Show that fails any later check leaves it
        // visible.
        if (replaced != null)
        {
            replaced.Hide();
        }
        CurrentShownBubble = this;
        _catIndex = catInfo.CatID;

        gameObject.SetActive(true);

        Renderer.enabled = false;
        transform.localScale = Vector3.zero;

        LeanTween.delayedCall(0.05f, () =>
        {
            transform.localScale = Vector3.one * 0.8f;
        });

        BubblesAnimation.state.SetAnimation(0, "появление", false).Complete += delegate
        {
            Renderer.enabled = true;
        };
        
        BubblesAnimation.state.AddAnimation(0, "появление2", true, 0);

        // The number of minigames on offer grows with the cat ID: IDs up to 2 get one, 3 gets two,
        // 4–6 get three, 7 and above get four. Example: CatID 5 passes the >3 check but not >6, so
        // minigameCount is 3 and SetIndex receives 0, 1 or 2.
        var minigameCount = 1;

        if (catInfo.CatID > 2)
        {
            minigameCount = 2;
        }

        if (catInfo.CatID > 3)
        {
            minigameCount = 3;
        }

        if (catInfo.CatID > 6)
        {
            minigameCount = 4;
        }

        // Range with int bounds excludes the upper bound, so the index stays below minigameCount.
        SetIndex(UnityEngine.Random.Range(0, minigameCount));
    }

    public void Hide()
    {
        CurrentShownBubble = null;
        
        gameObject.SetActive(false);

        if (Renderer != null)
        {
            Renderer.enabled = false;
        }
    }

    public void SetIndex(int index)
    {
        _minigameIndex = index;

        var locationId = ServiceLocator.Instance.LocationLoader.GetLocationId();
     
        // The image comes from the Minigames list of entry 0 for the current location, so index
        // must lie within that list.
        Renderer.sprite = ServiceLocator.Instance.ResourceLoader.GetLocation(locationId, 0).Minigames[index].MinigameImage;
    }

    private void OnMouseDown()
    {
        // Passes the index chosen in SetIndex and the cat ID stored by Show.
        ServiceLocator.Instance.LocationLoader.GetLocationController().RunMinigame(_minigameIndex, _catIndex);
        Hide();
    }
}
