using UnityEngine;

/// <summary>
/// The game speaks Russian on a Russian system and English elsewhere.
/// </summary>
public static class LocalManager
{
    public static bool Ru
    {
        get { return Application.systemLanguage == SystemLanguage.Russian; }
    }
}
