/*
 * Shows how long a search timer still runs as hours:minutes:seconds, filled once on Show and again
 * each frame while the popup is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers to cut a running search short with a video; its button calls
/// LocationController.SkipBreeding.
/// </summary>
public class PopupSkipChest : MonoBehaviour
{
    public Text TimeLeftText;

    private TimerObject _timer;

    public void Show(TimerObject timer)
    {
        _timer = timer;
        gameObject.SetActive(true);
        UpdateTimeLeft();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        UpdateTimeLeft();
    }

    private void UpdateTimeLeft()
    {
        if (_timer == null)
        {
            TimeLeftText.text = string.Empty;
            return;
        }
        // Clamped at zero so a passed end shows 00:00:00; 3725 seconds left shows 01:02:05.
        int seconds = Mathf.Max(0, (int)(_timer.TimeEnd - ServiceLocator.Instance.TimeController.GetCurrentTime()));
        TimeLeftText.text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
