using UnityEngine;

/// <summary>
/// The settings screen, opened by the top bar's settings button.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
    public void Initialize()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
