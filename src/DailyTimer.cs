using System;
using UnityEngine;

/// <summary>
/// The daily reward: when it ends, the reward of RewardLevel can be claimed (levels 0 to 3 are
/// coins, level 4 the chest day). The start is the time of the last claim.
/// </summary>
[Serializable]
public class DailyTimer : TimerObject
{
    [SerializeField]
    private int _rewardLevel;
    [SerializeField]
    private double _timeStart;

    public int RewardLevel
    {
        get { return _rewardLevel; }
    }

    public void Initialize(double start, double end, int level)
    {
        _timeStart = start;
        TimeEnd = end;
        _rewardLevel = level;
        _waiting = false;
    }

    /// <summary>
    /// True when more than the given seconds have passed since the start.
    /// </summary>
    public bool IsOutdated(double seconds)
    {
        return ServiceLocator.Instance.TimeController.GetCurrentTime() - _timeStart > seconds;
    }

    /// <summary>
    /// A claim: the next reward comes the given seconds from now, one level up; after the chest
    /// day the streak starts again at level 0.
    /// </summary>
    public override void ResetTimer(float seconds)
    {
        base.ResetTimer(seconds);
        _timeStart = ServiceLocator.Instance.TimeController.GetCurrentTime();
        _rewardLevel = (_rewardLevel + 1) % 5;
    }

    /// <summary>
    /// The argument is the reward level; the start is now.
    /// </summary>
    internal override void SetArguments(object[] args)
    {
        Initialize(ServiceLocator.Instance.TimeController.GetCurrentTime(), TimeEnd, (int)args[0]);
    }
}
