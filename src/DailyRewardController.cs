/*
 * Keeps one daily timer of 86400 seconds, reusing one from the time controller or creating it, and
 * listens to timer events. When that timer is waiting and the location is idle with its last
 * reward slide finished, the popup is shown two seconds later, once per reward level.
 */
using UnityEngine;

public class DailyRewardController : MonoBehaviour
{
    public PopupDailyReward Popup;
    
    private DailyTimer dailyTimer;
    private int lastLevel = -1;
    
    private bool shown;

    private void Start()
    {
        var timers = ServiceLocator.Instance.TimeController.GetTimers();
        // Takes the first timer that is a DailyTimer, or null if none is.
        dailyTimer = (DailyTimer) timers.Find((timer) => timer as DailyTimer != null);
        //Create timer
        if (dailyTimer == null)
        {
            dailyTimer = ServiceLocator.Instance.TimeController.CreateTimer<DailyTimer>(86400, 0);
        }

        ServiceLocator.Instance.TimeController.SubscribeToEvent(Handler);
    }

    private void Handler(TimerObject timer)
    {
        if (timer == dailyTimer)
        {
            // A change in reward level clears the shown flag, so each new level can show the popup
            // once.
            if (lastLevel != dailyTimer.RewardLevel)
            {
                shown = false;
            }
            
            //Skip if already shown
            if (shown)
            {
                return;
            }
            
            if (dailyTimer.IsWaiting)
            {
                var locationController = ServiceLocator.Instance.LocationLoader.GetLocationController();
                if (locationController == null)
                {
                    return;
                }
                
                //Idle state reached and last reward finished
                if (locationController.GetState() == LocationScene.LocationState.Idle &&
                    locationController.RewardController.FinalSlide.Finished)
                {
                    lastLevel = dailyTimer.RewardLevel;
                    
                    shown = true;

                    LeanTween.delayedCall(2f, () => { Popup.Show(); });
                }

            }

            // Wait runs on every daily timer event that gets past the shown check, whether or not
            // the popup was scheduled.
            dailyTimer.Wait();
            
        }
    }
}
