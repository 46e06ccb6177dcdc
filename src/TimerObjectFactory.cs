using System;
using UnityEngine;

/// <summary>
/// Reads back a timer written by TimerObject.Serialize as the kind named in its Type.
/// </summary>
public static class TimerObjectFactory
{
    /// <summary>
    /// Returns null for text that is not a saved timer or names no kind of TimerObject.
    /// </summary>
    public static TimerObject Deserialize(string text)
    {
        try
        {
            TimerObject header = JsonUtility.FromJson<TimerObject>(text);
            if (header == null || string.IsNullOrEmpty(header.Type))
            {
                return null;
            }

            Type kind = typeof(TimerObject).Assembly.GetType(header.Type);
            if (kind == null || !kind.IsSubclassOf(typeof(TimerObject)))
            {
                return null;
            }

            return JsonUtility.FromJson(text, kind) as TimerObject;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
