using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Frames once on the Image on the same object, one frame every FrameTime seconds.
/// </summary>
public class UIImageAnimator : MonoBehaviour
{
    public Sprite[] Frames;

    public float FrameTime = 0.05f;

    private Image _image;

    private int _frame;

    private float _elapsed;

    private bool _playing;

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

    private void Update()
    {
        if (!_playing || Frames == null || Frames.Length == 0)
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
        if (_image == null)
        {
            _image = GetComponent<Image>();
        }
        if (_image != null && Frames != null && _frame < Frames.Length)
        {
            _image.sprite = Frames[_frame];
        }
    }
}
