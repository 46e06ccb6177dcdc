using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the English or the Russian text in the Text on the same object, as LocalManager.Ru
/// selects. English and Russian hold the texts set in the scene.
/// </summary>
public class LocalText : MonoBehaviour
{
    public string English;
    public string Russian;

    public string TextEnglish
    {
        get { return English; }
        set
        {
            English = value;
            Apply();
        }
    }

    public string TextRussian
    {
        get { return Russian; }
        set
        {
            Russian = value;
            Apply();
        }
    }

    private void Awake()
    {
        // A LocalText given no texts leaves the Text as the scene set it.
        if (!string.IsNullOrEmpty(LocalManager.Ru ? Russian : English))
        {
            Apply();
        }
    }

    private void Apply()
    {
        Text text = GetComponent<Text>();
        if (text != null)
        {
            text.text = LocalManager.Ru ? Russian : English;
        }
    }
}
