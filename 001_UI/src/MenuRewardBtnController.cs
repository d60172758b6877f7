using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward button on menu controller
/// </summary>
public class MenuRewardBtnController : MonoBehaviour 
{
    /// <summary>
    /// Dodatkowy log do konsoli dla buildów roboczych
    /// </summary>
    private static bool ShowDebug = false;


    /// <summary>
    /// Sprite refer to icon when reward is avaiable
    /// </summary>
    public Sprite RewardAvailableSprite;

    /// <summary>
    /// Sprite refer to icon when reward is normal
    /// </summary>
    public Sprite RewardNormalSprite;

    /// <summary>
    /// Ref to icon button
    /// </summary>
    public Image Icon;


    /// <summary>
    /// Every day points manager
    /// </summary>
    private EveryDayPointsManager vrcPointsManager;

    /// <summary>
    /// Reward available anim flow
    /// </summary>
    private GoTweenFlow vrcAnimFlow;

    /// <summary>
    /// Actual Day which user would like get now
    /// </summary>
    private EveryDayItemDate vrcDay;

    /// <summary>
    /// Next day
    /// </summary>
    private DateTime vrcNextDayDateTime;


    private void Awake()
    {
        #region Debug

        // Static and shared by all instances. Logging can only be enabled in debug builds.
        ShowDebug = ShowDebug && Debug.isDebugBuild;

        #endregion //Debug
        vrcPointsManager = FindObjectOfType<EveryDayPointsManager>();
    }


    private void Start ()
    {
        // Without an EveryDayPointsManager in the scene, the icon keeps its default sprite and no
        // timer runs.
        if (vrcPointsManager != null)
        {
            // If the sequence was already set before Start, it is handled immediately instead of
            // waiting for the event.
            if (vrcPointsManager.Pr_DaysSequenceSet)
            {
                OnDaysSequenceSet();
            }

            vrcPointsManager.Ev_DaysSequenceSet += OnDaysSequenceSet;
        }
	}


    /// <summary>
    /// Respond to days sequence set
    /// </summary>
    private void OnDaysSequenceSet()
    {
        // One-shot: the handler detaches itself on first call.
        vrcPointsManager.Ev_DaysSequenceSet -= OnDaysSequenceSet;
        CheckIfRewardsIsAvailable();
        RefreshTimer();
    }

    /// <summary>
    /// Check if reward is available for current day
    /// </summary>
    private void CheckIfRewardsIsAvailable()
    {
        if (vrcPointsManager == null)
        {
            return;
        }

        int vrlDaySequence = vrcPointsManager.Pr_DaysSequence;
        bool vrlAvailable = vrcPointsManager.CheckIfCanRewardForDay(vrlDaySequence);
        SetSprite(vrlAvailable);

        if (vrlAvailable)
        {
            StartRewardAvailableAnimation();
        }
    }


    /// <summary>
    /// Change sprite refer to avaiablity
    /// </summary>
    /// <param name="vrpAvailable"></param>
    private void SetSprite(bool vrpAvailable)
    {
        Icon.sprite = vrpAvailable ? RewardAvailableSprite : RewardNormalSprite;
    }



    /// <summary>
    /// Start anim refer to reward available state
    /// </summary>
    private void StartRewardAvailableAnimation()
    {
        // A running flow is stopped first, so repeated checks never stack two looping pulses.
        StopAnim();

        Color vrlFinalColor = Icon.color;
        vrlFinalColor.a = 1f;

        Color vrlAlpha = vrlFinalColor;
        vrlAlpha.a = 0f;

        //Fade
        GoTween vrlFadeTween = new GoTween(Icon, 0.4f, new GoTweenConfig()
            .setId(700).colorProp("color", vrlAlpha).setEaseType(GoEaseType.SineOut));

        //Show
        GoTween vrlShowTween = new GoTween(Icon, 0.4f, new GoTweenConfig()
            .setId(800).colorProp("color", vrlFinalColor).setEaseType(GoEaseType.SineIn));

        // The fade-out runs from 0 to 0.4 s and the fade-in runs from 0.6 to 1.0 s. The icon stays
        // invisible between 0.4 and 0.6 s, and each cycle lasts 1.0 s.
        vrcAnimFlow = new GoTweenFlow();
        vrcAnimFlow.insert(0f, vrlFadeTween);
        vrcAnimFlow.insert(0.6f, vrlShowTween);

        // Restarting on completion loops the pulse until StopAnim clears this handler.
        vrcAnimFlow.setOnCompleteHandler(delegate(AbstractGoTween x)
        {
            vrcAnimFlow.restart();
        });

        vrcAnimFlow.play();
    }


    /// <summary>
    /// Stop anim flow on destroy
    /// </summary>
    private void OnDestroy()
    {
        StopCoroutine("RefreshTimeCorountine");

        StopAnim();

        if (vrcPointsManager != null)
        {
            vrcPointsManager.Ev_DaysSequenceSet -= OnDaysSequenceSet;
        }
    }


    /// <summary>
    /// Stop anim reward available
    /// </summary>
    private void StopAnim()
    {
        if (vrcAnimFlow != null)
        {
            // The handler is cleared before destroy so the flow cannot restart itself.
            vrcAnimFlow.setOnCompleteHandler(null);
            vrcAnimFlow.pause();
            vrcAnimFlow.destroy();

            vrcAnimFlow = null;

            // Alpha is reset to 1 so a stopped pulse never leaves the icon half-faded.
            Color vrlColor = Icon.color;
            vrlColor.a = 1f;

            Icon.color = vrlColor;
        }
    }


    /// <summary>
    /// Refresh timer logic
    /// </summary>
    private void RefreshTimer()
    {
        vrcDay = vrcPointsManager == null ? null : vrcPointsManager.GetLastDate();

        if (vrcDay != null)
        {
            vrcNextDayDateTime = new DateTime(vrcDay.Pr_LocalTime);

            if (EveryDayPointsManager.DEBUG_MODE)
            {
                vrcNextDayDateTime = vrcNextDayDateTime.AddMinutes(EveryDayPointsManager.DEBUG_MINUTES);
            }
            else
            {
                // Deadline is one millisecond before midnight of the last date's day. For example,
                // 14:30 on day D gives 23:59:59.999 on day D.
                vrcNextDayDateTime = vrcNextDayDateTime.AddDays(1).Date.AddMilliseconds(-1);
            }
            
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - MenuRewardBtn - RefreshTimer next date : " + vrcNextDayDateTime.ToString());
            }

            // Stop, then start, so only one timer coroutine runs. The string overload is needed to
            // stop a coroutine that was started by name.
            StopCoroutine("RefreshTimeCorountine");
            StartCoroutine("RefreshTimeCorountine");
        }
    }


    /// <summary>
    /// Corountine refreshing timer
    /// </summary>
    /// <returns></returns>
    private IEnumerator RefreshTimeCorountine()
    {
        while (true)
        {
            DateTime vrlNowTime = DateTime.UtcNow;
            TimeSpan vrlTimeStamp = vrcNextDayDateTime.Subtract(vrlNowTime);
            
            if (vrlTimeStamp.Seconds < 0)
            {
                if (ShowDebug)
                {
                    Debug.Log("EveryDayPoints - UJEMNY CZAS : " + vrlNowTime.ToString());
                }

                // Once the deadline passes, availability is rechecked and RefreshTimer schedules
                // the next deadline. The break then ends this loop.
                vrcPointsManager.Check();
                CheckIfRewardsIsAvailable();
                RefreshTimer();

                break;  
            }

            // Polls once per second.
            yield return new WaitForSeconds(1f);
        }
    }
}
