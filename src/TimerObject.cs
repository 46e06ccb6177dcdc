using System;
using UnityEngine;

/// <summary>
/// A countdown on the game clock (ITimeController.GetCurrentTime, in seconds). TimeController
/// raises its event every frame once TimeEnd has passed, until the timer is stopped. Saved with
/// Serialize and read back by TimerObjectFactory, which finds the kind by Type.
/// </summary>
[Serializable]
public class TimerObject
{
    [SerializeField]
    private string _type;
    [SerializeField]
    private double _timeEnd;
    [SerializeField]
    private bool _done;
    [SerializeField]
    protected bool _waiting;
    [SerializeField]
    private bool _taken;

    public TimerObject()
    {
        _type = GetType().Name;
    }

    /// <summary>
    /// The class name of the kind, for example "SalesTimer".
    /// </summary>
    public string Type
    {
        get { return _type; }
    }

    public double TimeEnd
    {
        get { return _timeEnd; }
        set { _timeEnd = value; }
    }

    /// <summary>
    /// A stopped timer is dropped by TimeController and is not saved.
    /// </summary>
    public bool Done
    {
        get { return _done; }
    }

    /// <summary>
    /// Its end was handled and it waits for the player, for example a chest to take.
    /// </summary>
    public bool IsWaiting
    {
        get { return _waiting; }
    }

    public bool IsTaken
    {
        get { return _taken; }
    }

    public void Stop()
    {
        _done = true;
    }

    public void Wait()
    {
        _waiting = true;
    }

    public void Take()
    {
        _taken = true;
    }

    /// <summary>
    /// Runs the timer again for the given seconds from now.
    /// </summary>
    public virtual void ResetTimer(float seconds)
    {
        _timeEnd = ServiceLocator.Instance.TimeController.GetCurrentTime() + seconds;
        _waiting = false;
    }

    public string Serialize()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Takes the arguments given to ITimeController.CreateTimer after the seconds.
    /// </summary>
    internal virtual void SetArguments(object[] args)
    {
    }
}
