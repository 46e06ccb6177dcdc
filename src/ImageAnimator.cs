using UnityEngine;

/// <summary>
/// Plays Frames once on the SpriteRenderer on the same object.
/// </summary>
public class ImageAnimator : FrameAnimator
{
    /// <summary>
    /// Plays from the first frame.
    /// </summary>
    public void StartAnimation()
    {
        _frame = 0;
        _elapsed = 0;
        _playing = Frames != null && Frames.Length > 0;
        ShowFrame();
    }

    protected override void Show(Sprite frame)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = frame;
        }
    }
}
