using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the Unix time once when it starts and adds the time since startup, so the clock moves
/// with the app. Every frame it raises its event for each registered timer whose end has passed
/// and that is not done, again and again until a handler resets or stops it.
/// </summary>
public class TimeController : MonoBehaviour, ITimeController
{
    private List<TimerObject> _timers = new List<TimerObject>();

    private Action<TimerObject> _timerEvent;

    private double _startTime;

    private void Start()
    {
        _startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public double GetCurrentTime()
    {
        if (_startTime == 0)
        {
            return 0;
        }
        return _startTime + Time.realtimeSinceStartup;
    }

    public T CreateTimer<T>(float seconds, params object[] args) where T : TimerObject, new()
    {
        T timer = new T();
        timer.TimeEnd = GetCurrentTime() + seconds;
        timer.SetArguments(args);
        AddTimer(timer);
        return timer;
    }

    public void AddTimer(TimerObject timer)
    {
        _timers.Add(timer);
    }

    public List<TimerObject> GetTimers()
    {
        return _timers;
    }

    public void ClearTimers()
    {
        _timers.Clear();
    }

    public void SubscribeToEvent(Action<TimerObject> handler)
    {
        _timerEvent += handler;
    }

    public void Unsubscribe(Action<TimerObject> handler)
    {
        _timerEvent -= handler;
    }

    private void Update()
    {
        if (_startTime == 0)
        {
            return;
        }

        _timers.RemoveAll(timer => timer == null || timer.Done);

        // A copy, as handlers create and stop timers.
        TimerObject[] timers = _timers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            if (timers[i].Done || timers[i].TimeEnd > GetCurrentTime())
            {
                continue;
            }
            if (_timerEvent != null)
            {
                _timerEvent(timers[i]);
            }
        }
    }
}
