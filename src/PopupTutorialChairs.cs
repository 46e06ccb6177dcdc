using UnityEngine;

/// <summary>
/// The tutorial's hint to seat the cats in the chairs.
/// </summary>
public class PopupTutorialChairs : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
