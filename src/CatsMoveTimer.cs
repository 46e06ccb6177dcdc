using System;

/// <summary>
/// Paces the idle cats' wandering in a location.
/// </summary>
[Serializable]
public class CatsMoveTimer : TimerObject
{
}
