using UnityEngine;

/// <summary>
/// Plays Frames once on the SpriteRenderer on the same object, one frame every FrameTime seconds.
/// </summary>
public class ImageAnimator : MonoBehaviour
{
    public Sprite[] Frames;

    public float FrameTime = 0.05f;

    private SpriteRenderer _renderer;

    private int _frame;

    private float _elapsed;

    private bool _playing;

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

    private void Update()
    {
        if (!_playing)
        {
            return;
        }
        _elapsed += Time.deltaTime;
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

    private void ShowFrame()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }
        if (_renderer != null && Frames != null && _frame < Frames.Length)
        {
            _renderer.sprite = Frames[_frame];
        }
    }
}
