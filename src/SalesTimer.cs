using System;

/// <summary>
/// The running sale's end.
/// </summary>
[Serializable]
public class SalesTimer : TimerObject
{
}
