using System;

/// <summary>
/// A minigame that LocationController runs; it calls back with the reward when it ends.
/// </summary>
public interface IMinigame
{
    void Show(Action<int> callback);
}
