/*
 * Schedules local reminders when the app loses focus and cancels them when it regains focus. One
 * is a daily-reward reminder 24 h ahead; the other, scheduled when cats are working on a chest,
 * fires when the work timer ends. The notification ids are kept in PlayerPrefs, so the next focus
 * change can cancel reminders scheduled before a restart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationController : MonoBehaviour
{
    public Texture2D BigIcon;

    /// <summary>
    /// Returns -1 when nothing has been stored yet.
    /// </summary>
    private int _workNotificationId
    {
        get { return PlayerPrefs.GetInt("_workNotificationId", -1); }

        set { PlayerPrefs.SetInt("_workNotificationId", value); }
    }

    private int _dailyNotificationId
    {
        get { return PlayerPrefs.GetInt("_dailyNotificationId", -1); }

        set { PlayerPrefs.SetInt("_dailyNotificationId", value); }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Rescheduled on each focus loss, so the 24 h delay counts from the last time the app
            // was left.
            ResetDailyNotification();
            SetWorkNotification();
        }
        else
        {
            LocalNotification.CancelNotification(_workNotificationId);
            LocalNotification.CancelNotification(_dailyNotificationId);
        }
    }

    private void ResetDailyNotification()
    {
        // The previous reminder is cancelled first, so this code keeps at most one daily reminder
        // pending.
        LocalNotification.CancelNotification(_dailyNotificationId);

        _dailyNotificationId = LocalNotification.SendNotification(
            1,
            86400L,
            LocalManager.Ru ? "Ежедневное напоминание!" : "Daily Notification!",
            LocalManager.Ru ? "Заходи, забери своюб ежедневную награду!" : "Come claim your daily reward!",
            LocalNotification.AndroidSmallIcon.Chest,
            BigIcon);
    }

    private void SetWorkNotification()
    {
        LocationController locationController = ServiceLocator.Instance.LocationLoader.GetLocationController();

        CatsWorkTimer timer = null;

        // The timer comes from the loaded location. If none is loaded, a saved work timer for
        // location 0 is looked up, but only when that location is in progress.
        if (locationController != null)
        {
            timer = (CatsWorkTimer)locationController.GetWorkTimer();
        }
        else
        {
            if (ServiceLocator.Instance.Profile.IsLocationInProgress(0))
            {
                List<TimerObject> timers = ServiceLocator.Instance.TimeController.GetTimers();

                timer = (CatsWorkTimer)timers.Find(t => t.Type == "CatsWorkTimer" && ((CatsWorkTimer)t).LocationID == 0);
            }
        }

        if (timer == null)
            return;

        // A chest of rarity 0 gets no notification.
        if (timer.ChestRarity == 0)
            return;

        double timeEnd = timer.TimeEnd;
        double currentTime = ServiceLocator.Instance.TimeController.GetCurrentTime();

        // Only timers with more than 30 s left are announced; for example, 120 s left schedules a
        // notification 120 s ahead.
        if (timeEnd - currentTime > 30)
        {
            LocalNotification.CancelNotification(_workNotificationId);

            _workNotificationId = LocalNotification.SendNotification(
                0,
                (long)(timeEnd - currentTime),
                LocalManager.Ru ? "Котики открыли сундук!" : "Cats opened the chest!",
                LocalManager.Ru ? "Заходи в игру, собери награду!" : "Come claim the rewards!",
                LocalNotification.AndroidSmallIcon.Chest,
                BigIcon);
        }
    }
}
