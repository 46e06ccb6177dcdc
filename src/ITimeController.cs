using System;
using System.Collections.Generic;

/// <summary>
/// The game clock and its timers; ServiceLocator adds a TimeController as this.
/// </summary>
public interface ITimeController
{
    /// <summary>
    /// Unix time in seconds; 0 until the clock has read the time.
    /// </summary>
    double GetCurrentTime();

    /// <summary>
    /// Makes a timer of kind T that ends the given seconds from now, hands it the arguments and
    /// registers it.
    /// </summary>
    T CreateTimer<T>(float seconds, params object[] args) where T : TimerObject, new();

    void AddTimer(TimerObject timer);

    List<TimerObject> GetTimers();

    void ClearTimers();

    void SubscribeToEvent(Action<TimerObject> handler);

    void Unsubscribe(Action<TimerObject> handler);
}
