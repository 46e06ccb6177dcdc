/*
 * Map pin popup for one location. Show picks a locked or unlocked image and button from the
 * profile, fills the name and collected-cat texts in both languages, and pops the panel in from
 * zero scale. Hide shrinks it out and deactivates it when the tween ends. GoToCurrentLocation
 * hides the pin and centers the map on the last opened location.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPin : MonoBehaviour
{
    public Sprite[] LockedLocationImages;
    public Sprite[] UnlockedLocationImages;
    public LocalText LocationName;
    public LocalText CollectedText;
    public Image LocationImage;
    public GameObject LockedLocationButton;
    public GameObject UnLockedLocationButton;

    private bool _isHiding;
    private bool _clicked;

    public void Show(int location)
    {
        // Show is ignored while the pin is active, including during the hide tween, because
        // deactivation happens only when that tween ends.
        if (gameObject.activeSelf)
            return;
        gameObject.SetActive(true);
        _clicked = false;
        if (ServiceLocator.Instance.Profile.IsLocationOpened(location))
        {
            LocationImage.sprite = UnlockedLocationImages[location];
            UnLockedLocationButton.SetActive(true);
            LockedLocationButton.SetActive(false);
        }
        else 
        {
            LocationImage.sprite = LockedLocationImages[location];
            UnLockedLocationButton.SetActive(false);
            LockedLocationButton.SetActive(true);
        }
        var loc = ServiceLocator.Instance.ResourceLoader.GetLocation(location, 0);
        LocationName.TextEnglish = loc.NameEng.ToUpper();
        LocationName.TextRussian = loc.NameRu.ToUpper();
        // The count is for the previous location. Cats are checked from index 0 upward and
        // counting stops at the first locked one, so unlocked 0, 1, 2 and locked 3 gives 3/9
        // whatever follows. For location 0 the collected text keeps its old value.
        if (location>0)
        {
            int found = 0;
            loc = ServiceLocator.Instance.ResourceLoader.GetLocation(location-1, 0);
            for (int i = 0; i<9; i++)
            {
                if (ServiceLocator.Instance.Profile.IsCatUnlocked(location - 1, i))
                    found++;
                else break;
            }
            CollectedText.TextEnglish = string.Format("Collected:  {0}/9", found);
            CollectedText.TextRussian = string.Format("Собрано:  {0}/9", found);
        }
        transform.localScale = Constants.VectorZero;

        LeanTween.scale(gameObject, Constants.VectorOne, 0.8f).setEaseInOutExpo();
        ServiceLocator.Instance.MusicController.PlayMapPin(true);
    }

    public void GoToCurrentLocation()
    {
        Hide();
        // Hide's completion resets this flag, so IsClicked reports true only until the 0.5 s hide
        // finishes.
        _clicked = true;
        for (int i = 0; i < ServiceLocator.Instance.Profile.NumberOfLocations(); i++)
        {
            // Centers on the location just before the first unopened one; if every location is
            // opened, nothing is centered.
            if (!ServiceLocator.Instance.Profile.IsLocationOpened(i))
            {
                ServiceLocator.Instance.LocationLoader.GetMapController().CenterTo(i-1);
                return;
            }
        }
    }

    public bool IsClicked()
    {
        return _clicked;
    }

    public void Hide()
    {
        if (!gameObject.activeSelf || _isHiding )
            return;
        _isHiding = true;
        ServiceLocator.Instance.MusicController.PlayMapPin(false);
        LeanTween.scale(gameObject, Constants.VectorZero, 0.5f).setEaseInOutExpo().setOnComplete(()=>
        {
            gameObject.SetActive(false);
            _isHiding = false;
            _clicked = false;
        });
    }
}
