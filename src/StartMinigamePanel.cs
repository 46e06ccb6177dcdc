using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Presents a minigame before it starts: its name, description and image, and the play button.
/// </summary>
public class StartMinigamePanel : MonoBehaviour
{
    public LocalText NameText;

    public LocalText DescriptionText;

    public Image MinigameImage;

    public void Show(MinigameInfo info)
    {
        NameText.TextEnglish = info.NameEnglish;
        NameText.TextRussian = info.NameRussian;
        DescriptionText.TextEnglish = info.DescriptionEnglish;
        DescriptionText.TextRussian = info.DescriptionRussian;
        MinigameImage.sprite = info.MinigameImage;
        gameObject.SetActive(true);
    }

    public void Play()
    {
        gameObject.SetActive(false);
        ServiceLocator.Instance.LocationLoader.GetLocationController().RunMinigameAgain();
    }

    /// <summary>
    /// Closes the panel without playing, and the location comes back.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        ServiceLocator.Instance.LocationLoader.GetLocationController().HideMinigamePopup();
    }
}
