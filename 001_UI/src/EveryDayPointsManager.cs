/*
 * Tracks a daily login streak for bonus rewards and stores it in an encrypted XML save. Awake
 * keeps a single instance alive across scene loads, and Start loads the save and runs Check.
 * CheckSquenceDays compares the current UTC ticks and a real-time clock reading with the stored
 * maximum date and the last recorded day. When the values look inconsistent, it resets the
 * history. OnCheckSequence then appends today and counts consecutive days. It resets when it finds
 * a gap or an unclaimed earlier day in the five-day cycle. It saves, and OnSequenceDays publishes
 * the totals and raises Ev_DaysSequenceSet. CheckIfCanRewardForDay and SetRewardForDay both pass
 * Pr_TotalDaysSequence, so they give meaningful results only after a check has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game.Coins;

/// <summary>
/// Zarządza liczeniem dni premiowych.
/// </summary>
[RequireComponent(typeof(EveryDayNTPCheck))]
public class EveryDayPointsManager : MonoBehaviour
{
    /// <summary>
    /// Oddelegowanie zdarzenia po sekwencji.
    /// </summary>
    public delegate void OnEventDaysSequenceSet();

    /// <summary>
    /// Raised at the end of every OnCheckSequence, after both sequence properties are updated.
    /// </summary>
    public event OnEventDaysSequenceSet Ev_DaysSequenceSet;

    /// <summary>
    /// Awake clears this outside debug builds. When set, day comparisons work in minutes instead of
    /// calendar days.
    /// </summary>
    public static bool DEBUG_MODE = false; // czy tryb debugowania

    /// <summary>
    /// In debug mode, IsNextDay needs 60*DEBUG_MINUTES up to 60+60*DEBUG_MINUTES seconds between
    /// entries. For 5 that is 300 to 359 seconds.
    /// </summary>
    public static int DEBUG_MINUTES = 5;

    /// <summary>
    /// When a check resets the history, day 1 is immediately recorded with one star.
    /// </summary>
    public static bool FIRST_DAY_HACK_ENABLE = true;




    /// <summary>
    /// Awake clears this outside debug builds. It turns on Debug.Log output and the matching log
    /// entries.
    /// </summary>
    private bool ShowDebug = false;

    /// <summary>
    /// While false, Pr_ExternalLog is never created and AddLog does nothing.
    /// </summary>
    private bool XmlLogEnable = false;


    private const bool USER_SERVER_TIME = false; // czy pobierać serwerowy czas


    /// <summary>
    /// Thirty minutes in seconds. This is the retry delay after a failed server-time request.
    /// </summary>
    private const float NEXT_CHECK_TIME_DIFF = 60f * 30; // Im dłużej tym repetycja zapytań będzie rzadsza

    private const long MIN_TIME_TO_GET_PRIZE = 24 * 60 * 60 * 1000L; // Czas aktywacji gry po dniu (w milisekundach) minimum

    private const long MAX_TIME_TO_GET_PRIZE = 48 * 60 * 60 * 1000L; // Czas aktywacji gry po dniu (w milisekundach) max



    private EveryDayNTPCheck vrcNtpCheck;

    /// <summary>
    /// -1 means no retry is scheduled. Otherwise it is an unscaled-time moment in seconds.
    /// </summary>
    private float vrcNextUpdateCheckTime;

    /// <summary>
    /// Holds the recorded days, the highest local time ever seen (Pr_MaxDate) and the per-day star
    /// rewards.
    /// </summary>
    private SaveDataXml<EveryDayItems> Pr_Saved { get; set; }

    /// <summary>
    /// Position 1..5 inside the current five-day cycle, derived from Pr_TotalDaysSequence.
    /// </summary>
    public int Pr_DaysSequence { get; set; }

    /// <summary>
    /// Raw streak length from the latest check. It is not reduced modulo 5.
    /// </summary>
    public int Pr_TotalDaysSequence { get; set; }

    public bool Pr_DaysSequenceSet
    {
        get;
        set;
    }

    public SaveDataXml<EveryDayPointsLog> Pr_ExternalLog { get; set; }

    // -- AWAKE START --

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        ShowDebug = ShowDebug && Debug.isDebugBuild;

        DEBUG_MODE = DEBUG_MODE && Debug.isDebugBuild;

        // FindObjectsOfType includes this object, so more than one means another manager already
        // exists and this copy removes itself.
        EveryDayPointsManager[] tmpManagers = FindObjectsOfType<EveryDayPointsManager>();

        if (tmpManagers != null && tmpManagers.Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        this.Init();
    }

    /// <summary>
    /// Inicjalizacja.
    /// </summary>
    private void Init()
    {
        // RequireComponent guarantees this component is on the same object.
        this.vrcNtpCheck = this.GetComponent<EveryDayNTPCheck>();

        this.vrcNextUpdateCheckTime = -1;

        this.Pr_Saved = new EncryptedSaveDataXml<EveryDayItems>("EveryDayItems", "SAVE_ENCRYPTION_KEY_PLACEHOLDER");
        this.Pr_Saved.Load();

        // A missing or unreadable save starts from an empty record.
        if (this.Pr_Saved.Pr_Result == null)
        {
            this.Pr_Saved.Pr_Result = new EveryDayItems();
        }

        if (this.XmlLogEnable)
        {
            this.Pr_ExternalLog = new SaveDataXml<EveryDayPointsLog>("EveryDayPointsLog");
            this.Pr_ExternalLog.Load();
            if (this.Pr_ExternalLog.Pr_Result == null)
            {
                this.Pr_ExternalLog.Pr_Result = new EveryDayPointsLog();
            }

            this.AddLog("GAME RUN - DEVICE MODEL : " + SystemInfo.deviceModel + " DEVICE NAME : " + SystemInfo.deviceName, true);
        }

        // Start has no server time yet, so Check passes a timestamp of 0.
        this.Check();
    }

    // -- AWAKE STOP --

    /// <summary>
    /// Rozpoczyna sprawdzenie każdorazowe
    /// (przy starcie aplikacji - rozpoczecia gry).
    /// </summary>
    public void Check()
    {
        this.CheckSquenceDays(0);
    }

    /// <summary>
    /// Tworzy obiekt daty używanej systemie EveryDayPunchy.
    /// </summary>
    /// <returns></returns>
    private EveryDayItemDate CreateDate(int vrpDays)
    {
        // Only the local ticks are shifted; the real-time reading stays current. For example,
        // vrpDays = -1 gives the same time yesterday.
        EveryDayItemDate tmpItem = this.CreateCurrentTime();
        DateTime tmpToUseTime = new DateTime(tmpItem.Pr_LocalTime);
        tmpToUseTime = tmpToUseTime.AddDays(vrpDays);

        tmpItem.Pr_LocalTime = tmpToUseTime.Ticks;
        return tmpItem;
    }

    /// <summary>
    /// Tworzy aktualną date.
    /// </summary>
    /// <returns></returns>
    private EveryDayItemDate CreateCurrentTime()
    {
        EveryDayItemDate tmpItem = new EveryDayItemDate();
        // Local time is stored as UTC ticks (100 ns units), so calendar-day comparisons split days
        // at UTC midnight.
        tmpItem.Pr_LocalTime = DateTime.UtcNow.Ticks;
        tmpItem.Pr_ProcTime = EveryDayTimeTickSystem.GetRealTime();
        return tmpItem;
    }

    /// <summary>
    /// Pobiera ostatnią date z przechowywanych danych.
    /// </summary>
    /// <returns></returns>
    public EveryDayItemDate GetLastDate()
    {
        // The copy is sorted ascending, so the last element is the latest recorded day. The method
        // returns null when there are none.
        List<EveryDayItemDate> tmpList = this.GetRevertedDays();

        if (tmpList == null || tmpList.Count == 0)
            return null;

        return tmpList[tmpList.Count - 1];
    }

    /// <summary>
    /// Sprawdza sekwencję dni. w success containerze.
    /// </summary>
    private void CheckSquenceDays(long vrpServerTime)
    {
        EveryDayItemDate tmpCurrentTimeItem = this.CreateCurrentTime();
        // Only the timestamp comes from the caller. Through Check it is always 0.
        tmpCurrentTimeItem.Pr_Timestamp = vrpServerTime;

        List<EveryDayItemDate> tmpList = this.GetRevertedDays();

        EveryDayItemDate tmpLastItem = null;

        if (tmpList != null && tmpList.Count > 0)
        {
            tmpLastItem = tmpList[tmpList.Count - 1];
        }

        //  Gdy data jest mniejsza od poprzedniie oznacza ze ktos sie bawi datami w telefonie.
        //  Sprawdzamy czy cos jest w naszej datacie ktorej sie nie wyzeruje. (poprostu aktualna max data)

        if (this.Pr_Saved.Pr_Result.Pr_MaxDate <= tmpCurrentTimeItem.Pr_LocalTime)
        {
            // Pr_MaxDate only ever moves forward, and ResetDatesAndRewards leaves it alone. A
            // current time below it means the device clock was set back.
            this.Pr_Saved.Pr_Result.Pr_MaxDate = tmpCurrentTimeItem.Pr_LocalTime;
            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - Ustawiamy maksymalna date");
                this.AddLog("EveryDayPoints - CheckSequenceDays - Ustawiamy maksymalna date", true);
            }
        }
        else
        {
            // Clears without saving. OnCheckSequence saves later, and its reset flag lets the
            // first-day star be granted.
            this.ResetDatesAndRewards(false);
            this.OnCheckSequence(tmpCurrentTimeItem, true);

            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - ktoś się bawi w cofanie czasu");
                this.AddLog("EveryDayPoints - CheckSequenceDays - ktoś się bawi w cofanie czasu", true);
            }

            return;
        }

        // No recorded days, either on first run or after a reset, so there is nothing to compare
        // the clocks against.
        if (tmpLastItem == null)
        {
            this.OnCheckSequence(tmpCurrentTimeItem, false);
            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - nic nie ma na liście. Można śmiało przyznawać punkty");
                this.AddLog("EveryDayPoints - CheckSequenceDays - nic nie ma na liście. Można śmiało przyznawać punkty", true);
            }
            return;
        }

        if (tmpLastItem.Pr_LocalTime > tmpCurrentTimeItem.Pr_LocalTime)
        {
            this.ResetDatesAndRewards(false);
            this.OnCheckSequence(tmpCurrentTimeItem, true);
            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - czas poprzednio zapisany był większy od dnia dziejszego. - ktos sie bawi czasem");
                this.AddLog("EveryDayPoints - CheckSequenceDays - czas poprzednio zapisany był większy od dnia dziejszego. - ktos sie bawi czasem", true);
            }
        }

        // Gdy jest mniejsza (czyli prawdopodobnie reset został dokonany)

        if (tmpLastItem.Pr_ProcTime > tmpCurrentTimeItem.Pr_ProcTime)
        {
            // The real-time reading went backwards, so its counter restarted. The two clocks
            // cannot be compared, and the sequence is checked without a reset.
            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - CheckSequenceDays - wygląda na to że nastąpił reset telefonu (wyłączenie). ");
                this.AddLog("EveryDayPoints - CheckSequenceDays - wygląda na to że nastąpił reset telefonu (wyłączenie). ", true);
            }

            this.OnCheckSequence(tmpCurrentTimeItem, false);
        }
        else
            if (this.IsEveryDayDateSimilarDistanceToCurrentValues(tmpLastItem, tmpCurrentTimeItem.Pr_LocalTime, tmpCurrentTimeItem.Pr_ProcTime))
            {
                // Jeżeli różnica jest w skali lat to maksymalnie tyle ile w zegarze systemowym moze pamietac. Bez sensu tego tutaj ustawiać.
                if (this.ShowDebug)
                {
                    Debug.Log("EveryDayPoints - CheckSequenceDays - sprawdzamy czy różnice są w miarę poprawne");
                    this.AddLog("EveryDayPoints - CheckSequenceDays - sprawdzamy czy różnice są w miarę poprawne", true);
                }
                // Wall-clock and real-time progress match, so the history is trusted.
                this.OnCheckSequence(tmpCurrentTimeItem, false);
            }
            else
            {
                // The clocks drifted apart by a minute or more since the last entry, so the
                // history is dropped.
                this.ResetDatesAndRewards(false);
                this.OnCheckSequence(tmpCurrentTimeItem, true);

                if (this.ShowDebug)
                {
                    Debug.Log("EveryDayPoints - CheckSequenceDays - więcej rzeczy się mogło zmienić. Traktujemy to po prostu jako reset (zbyt długi okres)");
                    this.AddLog("EveryDayPoints - CheckSequenceDays - więcej rzeczy się mogło zmienić. Traktujemy to po prostu jako reset (zbyt długi okres)", true);
                }
            }
    }

    /// <summary>
    /// Sprawdza czy ostatnia data jest zbliżona do tych wartości.
    /// </summary>
    /// <returns></returns>
    private bool IsEveryDayDateSimilarDistanceToCurrentValues(EveryDayItemDate vrplastDate, long vrpCurrentTime, long vrpCurrentProc)
    {
        // The wall-clock difference is converted from ticks to milliseconds, while the real-time
        // difference is used as is. For one hour, 36,000,000,000 ticks becomes 3,600,000 ms. A
        // real-time difference of 3,590,000 leaves 10,000 ms, under the 60,000 limit, so the
        // result is true.
        long tmpDiffBothDates = vrpCurrentTime - vrplastDate.Pr_LocalTime;
        long tmpDiffBothProc = vrpCurrentProc - vrplastDate.Pr_ProcTime;

        // Timespan w "Ticks"

        tmpDiffBothDates = (long)TimeSpan.FromTicks(tmpDiffBothDates).TotalMilliseconds;

        if (this.ShowDebug)
        {
            DateTime tmpLastTime = new DateTime(vrplastDate.Pr_LocalTime);
            DateTime tmpCurrentTime = new DateTime(vrpCurrentTime);
            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - DiffDate " + tmpDiffBothDates + " DiffProc " + tmpDiffBothProc);
                Debug.Log("EveryDayPoints - current date(ms) : " + vrpCurrentTime + " last date(ms) : " + vrplastDate.Pr_LocalTime);
                Debug.Log("EveryDayPoints last date : " + tmpLastTime.ToString() + " current date : " + tmpCurrentTime);
                this.AddLog("EveryDayPoints - DiffDate " + tmpDiffBothDates + " DiffProc " + tmpDiffBothProc, true);
                this.AddLog("EveryDayPoints - current date(ms) : " + vrpCurrentTime + " last date(ms) : " + vrplastDate.Pr_LocalTime, true);
                this.AddLog("EveryDayPoints last date : " + tmpLastTime.ToString() + " current date : " + tmpCurrentTime, true);
            }
        }



        // Jeżeli różnica upływu daty i czasu procesora jest mniejsza niż minuta, przyjmujemy ze to prawidłowy postęp.
        if (Mathf.Abs(tmpDiffBothDates - tmpDiffBothProc) < 60 * 1000)
        {
            this.AddLog("EveryDayPoints IsEveryDayDateSimilarDistanceToCurrentValues return true", true);
            return true;
        }

        this.AddLog("EveryDayPoints IsEveryDayDateSimilarDistanceToCurrentValues return false", true);
        return false;
    }

    /// <summary>
    /// Pobiera wszystkie dni.
    /// </summary>
    /// <returns></returns>
    public List<EveryDayItemDate> GetDays()
    {
        return this.Pr_Saved.Pr_Result.Pr_EveryDayItems;
    }

    /// <summary>
    /// Pobiera dni posortowane.
    /// </summary>
    /// <returns></returns>
    public List<EveryDayItemDate> GetRevertedDays()
    {
        // Returns a sorted copy, ascending by local time, despite the name. It is empty rather
        // than null, and the stored order is not changed.
        List<EveryDayItemDate> tmpList = new List<EveryDayItemDate>();

        if (this.Pr_Saved.Pr_Result.Pr_EveryDayItems != null && this.Pr_Saved.Pr_Result.Pr_EveryDayItems.Count > 0)
        {
            tmpList.AddRange(this.Pr_Saved.Pr_Result.Pr_EveryDayItems);
            tmpList.Sort((x, y) => x.Pr_LocalTime.CompareTo(y.Pr_LocalTime));
        }
        return tmpList;
    }

    private void OnServerTimeStatus(bool vrpSuccess, long vrpTime)
    {
        // After a failure, the next attempt is scheduled NEXT_CHECK_TIME_DIFF seconds later.
        if (!vrpSuccess)
        {
            this.UpdateNextCheckTime(true);
            return;
        }

        this.OnCorrectTimeFromServer(vrpTime);
    }

    private void OnCorrectTimeFromServer(long vrpTime)
    {
    }

    /// <summary>
    /// Indykuje czy można wstawić datę.
    /// </summary>
    /// <returns></returns>
    private bool CheckCanAddCurrentTime(EveryDayItemDate vrpItemDate)
    {
        // Compares with the last item in stored order, not sorted order. An empty or null list
        // always allows adding.
        List<EveryDayItemDate> tmpList = this.Pr_Saved.Pr_Result.Pr_EveryDayItems;
        if (tmpList == null || tmpList.Count == 0)
        {
            return true;
        }

        EveryDayItemDate tmpEveryDayItem = tmpList[tmpList.Count - 1];
        return !this.IsSameDay(vrpItemDate.Pr_LocalTime, tmpEveryDayItem.Pr_LocalTime);
    }



    /// <summary>
    /// Indykuje czy data jest z tego samego dnia.
    /// </summary>
    /// <param name="vrpDateOne"></param>
    /// <param name="vrpDateTwo"></param>
    /// <returns></returns>
    private bool IsSameDay(long vrpDateOne, long vrpDateTwo)
    {
        // The ticks become DateTimes, so only their calendar fields are compared.
        DateTime tmpDateOne = new DateTime(vrpDateOne);
        DateTime tmpDateTwo = new DateTime(vrpDateTwo);

        if (this.ShowDebug)
        {
            Debug.Log("EveryDayPoints - IsSameDay = " + tmpDateOne.ToString() + " " + tmpDateTwo.ToString());
            this.AddLog("EveryDayPoints - IsSameDay = " + tmpDateOne.ToString() + " " + tmpDateTwo.ToString(), true);
        }

        bool tmpIsSame = false;

        if (DEBUG_MODE)
        {
            // Debug mode matches year, month and the minute field, not day or hour, and also needs
            // the two times to be under DEBUG_MINUTES minutes apart.
            tmpIsSame = tmpDateOne.Year == tmpDateTwo.Year && tmpDateOne.Month == tmpDateTwo.Month && tmpDateOne.Minute == tmpDateTwo.Minute;

            TimeSpan tmpSpan = tmpDateTwo.Subtract(tmpDateOne);
            double tmpRounded = tmpSpan.TotalSeconds;

            if (this.ShowDebug)
            {
                Debug.Log("EveryDayPoints - IsSameDay DIFF " + tmpSpan + " ROUND : " + tmpRounded);
                this.AddLog("EveryDayPoints - IsSameDay DIFF " + tmpSpan + " ROUND : " + tmpRounded, true);
            }

            // jak daty są odsunięte o mniej niż DEBUG_MINUTES minut moga być.
            bool tmpDifference = Mathf.Abs((float)tmpRounded) < 60f * DEBUG_MINUTES;

            return tmpIsSame && tmpDifference;
        }

        // Outside debug mode, two times match when they fall on the same calendar date.
        tmpIsSame = tmpDateOne.Year == tmpDateTwo.Year && tmpDateOne.Month == tmpDateTwo.Month && tmpDateOne.Day == tmpDateTwo.Day;
        return tmpIsSame;
    }

    /// <summary>
    /// True when the second time falls on the calendar day after the first. For example, Monday
    /// 23:50 and Tuesday 00:10 give true, while Monday and Wednesday give false.
    /// </summary>
    private bool IsNextDay(long vrpDateOne, long vrpDateTwo)
    {
        DateTime tmpDateOne = new DateTime(vrpDateOne);

        if (!DEBUG_MODE)
        {
            tmpDateOne = tmpDateOne.AddDays(1);
        }

        DateTime tmpDateTwo = new DateTime(vrpDateTwo);

        if (this.ShowDebug)
        {
            Debug.Log("EveryDayPoints - IsNextDay " + tmpDateOne.ToString() + " " + tmpDateTwo.ToString());
            this.AddLog("EveryDayPoints - IsNextDay " + tmpDateOne.ToString() + " " + tmpDateTwo.ToString(), true);
        }

        bool tmpIsSame = false;

        if (DEBUG_MODE)
        {
            TimeSpan tmpSpan = tmpDateTwo.Subtract(tmpDateOne);
            double tmpRounded = tmpSpan.TotalSeconds;


            if (tmpRounded >= 60f * DEBUG_MINUTES && tmpRounded < 60 + DEBUG_MINUTES * 60)
            {
                return true;
            }

            return false;
        }

        tmpIsSame = tmpDateOne.Year == tmpDateTwo.Year && tmpDateOne.Month == tmpDateTwo.Month && tmpDateOne.Day == tmpDateTwo.Day;
        return tmpIsSame;
    }

    /// <summary>
    /// Obsługuje checkowanie sekwencji i ewentualnie resetuje postęp gdy nie ma poprawnej kolejnosci.
    /// </summary>
    /// <returns></returns>
    private void OnCheckSequence(EveryDayItemDate vrpToday, bool vrpReset)
    {
        // This call also appends today when today is not yet recorded, so the list may already
        // have grown.
        int tmpHowManyDaysInSequence = this.GetHowManyNextDaysInSequence(vrpToday);

        // Jeżeli dzisiejszy dzień (1) lub dzień który nie ma kolejnego (-1)

        if (tmpHowManyDaysInSequence == 1 || tmpHowManyDaysInSequence == -1)
        {
            List<EveryDayItemDate> tmpList = this.GetRevertedDays();
            if (tmpList != null && tmpList.Count > 0)
            {
                EveryDayItemDate tmpLastItem = tmpList[tmpList.Count - 1];

                // Jeżeli dzisiejszy lub dzień niedostępny z powodzeniem
                if (!this.IsSameDay(vrpToday.Pr_LocalTime, tmpLastItem.Pr_LocalTime) || tmpHowManyDaysInSequence == -1)
                {
                    // A broken sequence (-1) or a new day after a count of 1 restarts the history
                    // with only today.
                    tmpHowManyDaysInSequence = 1;
                    this.ResetDatesAndRewards(false);
                    this.Pr_Saved.Pr_Result.Pr_EveryDayItems.Add(vrpToday);
                }
            }
        }
        else
        {
            // Maps the streak onto 1..5. A count of 7 gives (6 % 5) + 1 = 2, and a count of 5
            // gives 5.
            int tmpMod = tmpHowManyDaysInSequence - 1;

            int tmpResult = tmpMod % 5;

            tmpResult++;
            // 25 - 1 = 24; + 1 = 25;

            // 15 - 1 = 14 + 1 = 15

            // 1 , 2, 3, 4, 5
            // 6, 7, 8, 9, 10
            // 11, 12, 13, 14, 15
            // 16, 17, 18, 19, 20
            // 21, 22, 23, 24, 25

            // 5 = (1, 5) true -5(5)

            // 10 = (1, 5) false - 10
            // 15 = (1, 5) false - 15

            // 20 = (1, 5) false - 20
            // 25 = (1, 5) false - 25

            // 1 = (1, 5) true - 1
            // 10 = (1, 5) false - 10

            if (tmpResult > 1)
            {
                // True if any earlier day of the current cycle is still claimable. For position 3,
                // days 1 and 2 are checked, and either one unclaimed resets the streak to 1.
                bool tmpCanReset = this.CheckIfCanRewardForDays(1, tmpResult - 1, tmpHowManyDaysInSequence);
                if (tmpCanReset)
                {
                    if (this.ShowDebug)
                    {
                        Debug.Log("EveryDayPoints - nie odebrano nagrody za poprzednie dni! - RESET - before : " + tmpHowManyDaysInSequence);
                        this.AddLog("EveryDayPoints - nie odebrano nagrody za poprzednie dni! - RESET - before : " + tmpHowManyDaysInSequence, true);
                    }

                    this.ResetDatesAndRewards(false);
                    this.Pr_Saved.Pr_Result.Pr_EveryDayItems.Add(vrpToday);
                    tmpHowManyDaysInSequence = 1;
                }
            }
        }

        if (vrpReset && FIRST_DAY_HACK_ENABLE)
        {
            // Pr_TotalDaysSequence still holds the previous check's value here, because
            // OnSequenceDays updates it only afterwards.
            this.SetRewardForDay(1, 1);
        }

        // All list changes from this check are written in one save.
        this.Pr_Saved.Save();

        this.OnSequenceDays(tmpHowManyDaysInSequence);
    }

    /// <summary>
    /// Składający zdarzenie odnośnie sekwencji.
    /// </summary>
    /// <param name="vrpHowManyDaysInSequence"></param>
    private void OnSequenceDays(int vrpHowManyDaysInSequence)
    {
        // For a total of 12, Pr_DaysSequence becomes (11 % 5) + 1 = 2.
        this.Pr_TotalDaysSequence = vrpHowManyDaysInSequence;

        vrpHowManyDaysInSequence--;

        int tmpResult = vrpHowManyDaysInSequence % 5;

        tmpResult++;

        this.Pr_DaysSequence = tmpResult;

        // Oznajmienie że można przeładowac dane.

        this.Pr_DaysSequenceSet = true;

        if (this.Ev_DaysSequenceSet != null)
        {
            this.Ev_DaysSequenceSet();
        }
    }

    /// <summary>
    /// Sprawdza czy jest dostępna nagroda.
    /// </summary>
    /// <returns></returns>
    public bool CheckIfCanRewardForDay(int vrpDay)
    {
        // Sprawdzamy dzień od 1 do max liczbę dni podsortowanych
        // Modus liczby dni w sekwencji musi zostać uzyskany

        return this.Pr_Saved.Pr_Result.CheckIfCanRewardForDay(vrpDay, this.Pr_TotalDaysSequence);
    }

    /// <summary>
    /// Sprawdza czy jest dostępna nagroda.
    /// </summary>
    /// <returns></returns>
    public bool CheckIfCanRewardForDays(int vrpDayStart, int vrpDayEnd, int vrpTotalDaysSequence)
    {
        // Sprawdzamy dzień od 1 do max liczbę dni podsortowanych
        // Modus liczby dni w sekwencji musi zostać uzyskany

        for (int i = vrpDayStart; i <= vrpDayEnd; ++i)
        {
            // Returns at the first claimable day. An empty range (start after end) gives false.
            bool tmpCanReward = this.Pr_Saved.Pr_Result.CheckIfCanRewardForDay(i, vrpTotalDaysSequence);
            if (tmpCanReward)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ustawia nagrodę za dzień.
    /// </summary>
    public void SetRewardForDay(int vrpDay, int vrpStars)
    {
        // The claim is tied to the current Pr_TotalDaysSequence and saved at once.
        this.Pr_Saved.Pr_Result.SetRewardForDay(vrpDay, vrpStars, this.Pr_TotalDaysSequence);
        this.Pr_Saved.Save();
    }

    /// <summary>
    /// Pobiera ile jest kolejnych dni w sekwencji.
    /// </summary>
    /// <param name="vrpToday"></param>
    /// <returns></returns>
    private int GetHowManyNextDaysInSequence(EveryDayItemDate vrpToday)
    {
        // dodaje bieżący dzień
        if (this.CheckCanAddCurrentTime(vrpToday))
        {
            this.Pr_Saved.Pr_Result.Pr_EveryDayItems.Add(vrpToday);
        }

        List<EveryDayItemDate> tmpList = this.GetRevertedDays();

        // The count starts at 1 for the earliest entry. Each entry on the next calendar day adds
        // one. Same-day entries are skipped without moving the previous day, and any other gap
        // ends the loop with -1. Monday, Tuesday, Tuesday, Wednesday gives 3, while Monday,
        // Wednesday gives -1.
        int tmpHowManyDaysInSequence = 1;

        EveryDayItemDate tmpPreviousDate = null;

        for (int i = 0; i < tmpList.Count; ++i)
        {
            EveryDayItemDate tmpDate = tmpList[i];
            if (tmpPreviousDate == null)
            {
                tmpPreviousDate = tmpDate;
                continue;
            }

            if (this.IsNextDay(tmpPreviousDate.Pr_LocalTime, tmpDate.Pr_LocalTime))
            {
                tmpHowManyDaysInSequence++;
                tmpPreviousDate = tmpDate;
            }
            else
            {
                // Jeżeli dzień nie jest taki sam to czyli kolejny
                if (!this.IsSameDay(tmpPreviousDate.Pr_LocalTime, tmpDate.Pr_LocalTime))
                {
                    // Jeżeli nie jest kolejny oznacza to że nie przeszliśmy tego co było po drodze

                    if (this.ShowDebug)
                    {
                        Debug.Log("EveryDayPoints - nie została zachowana prawidłowa sekwencja - reset");
                        this.AddLog("EveryDayPoints - nie została zachowana prawidłowa sekwencja - reset", true);
                    }

                    tmpHowManyDaysInSequence = -1;

                    tmpPreviousDate = null;
                    break;
                }
            }
        }



        return tmpHowManyDaysInSequence;
    }

    /// <summary>
    /// Czyści wszystkie daty i ich nagrody.
    /// </summary>
    public void ResetDatesAndRewards(bool vrpSave)
    {
        // Pr_MaxDate is left untouched, so clock-rollback detection survives a reset.
        this.Pr_Saved.Pr_Result.Pr_EveryDayItems.Clear();
        this.Pr_Saved.Pr_Result.Pr_StarsRewardPerDay.Clear();

        // Callers here pass false and save later.
        if (vrpSave)
        {
            this.Pr_Saved.Save();
        }
    }

    /// <summary>
    /// Sprawdza server tym jeżeli można.
    /// </summary>
    private void CheckServerTimeIfCan()
    {
        if (this.Pr_Saved.Pr_Result.CanCheckServerTime())
        {
            this.UpdateNextCheckTime(false);
            this.vrcNtpCheck.RetreiveServerTime();
        }
        else
        {
            this.UpdateNextCheckTime(false);
        }
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
    }

    private void UpdateNextCheckTime(bool vrpLastFailure)
    {
        if (vrpLastFailure)
        {
            // The retry moment is counted in unscaled seconds.
            this.vrcNextUpdateCheckTime = Time.unscaledTime + NEXT_CHECK_TIME_DIFF;
        }
        else
        {
            this.vrcNextUpdateCheckTime = -1;
        }
    }

    private void AddLog(string vrpLog, bool vrpWithSave = true)
    {
        if (this.XmlLogEnable)
        {
            // Each entry is appended, and when vrpWithSave is set the whole log file is saved
            // again.
            this.Pr_ExternalLog.Pr_Result.Pr_Logs.Add(vrpLog);
            if (vrpWithSave)
            {
                this.Pr_ExternalLog.Save();
            }
        }
    }
}
