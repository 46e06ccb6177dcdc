using UnityEngine;

/// <summary>
/// The tutorial's pointing hand. It hides itself when it wakes and is shown when the tutorial
/// points at something.
/// </summary>
public class Finger : MonoBehaviour
{
    public static Finger Instance { get; private set; }

    /// <summary>
    /// Seconds of one move in Set.
    /// </summary>
    public float MoveTime = 1.5f;

    public float FadeTime = 0.3f;

    private Vector3 _restPosition;

    private void Awake()
    {
        Instance = this;
        _restPosition = transform.localPosition;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Appears at its place and bobs up and down.
    /// </summary>
    public void Show()
    {
        LeanTween.cancel(gameObject);
        transform.localPosition = _restPosition;
        gameObject.SetActive(true);
        LeanTween.alpha(gameObject, 1f, FadeTime);
        LeanTween.moveLocalY(gameObject, _restPosition.y + 0.3f, 0.5f).setEaseInOutQuad().setLoopPingPong();
    }

    /// <summary>
    /// Moves from one point to the other, over and over.
    /// </summary>
    public void Set(Vector3 from, Vector3 to)
    {
        LeanTween.cancel(gameObject);
        gameObject.SetActive(true);
        transform.position = from;
        LeanTween.alpha(gameObject, 1f, FadeTime);
        LeanTween.move(gameObject, to, MoveTime).setEaseInOutQuad().setLoopCount(-1);
    }

    public void Kill(bool animated)
    {
        LeanTween.cancel(gameObject);
        if (!animated || !gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            return;
        }
        LeanTween.alpha(gameObject, 0f, FadeTime).setOnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
