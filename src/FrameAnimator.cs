/*
 * Plays a sprite sequence once. A subclass starts it by setting _frame, _elapsed and _playing, and
 * implements Show. Each Update adds up elapsed time, moves forward one frame per FrameTime, and
 * stops on the last frame, which stays shown.
 */
using UnityEngine;

/// <summary>
/// Plays Frames once, one frame every FrameTime seconds, on what the animator shows them on.
/// </summary>
public abstract class FrameAnimator : MonoBehaviour
{
    public Sprite[] Frames;

    public float FrameTime = 0.05f;

    protected int _frame;

    protected float _elapsed;

    protected bool _playing;

    private void Update()
    {
        if (!_playing || Frames == null || Frames.Length == 0)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        // The loop catches up after a long frame. With FrameTime 0.05 and a delta of 0.12, it
        // moves two frames and carries 0.02 over.
        while (_playing && _elapsed >= FrameTime)
        {
            _elapsed -= FrameTime;
            if (_frame >= Frames.Length - 1)
            {
                _playing = false;
            }
            else
            {
                _frame++;
            }
        }
        ShowFrame();
    }

    protected void ShowFrame()
    {
        if (Frames != null && _frame < Frames.Length)
        {
            Show(Frames[_frame]);
        }
    }

    protected abstract void Show(Sprite frame);
}
