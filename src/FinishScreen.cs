/*
 * Shows a level-finished screen once per level. Show does nothing if the PlayerPrefs key for that
 * level exists, and Hide writes the key and plays a click. Its Spine object is scaled to cover the
 * screen, based on the background sprite's size.
 */
using UnityEngine;

public class FinishScreen : MonoBehaviour
{
    public SpriteRenderer Background;
    public Transform SpineAnimation;

    private int _level;

    public void Show(int level)
    {
        if (PlayerPrefs.HasKey($"Finished {level}"))
            return;
        ResizeBackgroundToScreen();
        gameObject.SetActive(true);
        _level = level;
    }

    public void Hide()
    {
        // Show checks only whether the key exists, so storing 0 is enough; _level is 0 if Show
        // never ran.
        PlayerPrefs.SetInt($"Finished {_level}", 0);
        gameObject.SetActive(false);
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    private void ResizeBackgroundToScreen()
    {
        if (Background?.sprite == null)
            return;

        float spriteWidth = Background.sprite.bounds.size.x;
        float spriteHeight = Background.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        float ratio = Mathf.Max(worldScreenWidth / spriteWidth, worldScreenHeight / spriteHeight);

        SpineAnimation.localScale = new Vector3(ratio * 1.1f, ratio * 1.1f, 1f);
    }
}
