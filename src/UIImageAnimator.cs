using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Frames once on the Image on the same object.
/// </summary>
public class UIImageAnimator : FrameAnimator
{
    public void StartAnimation()
    {
        _playing = true;
    }

    public void StopAnimation()
    {
        _playing = false;
    }

    /// <summary>
    /// Back to the first frame.
    /// </summary>
    public void ResetAnimation()
    {
        _frame = 0;
        _elapsed = 0;
        ShowFrame();
    }

    protected override void Show(Sprite frame)
    {
        var image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = frame;
        }
    }
}
