/*
 * Tracks consecutive daily visits and per-day star rewards, keeping visit dates and rewards in an
 * encrypted save record. On Start it loads or creates that record and runs the sequence check. The
 * check compares the current UTC ticks and a process-time value against the stored maximum date
 * and the newest saved date. When the clock appears to have moved back, or the wall-clock and
 * process-time gaps disagree, dates and rewards are cleared. The streak is then counted over the
 * sorted dates, folded into a 1–5 position of a five-day cycle, saved, and announced through
 * OnDaysSequenceSet.
 */
using Saveable;
using System;
using System.Collections.Generic;
using UnityEngine;
using static Saveable.GameSaver;

/// <summary>
/// Init fetches EveryDayNTPCheck from this GameObject for server-time requests, so Unity adds it
/// alongside this component.
/// </summary>
[RequireComponent(typeof(EveryDayNTPCheck))]
public class EveryDayPointsManagerLegacy : Core.CoreBehaviour
{
    /// <summary>
    /// Gates the Debug.Log and AddLog diagnostics; Awake forces it off outside development builds.
    /// </summary>
    private bool ShowDebug;

    /// <summary>
    /// When true, Init loads or creates the EveryDayPointsLog record and AddLog appends entries to
    /// it; when false, AddLog does nothing.
    /// </summary>
    private bool XmlLogEnable;

    /// <summary>
    /// Switches IsSameDay, IsNextDay and the menu button timer from calendar days to DEBUG_MINUTES
    /// windows; Awake forces it off outside development builds.
    /// </summary>
    public static bool DEBUG_MODE = false;
    public static int DEBUG_MINUTES = 5;
    /// <summary>
    /// When set, a check that ended in a reset records a 1-star reward for day 1 before saving.
    /// </summary>
    public static bool FIRST_DAY_HACK_ENABLE = true;

    private const bool USER_SERVER_TIME = false;

    /// <summary>Czas po którym sprawdzimy czas ponownie z serwera</summary>
    private const float NEXT_CHECK_TIME_DIFF = 30 * 60f;

    /// <summary>Czas po którym odebranie jest dostępne - 24h</summary>
    private const long MIN_TIME_TO_GET_PRIZE = 86400000L;
    /// <summary>Maksymalny czas do odebrania nagrody - 48h</summary>
    private const long MAX_TIME_TO_GET_PRIZE = 172800000L;

    /// <summary>
    /// Persistent record under the key "EveryDayItems" holding the visit dates (Items), stars per
    /// day, and MaxDate, the latest LocalTime seen by any check.
    /// </summary>
    private SaveRecord<EveryDayItems> Saved { get; set; }

    #region Sequence
    /// <summary>
    /// Position within the five-day cycle, 1 to 5, derived from TotalDaysSequence in
    /// OnSequenceDays.
    /// </summary>
    public int DaysSequence { get; set; }

    /// <summary>
    /// Streak length from the last check; the reward queries and writes pass it to the saved
    /// record.
    /// </summary>
    public int TotalDaysSequence { get; set; }

    public event OnEventDaysSequenceSet OnDaysSequenceSet;

    public delegate void OnEventDaysSequenceSet();

    /// <summary>
    /// Becomes true after the first sequence computation, so a listener that subscribes late can
    /// read the values at once instead of waiting for the event.
    /// </summary>
    public bool DaysSequenceSet { get; set; }

    #endregion

    public SaveRecord<EveryDayPointsLog> ExternalLog { get; set; }

    private EveryDayNTPCheck _ntpCheck;

    /// <summary>
    /// Unscaled time of the next server-time attempt after a failure, or -1 when none is scheduled.
    /// </summary>
    private float _nextUpdateCheckTime;

    private void Awake()
    {
        // &= can only clear a flag: outside a development build both become false, while inside
        // one they keep their assigned value.
        ShowDebug &= Debug.isDebugBuild;
        DEBUG_MODE &= Debug.isDebugBuild;

        // When more than one instance exists during Awake, this one destroys its GameObject and
        // returns, so it neither persists across scenes nor runs Start.
        EveryDayPointsManagerLegacy[] manager = FindObjectsOfType<EveryDayPointsManagerLegacy>();
        if (manager != null && manager.Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        _ntpCheck = GetComponent<EveryDayNTPCheck>();
        // No retry is pending at startup.
        _nextUpdateCheckTime = -1;
        // A null Value means nothing usable was loaded, so a fresh empty EveryDayItems is created
        // under the same key.
        Saved = SaveRecord<EveryDayItems>.LoadEncrypted("EveryDayItems");
        if (Saved.Value == null)
        {
            Saved = new SaveRecord<EveryDayItems>("EveryDayItems", new EveryDayItems());
        }

        if (XmlLogEnable)
        {
            ExternalLog = new SaveRecord<EveryDayPointsLog>("EveryDayPointsLog");
            ExternalLog.Load();
            if (ExternalLog.Value == null)
            {
                ExternalLog = new SaveRecord<EveryDayPointsLog>("EveryDayPointsLog", new EveryDayPointsLog());
            }

            AddLog("GAME RUN - DEVICE MODEL : " + SystemInfo.deviceModel + " DEVICE NAME : " + SystemInfo.deviceName, true);
        }

        // The sequence is evaluated right away, without a server timestamp.
        Check();
    }

    public void Check()
    {
        // Zero stands for "no server time"; the value is only stored in today.Timestamp and plays
        // no part in the comparisons.
        CheckSquenceDays(0);
    }

    /// <summary>
    /// Shifts only LocalTime by vrpDays and keeps ProcTime at now; for example, vrpDays 1 moves
    /// LocalTime 24 hours ahead.
    /// </summary>
    private EveryDayItemDate CreateDate(int vrpDays)
    {
        EveryDayItemDate date = CreateCurrentTime();
        var x = new DateTime(date.LocalTime);
        x = x.AddDays(vrpDays);
        date.LocalTime = x.Ticks;
        return date;
    }

    private EveryDayItemDate CreateCurrentTime()
    {
        // LocalTime holds UTC ticks (100 ns units), and ProcTime is compared as milliseconds in
        // IsEveryDayDateSimilarDistanceToCurrentValues.
        EveryDayItemDate date = new EveryDayItemDate
        {
            LocalTime = DateTime.UtcNow.Ticks,
            ProcTime = EveryDayTimeTickSystem.GetRealTime()
        };

        return date;
    }

    public EveryDayItemDate GetLastDate()
    {
        // Returns the latest saved date by LocalTime, or null when the list is empty.
        List<EveryDayItemDate> list = GetRevertedDays();
        if (list.Count != 0)
        {
            return list[list.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Jest zbyt dużo przypadków żeby to logiczne zamodelować
    /// nie wszystko jest precyzyjne w tej metodzie. Tzn tam gdzie można bezpośrednio otworzyć
    /// zabawę aplikacji na urządzeniu. Reset itd w tych sytuacjach robimy ogólnie reset punktów.
    /// </summary>
    private void CheckSquenceDays(long vrpServerTime)
    {
        EveryDayItemDate today = CreateCurrentTime();
        today.Timestamp = vrpServerTime;
        List<EveryDayItemDate> days = GetRevertedDays();
        EveryDayItemDate lastDate = days.Count == 0 ? null : days[days.Count - 1];
        // MaxDate is the highest LocalTime seen so far. A current time below it means the clock
        // went back since an earlier check, so the history is cleared and a new sequence starts
        // with the reset flag set.
        if (Saved.Value.MaxDate <= today.LocalTime)
        {
            Saved.Value.MaxDate = today.LocalTime;
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - Ustawiamy maksymalna date");
                AddLog("EveryDayPoints - CheckSequenceDays - Ustawiamy maksymalna date");
            }
        }
        else
        {
            ResetDatesAndRewards(false);
            OnCheckSequence(today, true);
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - ktoś się bawi w cofanie czasu");
                AddLog("EveryDayPoints - CheckSequenceDays - ktoś się bawi w cofanie czasu");
            }
            return;
        }

        // With no saved dates, the sequence starts without a reset.
        if (lastDate == null)
        {
            OnCheckSequence(today, false);
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - nic nie ma na liście. Można śmiało przyznawać punkty");
                AddLog("EveryDayPoints - CheckSequenceDays - nic nie ma na liście. Można śmiało przyznawać punkty");
            }
            return;
        }

        // A newest saved date later than now also means the clock moved back, so the history is
        // cleared and counting restarts with the reset flag set.
        if (lastDate.LocalTime > today.LocalTime)
        {
            ResetDatesAndRewards(false);
            OnCheckSequence(today, true);
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - czas poprzednio zapisany był większy od dnia dziejszego. - ktos sie bawi czasem");
                AddLog("EveryDayPoints - CheckSequenceDays - czas poprzednio zapisany był większy od dnia dziejszego. - ktos sie bawi czasem");
            }
        }

        // A smaller ProcTime than the saved one means the process-time counter restarted, so the
        // two gaps cannot be compared and the sequence is evaluated as it stands.
        if (lastDate.ProcTime > today.ProcTime)
        {
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - wygląda na to że nastąpił reset telefonu (wyłączenie). ");
                AddLog("EveryDayPoints - CheckSequenceDays - wygląda na to że nastąpił reset telefonu (wyłączenie). ");
            }
            OnCheckSequence(today, false);
        }
        else if (IsEveryDayDateSimilarDistanceToCurrentValues(lastDate, today.LocalTime, today.ProcTime))
        {
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - sprawdzamy czy różnice są w miarę poprawne");
                AddLog("EveryDayPoints - CheckSequenceDays - sprawdzamy czy różnice są w miarę poprawne");
            }
            OnCheckSequence(today, false);
        }
        else
        {
            ResetDatesAndRewards(false);
            OnCheckSequence(today, true);
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - więcej rzeczy się mogło zmienić. Traktujemy to po prostu jako reset (zbyt długi okres)");
                AddLog("EveryDayPoints - CheckSequenceDays - więcej rzeczy się mogło zmienić. Traktujemy to po prostu jako reset (zbyt długi okres)");
            }
        }
    }

    /// <summary>
    /// Sprawdza czy różnica czasu lokalnego i różnica czasu procesora od ostatniej daty są zbliżone
    /// </summary>
    private bool IsEveryDayDateSimilarDistanceToCurrentValues(EveryDayItemDate vrplastDate, long vrpCurrentTime, long vrpCurrentProc)
    {
        // Both gaps are taken in milliseconds. For example, a date saved 10 hours ago gives
        // diffDate 36,000,000; a diffProc of 35,990,000 differs by 10,000, which is under 60,000,
        // so the result is true. Moving the clock a day forward adds 86,400,000 and the result is
        // false.
        long diffDate = vrpCurrentTime - vrplastDate.LocalTime;
        long diffProc = vrpCurrentProc - vrplastDate.ProcTime;
        diffDate = (long)TimeSpan.FromTicks(diffDate).TotalMilliseconds;

        if (ShowDebug)
        {
            DateTime date = new DateTime(vrplastDate.LocalTime);
            DateTime date2 = new DateTime(vrpCurrentTime);
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - DiffDate " + diffDate + " DiffProc " + diffProc);
                Debug.Log("EveryDayPoints - current date(ms) : " + vrpCurrentTime + " last date(ms) : " + vrplastDate.LocalTime);
                Debug.Log("EveryDayPoints last date : " + date.ToString() + " current date : " + date2);
                AddLog("EveryDayPoints - DiffDate " + diffDate + " DiffProc " + diffProc);
                AddLog("EveryDayPoints - current date(ms) : " + vrpCurrentTime + " last date(ms) : " + vrplastDate.LocalTime);
                AddLog("EveryDayPoints last date : " + date.ToString() + " current date : " + date2);
            }
        }

        // Przedział +/- 1 minuta - tolerancja chroniąca przed przypadkami brzegowymi (np reset czasu itd)
        if (Mathf.Abs(diffDate - diffProc) < 60 * 1000)
        {
            AddLog("EveryDayPoints IsEveryDayDateSimilarDistanceToCurrentValues return true");
            return true;
        }
        AddLog("EveryDayPoints IsEveryDayDateSimilarDistanceToCurrentValues return false");
        return false;
    }

    public List<EveryDayItemDate> GetDays()
    {
        return Saved.Value.Items;
    }

    /// <summary>
    /// Returns a sorted copy, oldest first by LocalTime, and leaves the saved list in insertion
    /// order. It is empty, not null, when Items is null or empty.
    /// </summary>
    public List<EveryDayItemDate> GetRevertedDays()
    {
        List<EveryDayItemDate> reverted = new List<EveryDayItemDate>();
        if (Saved.Value.Items != null && Saved.Value.Items.Count > 0)
        {
            reverted.AddRange(Saved.Value.Items);
            reverted.Sort((x, y) => x.LocalTime.CompareTo(y.LocalTime));
        }

        return reverted;
    }

    /// <summary>
    /// On failure, the next attempt is scheduled NEXT_CHECK_TIME_DIFF (30 minutes) of unscaled time
    /// later; on success, the time goes to OnCorrectTimeFromServer.
    /// </summary>
    private void OnServerTimeStatus(bool vrpSuccess, long vrpTime)
    {
        if (!vrpSuccess)
        {
            UpdateNextCheckTime(true);
            return;
        }

        OnCorrectTimeFromServer(vrpTime);
    }

    private void OnCorrectTimeFromServer(long vrpTime)
    {
    }

    /// <summary>
    /// Czy można dodać bieżący czas
    /// </summary>
    private bool CheckCanAddCurrentTime(EveryDayItemDate vrpItemDate)
    {
        // Compares against the last item in stored order, not sorted order. A null or empty list
        // returns true, so the first visit is recorded.
        List<EveryDayItemDate> days = Saved.Value.Items;
        if (days == null || days.Count == 0)
        {
            return true;
        }

        EveryDayItemDate lastDate = days[days.Count - 1];
        return !IsSameDay(vrpItemDate.LocalTime, lastDate.LocalTime);
    }

    /// <summary>
    /// In normal mode, the calendar year, month and day of the tick values are compared. In debug
    /// mode, the year, month and minute-of-hour must match and the gap must be under DEBUG_MINUTES
    /// minutes; for example, 10:03:10 and 10:03:50 with 5 minutes gives true.
    /// </summary>
    private bool IsSameDay(long vrpDateOne, long vrpDateTwo)
    {
        DateTime first = new DateTime(vrpDateOne);
        DateTime second = new DateTime(vrpDateTwo);
        if (ShowDebug)
        {
            Debug.Log("EveryDayPoints - IsSameDay = " + first.ToString() + " " + second.ToString());
            AddLog("EveryDayPoints - IsSameDay = " + first.ToString() + " " + second.ToString());
        }
        bool result = false;
        if (DEBUG_MODE)
        {
            result = first.Year == second.Year && first.Month == second.Month && first.Minute == second.Minute;
            TimeSpan diff = second.Subtract(first);
            double seconds = diff.TotalSeconds;
            if (ShowDebug)
            {
                Debug.Log("EveryDayPoints - IsSameDay DIFF " + diff + " ROUND : " + seconds);
                AddLog("EveryDayPoints - IsSameDay DIFF " + diff + " ROUND : " + seconds);
            }
            bool inTime = Mathf.Abs((float)seconds) < 60f * DEBUG_MINUTES;
            return result && inTime;
        }
        result = first.Year == second.Year && first.Month == second.Month && first.Day == second.Day;
        return result;
    }

    /// <summary>
    /// In normal mode, adding one day to the first date must land on the second date's calendar
    /// day: 23:50 on the 3rd followed by 00:10 on the 4th is true, while the 5th is false. In debug
    /// mode, the second date must be 300 to 359 seconds after the first when DEBUG_MINUTES is 5.
    /// </summary>
    private bool IsNextDay(long vrpDateOne, long vrpDateTwo)
    {
        DateTime first = new DateTime(vrpDateOne);
        if(!DEBUG_MODE)
        {
            first = first.AddDays(1);
        }
        DateTime second = new DateTime(vrpDateTwo);
        if (ShowDebug)
        {
            Debug.Log("EveryDayPoints - IsNextDay " + first.ToString() + " " + second.ToString());
            AddLog("EveryDayPoints - IsNextDay " + first.ToString() + " " + second.ToString());
        }
        bool result = false;
        if (DEBUG_MODE)
        {
            TimeSpan diff = second.Subtract(first);
            double seconds = diff.TotalSeconds;
            if (seconds >= 60f * DEBUG_MINUTES && seconds < 60f + DEBUG_MINUTES * 60f)
            {
                return true;
            }
            return false;
        }

        result = first.Year == second.Year && first.Month == second.Month && first.Day == second.Day;
        return result;
    }

    private void OnCheckSequence(EveryDayItemDate vrpToday, bool vrpReset)
    {
        // GetHowManyNextDaysInSequence also appends today when it is a new day, so the count
        // includes today.
        int howManyDaysInSequence = GetHowManyNextDaysInSequence(vrpToday);
        // A count of 1 means today has no consecutive predecessor, and -1 means a gap broke the
        // chain. In either case, unless today matches the last saved day, the history is cleared
        // and today is stored as day 1. A count of -1 clears it even on the same day.
        if (howManyDaysInSequence == 1 || howManyDaysInSequence == -1)
        {
            List<EveryDayItemDate> days = GetRevertedDays();
            if (days != null && days.Count > 0)
            {
                EveryDayItemDate lastDay = days[days.Count - 1];
                if (!IsSameDay(vrpToday.LocalTime, lastDay.LocalTime) || howManyDaysInSequence == -1)
                {
                    howManyDaysInSequence = 1;
                    ResetDatesAndRewards(false);
                    Saved.Value.Items.Add(vrpToday);
                }
            }
        }
        else
        {
            // Gives the position in the five-day cycle; for example, a streak of 7 gives
            // ((7-1)%5)+1 = 2. If any earlier day of the current cycle still reports a claimable
            // reward, the streak is restarted at 1.
            int prevDays = ((howManyDaysInSequence - 1) % 5) + 1;
            if (prevDays > 1 && CheckIfCanRewardForDays(1, prevDays - 1, howManyDaysInSequence))
            {
                if(ShowDebug)
                {
                    Debug.Log("EveryDayPoints - nie odebrano nagrody za poprzednie dni! - RESET - before : " + howManyDaysInSequence);
                    AddLog("EveryDayPoints - nie odebrano nagrody za poprzednie dni! - RESET - before : " + howManyDaysInSequence);
                }
                
                ResetDatesAndRewards(false);
                Saved.Value.Items.Add(vrpToday);
                howManyDaysInSequence = 1;
            }
        }

        // This runs before OnSequenceDays, so SetRewardForDay still sees the TotalDaysSequence
        // from the previous computation.
        if (vrpReset && FIRST_DAY_HACK_ENABLE)
        {
            SetRewardForDay(1, 1);
        }

        // Dates and rewards are persisted before listeners are notified.
        Saved.SaveEncrypted();
        OnSequenceDays(howManyDaysInSequence);
    }

    private void OnSequenceDays(int vrpHowManyDaysInSequence)
    {
        TotalDaysSequence = vrpHowManyDaysInSequence;
        vrpHowManyDaysInSequence -= 1;
        // For example, a count of 5 gives DaysSequence 5 and a count of 6 gives 1.
        DaysSequence = (vrpHowManyDaysInSequence % 5) + 1;
        DaysSequenceSet = true;
        if (OnDaysSequenceSet != null)
        {
            OnDaysSequenceSet.Invoke();
        }
    }


    #region REWARD

    public bool CheckIfCanRewardForDay(int vrpDay)
    {
        // Relies on TotalDaysSequence, so it is meaningful only once DaysSequenceSet is true.
        return Saved.Value.CheckIfCanRewardForDay(vrpDay, TotalDaysSequence);
    }

    /// <summary>
    /// Returns true if any day in the inclusive range is still claimable; an empty range returns
    /// false.
    /// </summary>
    public bool CheckIfCanRewardForDays(int vrpDayStart, int vrpDayEnd, int vrpTotalDaysSequence)
    {
        for (int i=vrpDayStart;i<=vrpDayEnd;i++)
        {
            if(Saved.Value.CheckIfCanRewardForDay(i, vrpTotalDaysSequence))
            {
                return true;
            }
        }
        return false;
    }

    public void SetRewardForDay(int vrpDay, int vrpStars)
    {
        // Each write is saved immediately.
        Saved.Value.SetRewardForDay(vrpDay, vrpStars, TotalDaysSequence);
        Saved.SaveEncrypted();
    }

    #endregion


    #region REVERT AS DEBUG ADD NEW DAY (NEXT DAY)

    /// <summary>
    /// Appends today first when it is not the same day as the last stored item, then walks the
    /// dates oldest first. Each next-day entry adds one and becomes the anchor, same-day entries
    /// are skipped, and anything else returns -1. For example, Mon, Mon, Tue, Wed gives 3, while
    /// Mon, Wed gives -1.
    /// </summary>
    private int GetHowManyNextDaysInSequence(EveryDayItemDate vrpToday)
    {
        if (CheckCanAddCurrentTime(vrpToday))
        {
            Saved.Value.Items.Add(vrpToday);
        }

        List<EveryDayItemDate> days = GetRevertedDays();
        int result = 1;
        EveryDayItemDate lastDateHolder = null;
        for (int i = 0; i < days.Count; i++)
        {
            EveryDayItemDate day = days[i];
            if (lastDateHolder == null)
            {
                lastDateHolder = day;
            }
            else if (IsNextDay(lastDateHolder.LocalTime, day.LocalTime))
            {
                result += 1;
                lastDateHolder = day;
            }
            else if (!IsSameDay(lastDateHolder.LocalTime, day.LocalTime))
            {
                if (ShowDebug)
                {
                    Debug.Log("EveryDayPoints - nie została zachowana prawidłowa sekwencja - reset");
                    AddLog("EveryDayPoints - nie została zachowana prawidłowa sekwencja - reset");
                }
                result = -1;
                lastDateHolder = null;
                break;
            }
        }

        return result;
    }

    public void ResetDatesAndRewards(bool vrpSave)
    {
        // With vrpSave false, persisting is left to the caller; OnCheckSequence saves once at its
        // end.
        Saved.Value.Items.Clear();
        Saved.Value.StarsRewardPerDay.Clear();
        if (vrpSave)
        {
            Saved.SaveEncrypted();
        }
    }

    #endregion

    #region TIMER CHECK

    private void CheckServerTimeIfCan()
    {
        // Both branches clear the retry time; EveryDayNTPCheck is only asked for server time when
        // the saved record allows it.
        bool canCheck = Saved.Value.CanCheckServerTime();
        if (canCheck)
        {
            UpdateNextCheckTime(false);
            _ntpCheck.RetreiveServerTime();
        }
        else
        {
            UpdateNextCheckTime(false);
        }
    }

    private void Update()
    {
    }

    private void UpdateNextCheckTime(bool vrpLastFailure)
    {
        if (vrpLastFailure)
        {
            // Unscaled time keeps the 30-minute delay independent of Time.timeScale.
            _nextUpdateCheckTime = Time.unscaledTime + NEXT_CHECK_TIME_DIFF;
        }
        else
        {
            _nextUpdateCheckTime = -1f;
        }
    }

    /// <summary>
    /// With the default vrpWithSave, the log record is saved after every append; passing false
    /// defers saving to a later call.
    /// </summary>
    private void AddLog(string vrpLog, bool vrpWithSave = true)
    {
        if (XmlLogEnable)
        {
            ExternalLog.Value.Logs.Add(vrpLog);
            if (vrpWithSave)
            {
                ExternalLog.Save();
            }
        }
    }

    #endregion
}
