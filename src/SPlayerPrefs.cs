/*
 * Passes each call straight to Unity's PlayerPrefs with the same key and default, so values read
 * or written here and directly through PlayerPrefs are the same entries.
 */
using UnityEngine;

/// <summary>
/// The saved game's keys, kept in PlayerPrefs.
/// </summary>
public static class SPlayerPrefs
{
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Returns 0 when the key is absent and no default is given.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}
