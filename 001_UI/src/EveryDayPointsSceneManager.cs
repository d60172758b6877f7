/*
 * Drives the daily-points screen. It wires the grid and the countdown timer to the scene's
 * EveryDayPointsManager and shows either a reward bar or a time bar, depending on whether today's
 * reward can be claimed. When the timer runs out, it asks the manager to Check again, waits once
 * for the days-sequence event, reloads the grid and restarts the timer. Claiming a reward adds
 * currency and refreshes experience, with a congratulations popup on day 5. Space or Escape act as
 * back, handled first by open popups and only then by the top bar.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(EveryDayPointsTimer))]
[RequireComponent(typeof(EveryDayPointsGridManager))]
public class EveryDayPointsSceneManager : MonoBehaviour
{
    private bool ShowDebug = false;

    public TopBarScript TopBar = null;

    public EveryDayPointsManager Pr_PointsManager { get; internal set; }

    public GameObject RewardBar = null;
    public Text RewardBarText = null;

    public GameObject TimeBar = null;

    public ExperiencePopupController ExperiencePopupController = null;

    public InstructionPanelManager InstructionPanelManager = null;

    public DialogButtonOkTitle CongratulationsPopup = null;

    #region IL
    private EveryDayPointsTimer vrcTimer;
    private EveryDayPointsGridManager vrcGridManager;


    private void Awake()
    {
        Pr_PointsManager = FindObjectOfType<EveryDayPointsManager>();

        vrcTimer = GetComponent<EveryDayPointsTimer>();
        vrcGridManager = GetComponent<EveryDayPointsGridManager>();
    }

    private void Start()
    {
        // Without a points manager in the scene nothing is initialized, and the timer event is
        // never hooked.
        if (Pr_PointsManager == null)
            return;

        if(vrcGridManager != null)
            vrcGridManager.Init(this);

        if(vrcTimer != null)
        {
            vrcTimer.Ev_TimerCompleted += new EveryDayPointsTimer.OnEventTimerCompleted(OnTimerCompleted);
            vrcTimer.Init(Pr_PointsManager);
        }

        CheckIfCanRewardForDay();
    }

    private void OnTimerCompleted()
    {
        // The handler is subscribed only for this one Check and removes itself, so each timer
        // completion causes one grid reload.
        Pr_PointsManager.Ev_DaysSequenceSet += new EveryDayPointsManager.OnEventDaysSequenceSet(OnTimerSequenceUpdate);
        Pr_PointsManager.Check();
    }

    private void OnTimerSequenceUpdate()
    {
        Pr_PointsManager.Ev_DaysSequenceSet -= new EveryDayPointsManager.OnEventDaysSequenceSet(OnTimerSequenceUpdate);

        int vrlDaysSequence = Pr_PointsManager.Pr_DaysSequence;
        if(ShowDebug)
            Debug.Log("DAYS SEQUENCE = " + vrlDaysSequence);

        // Sequence 1 reloads every day cell. Any higher value reloads only the cell with that
        // number, e.g. sequence 3 reloads day 3 alone.
        if(vrlDaysSequence == 1)
        {
            vrcGridManager.ReloadAllDays();
        }
        else
        {
            vrcGridManager.ReloadDay(vrlDaysSequence);
        }

        CheckIfCanRewardForDay();
        vrcTimer.RefreshTimer();
    }

    public void CheckIfCanRewardForDay()
    {
        int vrlDaysSequence = Pr_PointsManager.Pr_DaysSequence;
        bool vrlCanReward = Pr_PointsManager.CheckIfCanRewardForDay(vrlDaysSequence);

        if (vrlCanReward)
        {
            TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
            string vrlTextToShow = vrlTextManager.Get("EVERY_DAY_POINTS_REWARD_BAR_TEXT");
            // The localized text is a format string whose {0} receives the current sequence
            // number.
            RewardBarText.text = string.Format(vrlTextToShow, vrlDaysSequence);
            RewardBar.SetActive(true);
            TimeBar.SetActive(false);
        }
        else
        {
            TimeBar.SetActive(true);
            RewardBar.SetActive(false);
        }
    }

    public void SetRewardForDay(int vrpDay)
    {
        int vrlDaysSequence = Pr_PointsManager.Pr_DaysSequence;

        // The currency action name comes from the current days sequence, e.g. sequence 2 gives
        // currency_from_every_day_points_day_2. vrpDay only selects which day the manager marks.
        string vrlActionName = string.Format("currency_from_every_day_points_day_{0}", vrlDaysSequence);
        int vrlCurrencyAmout = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(vrlActionName);
        Pr_PointsManager.SetRewardForDay(vrpDay, vrlCurrencyAmout);

        VirtualStoreAssets.AddVirtualCurrency(vrlActionName);
        ExperiencePopupController.RefreshTrainerExperienceValue(true);

        // On day 5 the bar refresh waits until a popup button is pressed.
        if(vrpDay == 5)
        {
            CongratulationsPopup.Ev_Buttons += OnCongratulationsPopupBtnClick;
            CongratulationsPopup.SetDialogVisible(true);
        }
        else
        {
            CheckIfCanRewardForDay();
        }
    }

    private void OnCongratulationsPopupBtnClick(DialogBase vrpScript, En_DialogButtons vrpButtons)
    {
        // Unsubscribing stops repeated day-5 claims from stacking handlers.
        CongratulationsPopup.Ev_Buttons -= OnCongratulationsPopupBtnClick;
        CheckIfCanRewardForDay();
    }
    #endregion

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Escape))
        {
            bool vrlBackHandled = OnHardwareBackBtnPressed();
            if (!vrlBackHandled)
                TopBar.OnBackButtonClicked();
        }
    }

    /// <summary>
    /// Returns true when an open experience popup or instruction panel took the back press. The
    /// click sound plays in every case.
    /// </summary>
    private bool OnHardwareBackBtnPressed()
    {
        MenuSoundManager.PlayBtnClick(true);

        if (ExperiencePopupController.OnHardwareButtonBackClicked())
            return true;

        if (InstructionPanelManager.OnHardwareButtonBackPressed())
            return true;

        return false;
    }

    public void OnInfoBtnClick()
    {
        InstructionPanelManager.ShowInstructionPanel();
        if (ShowDebug == true)
            OnDebugBtnClick();
    }

    public void OnDebugBtnClick()
    {
        DebugSendToServer.CreateDebug(true, Pr_PointsManager.Pr_ExternalLog.Pr_Path);
    }
}
