/*
 * Shows a menu reward icon in its available or normal sprite according to the daily points
 * manager, and pulses its alpha while the current cycle day has a claimable reward. It handles the
 * manager's sequence event once, immediately if already set, then runs a once-per-second
 * coroutine. When the last saved visit day ends, that coroutine re-runs the manager's check,
 * refreshes the icon and restarts the timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuRewardButtonController : MonoBehaviour
{
    private static bool ShowDebug;

    public Sprite RewardAvailableSprite;
    public Sprite RewardNormalSprite;
    public Image Icon;

    private EveryDayPointsManagerLegacy _pointsManager;
    private GoTweenFlow _animFlow;

    private Saveable.EveryDayItemDate _day;
    private System.DateTime _nextDayDateTime;

    private void Awake()
    {
        ShowDebug &= Debug.isDebugBuild;
        _pointsManager = FindObjectOfType<EveryDayPointsManagerLegacy>();
    }

    private void Start()
    {
        if (_pointsManager != null)
        {
            if (_pointsManager.DaysSequenceSet)
            {
                OnDaysSequenceSet();
            }
            _pointsManager.OnDaysSequenceSet += OnDaysSequenceSet;
        }
    }

    private void OnDaysSequenceSet()
    {
        // After the first notification, later updates reach this button only through its own
        // timer.
        _pointsManager.OnDaysSequenceSet -= OnDaysSequenceSet;
        CheckIfRewardsIsAvailable();
        RefreshTimer();
    }

    private void CheckIfRewardsIsAvailable()
    {
        if (_pointsManager == null)
        {
            return;
        }

        int dayCurr = _pointsManager.DaysSequence;
        bool rewarded = _pointsManager.CheckIfCanRewardForDay(dayCurr);
        SetSprite(rewarded);
        if (rewarded)
        {
            StartRewardAvailableAnimation();
        }
    }

    private void SetSprite(bool available)
    {
        Icon.sprite = available ? RewardAvailableSprite : RewardNormalSprite;
    }

    private void StartRewardAvailableAnimation()
    {
        StopAnim();
        Color a = Icon.color;
        a.a = 1;
        Color b = a;
        b.a = 0;
        // The icon fades to transparent over 0.4 s, then back to opaque from 0.6 s. The completion
        // handler restarts the flow, so it loops until StopAnim removes the handler.
        GoTween go1 = new GoTween(Icon, 0.4f, new GoTweenConfig().setId(700).colorProp("color", b, false).setEaseType(GoEaseType.SineOut));
        GoTween go2 = new GoTween(Icon, 0.4f, new GoTweenConfig().setId(800).colorProp("color", a, false).setEaseType(GoEaseType.SineIn));
        _animFlow = new GoTweenFlow();
        _animFlow.insert(0f, go1);
        _animFlow.insert(0.6f, go2);
        _animFlow.setOnCompleteHandler(x =>
        {
            _animFlow.restart(true);
        });
        _animFlow.play();
    }

    private void OnDestroy()
    {
        StopCoroutine("RefreshTimeCorountine");
        StopAnim();
        if (_pointsManager != null)
        {
            _pointsManager.OnDaysSequenceSet -= OnDaysSequenceSet;
        }
    }

    private void StopAnim()
    {
        if(_animFlow != null)
        {
            // The handler is removed first so destroying the flow cannot restart it, and the icon
            // is left fully opaque afterwards.
            _animFlow.setOnCompleteHandler(null);
            _animFlow.pause();
            _animFlow.destroy();
            _animFlow = null;
            Color b = Icon.color;
            b.a = 1;
            Icon.color = b;
        }
    }

    private void RefreshTimer()
    {
        _day = _pointsManager != null ? _pointsManager.GetLastDate() : null;
        if (_day != null)
        {
            _nextDayDateTime = new System.DateTime(_day.LocalTime);
            if (EveryDayPointsManagerLegacy.DEBUG_MODE)
            {
                _nextDayDateTime = _nextDayDateTime.AddMinutes(EveryDayPointsManagerLegacy.DEBUG_MINUTES);
            }
            else
            {
                // Gives the last millisecond of the saved day; for example, a visit at 14:00 on
                // the 3rd gives 23:59:59.999 on the 3rd.
                _nextDayDateTime = _nextDayDateTime.AddDays(1).Date.AddMilliseconds(-1);
            }

            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - MenuRewardBtn - RefreshTimer next date : " + _nextDayDateTime.ToString());
            }
            // Stopping first keeps a single timer coroutine across repeated refreshes; the string
            // form allows stopping it by name.
            StopCoroutine("RefreshTimeCorountine");
            StartCoroutine("RefreshTimeCorountine");
        }
    }

    IEnumerator RefreshTimeCorountine()
    {
        while (true)
        {
            System.DateTime currentTime = System.DateTime.UtcNow;
            if (_nextDayDateTime.Subtract(currentTime).Seconds < 0)
            {
                if(ShowDebug)
                {
                    Debug.Log("EveryDayPoints - UJEMNY CZAS : " + currentTime.ToString());
                }
                // Once the deadline has passed, the manager records the new day and RefreshTimer
                // starts a fresh coroutine before this one ends.
                _pointsManager.Check();
                CheckIfRewardsIsAvailable();
                RefreshTimer();
                break;
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
