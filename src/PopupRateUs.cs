using UnityEngine;

/// <summary>
/// Asks for a rating once per install, after the tutorial's first three searches.
/// </summary>
public class PopupRateUs : MonoBehaviour
{
    public void Show()
    {
        if (PlayerPrefs.GetInt("Rate Us Shown", 0) == 1 || ServiceLocator.Instance.TutorialController.CurrentStep() <= 2)
        {
            return;
        }
        PlayerPrefs.SetInt("Rate Us Shown", 1);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
