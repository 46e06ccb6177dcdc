using UnityEngine;

/// <summary>
/// One card of the pairs minigame. It is dealt from the deck to its place in the layout, turns
/// face up when tapped and hands itself to the CardController, which matches it or flips it back.
/// </summary>
public class Card : MonoBehaviour
{
    public int Type;

    public Sprite FrontImage;

    /// <summary>
    /// Matched with its pair: it stays face up.
    /// </summary>
    public bool Opened;

    /// <summary>
    /// Units a second while dealt or collected.
    /// </summary>
    public float Speed = 25f;

    /// <summary>
    /// Seconds a missed card stays face up, so the player sees it.
    /// </summary>
    public float FlipBackDelay = 0.5f;

    private CardController _controller;

    private SpriteRenderer _renderer;

    private Sprite _backImage;

    private Vector3 _place;

    private bool _faceUp;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _backImage = _renderer.sprite;
        _place = transform.localPosition;
    }

    public void setController(CardController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// One step of the deal from the deck, where the card was put, toward its place; true once
    /// there.
    /// </summary>
    public bool Begin(Vector3 from)
    {
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, _place, Speed * Time.deltaTime);
        return transform.localPosition == _place;
    }

    /// <summary>
    /// One step back to the deck; true once there.
    /// </summary>
    public bool End(Vector3 to)
    {
        transform.position = Vector3.MoveTowards(transform.position, to, Speed * Time.deltaTime);
        return transform.position == to;
    }

    public void FlipBack()
    {
        LeanTween.delayedCall(FlipBackDelay, () =>
        {
            _faceUp = false;
            _renderer.sprite = _backImage;
        });
    }

    public void ResetCard()
    {
        _faceUp = false;
        Opened = false;
        _renderer.sprite = _backImage;
        transform.localPosition = _place;
    }

    private void OnMouseDown()
    {
        if (_controller == null || _controller.givingCards || _faceUp || Opened)
        {
            return;
        }
        _faceUp = true;
        _renderer.sprite = FrontImage;
        _controller.OpenCard(this);
    }
}
