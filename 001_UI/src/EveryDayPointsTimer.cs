/*
 * Counts down on screen to the end of the day of the manager's last recorded date and raises
 * Ev_TimerCompleted once that moment passes. RefreshTimer computes the target and starts a
 * coroutine that updates the HH:MM:SS text every second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saveable;

public class EveryDayPointsTimer : MonoBehaviour
{
    private bool ShowDebug = false;
    public delegate void OnEventTimerCompleted();
    public event OnEventTimerCompleted Ev_TimerCompleted;

    public Text TimeText = null;

    private EveryDayPointsManagerLegacy vrcPointsManager;
    private EveryDayItemDate vrcDay;
    private DateTime vrcNextDayDateTime;

    private void Awake()
    {
        // Debug logging stays off outside development builds, even if ShowDebug is set.
        ShowDebug = ShowDebug && Debug.isDebugBuild;
    }

    public void Init(EveryDayPointsManagerLegacy vrpManager)
    {
        vrcPointsManager = vrpManager;

        RefreshTimer();
    }

    private IEnumerator RefreshTimeCorountine()
    {
        while(true)
        {
            DateTime vrlNowTime = DateTime.UtcNow;
            TimeSpan vrlTimeStamp = vrcNextDayDateTime.Subtract(vrlNowTime);

            // Once the target has passed, the event fires once and the coroutine ends. A new one
            // starts only through RefreshTimer.
            if(vrlTimeStamp.TotalSeconds < 0)
            {
                if (ShowDebug == true)
                    Debug.Log("EveryDayPoints - UJEMNY CZAS : " + vrlNowTime.ToString());

                if (Ev_TimerCompleted != null)
                    Ev_TimerCompleted();

                break;
            }

            // Only the Hours, Minutes and Seconds parts of the span are shown; any whole days are
            // left out.
            string vrlTimeText = string.Format("{0:D2}:{1:D2}:{2:D2}", vrlTimeStamp.Hours, vrlTimeStamp.Minutes, vrlTimeStamp.Seconds);
            TimeText.text = vrlTimeText;

            yield return new WaitForSeconds(1f);
        }
    }

    public void RefreshTimer()
    {
        vrcDay = vrcPointsManager != null ? vrcPointsManager.GetLastDate() : null;

        // With no manager or no last date, no countdown is started.
        if (vrcDay != null)
        {
            vrcNextDayDateTime = new DateTime(vrcDay.LocalTime);
            if(EveryDayPointsManagerLegacy.DEBUG_MODE == true)
            {
                vrcNextDayDateTime = vrcNextDayDateTime.AddMinutes(EveryDayPointsManagerLegacy.DEBUG_MINUTES);
            }
            else
            {
                // LocalTime holds ticks. Adding a day, taking Date and subtracting a millisecond
                // gives the last instant of that same day, e.g. 14:30 becomes 23:59:59.999.
                vrcNextDayDateTime = vrcNextDayDateTime.AddDays(1).Date.AddMilliseconds(-1);
            }

            if (ShowDebug == true)
                Debug.Log("EveryDayPoints - RefreshTimer next date : " + vrcNextDayDateTime.ToString()); 

            StartCoroutine(RefreshTimeCorountine());
        }
    }
}
