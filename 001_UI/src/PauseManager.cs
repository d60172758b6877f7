/*
 * Runs the in-match pause screen and top-bar buttons, and starts quick saves between rallies.
 * Awake subscribes to match events; most handlers only hide or show the pause button around
 * tutorials, challenges, substitutions, motivation talks and set or match popups. A shared lock
 * flag goes up on a ball touch or a won set and comes down on a scored point or when both teams
 * are on serving positions, and lowering it starts a quick-save Job. Escape or O is offered to
 * each open popup in turn before it toggles the pause panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseManager : EventsBase
{
    public TopBarScript TopBar;
    public GameObject DebugPanel;
    public GameObject PausePanel;
    public StatsInGameManager StatsInGame;
    public PlayerChangesScript PlayerChangesController;
    public BreakPopupManager BreakPopupManager;
    public ChallengeScript ChallengePopupManager;
    public CoachTimeManager TrainerTimeManager;
    public DialogButtonOk TrainerTimeWarningPopup;
    public MatchTutorialManager TutorialManager;

    public Button PauseBtn;
    public Button EffectBttn;

    public Sprite SoundOnSprite;
    public Sprite SoundOffSprite;

    public Sprite EffectOnSprite;
    public Sprite EffectOffSprite;

    public GameObject DebugBtnObj;

    public EffectsStoreFromMatchHelper EffectsStoreHelper;

    /// <summary>
    /// Found once in Awake; OnTrainerTimeBtnClick reads the down team's remaining coach times from
    /// it.
    /// </summary>
    public GameRulesCoachTimeController Pr_TrainerTimeController { get; internal set; }

    private void Awake()
    {
        Pr_TrainerTimeController = FindObjectOfType<GameRulesCoachTimeController>();

        Pr_EventsManager.Ev_GameServingPreparePositions += OnGameStarted;
        Pr_EventsManager.Ev_TeamTookChallenge += OnTeamTookChallange;
        Pr_EventsManager.Ev_TeamScoredSetPrevious += OnMatchPopupWasShown;
        Pr_EventsManager.Ev_TeamWonMatchPrevious += OnMatchPopupWasShown;
        Pr_EventsManager.Ev_TeamChangedPlayersStarted += OnTeamChangedPlayersStarted;
        Pr_EventsManager.Ev_TeamAfterChanging += OnTeamAfterChanging;
        Pr_EventsManager.Ev_TeamMotivationTalkStarted += OnTeamMotivationTalkStarted;
        Pr_EventsManager.Ev_TeamMotivationTalkFinished += OnTeamMotivationTalkFinished;
        Pr_EventsManager.Ev_GameTutorialShown += OnGameTutorialShown;
        Pr_EventsManager.Ev_GameTutorialClose += OnGameTutorialClose;
        Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
        Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
        Pr_EventsManager.Ev_TeamScoredSet += OnEventTeamScoredSet;

        Pr_EventsManager.Ev_PlayerTouchedBall += OnEventPlayerTouchedBall;
    }



    /// <summary>
    /// Found in Start, not Awake; OnGameServingOnPositions and SaveGameNow both read it, and
    /// SaveGameNow will not save while it is null.
    /// </summary>
    private GameRules vrcGameRules;
    /// <summary>
    /// While true, SaveGameNow does nothing and Save and Close goes to the menu without saving.
    /// </summary>
    private bool vrcLockCloseBtn = false;
    /// <summary>
    /// Most recently started quick-save job; SaveGameNow resets it to null only when it is passed
    /// this same job, so null means no save is outstanding.
    /// </summary>
    private Job vrcJob;

    private void OnEventPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        vrcLockCloseBtn = true;
    }

    private void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
        // The lock comes down first because SaveGameNow returns early while it is set.
        vrcLockCloseBtn = false;
        vrcJob = new Job();
        StartCoroutine(CoroutineQuickSave(vrcJob));
    }

    private void OnEventTeamScoredSet(GameRulesPoints vrpPoints)
    {
        vrcLockCloseBtn = true;
    }

    private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        // Raised per team, so nothing happens until both teams report being on serving positions.
        if (vrcGameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions &&
            vrcGameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions)
        {
            bool lastStatus = vrcLockCloseBtn;
            vrcLockCloseBtn = false;

            // A new save starts only if the lock was up, for example after a won set, or no job is
            // outstanding; with the lock already down and a job pending, no second save is queued.
            if (lastStatus || vrcJob == null)
            {
                vrcJob = new Job();
                StartCoroutine(CoroutineQuickSave(vrcJob));
            }
        }
    }

    /// <summary>
    /// These handlers only toggle the pause button; Update reads its visibility to decide whether a
    /// back press may pause.
    /// </summary>
    private void OnGameTutorialClose()
    {
        PauseBtn.gameObject.SetActive(true);
    }

    private void OnGameTutorialShown()
    {
        PauseBtn.gameObject.SetActive(false);
    }

    private void OnTeamTookChallange(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender)
    {
        PauseBtn.gameObject.SetActive(false);
    }

    private void OnTeamMotivationTalkFinished()
    {
        PauseBtn.gameObject.SetActive(true);
    }

    private void OnTeamMotivationTalkStarted()
    {
        PauseBtn.gameObject.SetActive(false);
    }

    private void OnTeamAfterChanging(TeamChangeController vrpTeamChangeController)
    {
        PauseBtn.gameObject.SetActive(true);
    }

    private void OnTeamChangedPlayersStarted(TeamChangeController vrpTeamChangeController)
    {
        PauseBtn.gameObject.SetActive(false);
    }

    private void OnGameStarted(int vrpTeamIdServing, GameRules vrpGameRules)
    {
        PauseBtn.gameObject.SetActive(true);
    }

    private void OnMatchPopupWasShown(GameRulesPoints vrpPoints)
    {
        PauseBtn.gameObject.SetActive(false);
    }

    private void Start()
    {
        vrcGameRules = FindObjectOfType<GameRules>();
        TopBar.SetHelpButtonSprite(GameHelper.GetSoundIsOn() ? SoundOnSprite : SoundOffSprite);
        TopBar.UpdateLayout();
        SetEffectBttnIcon();
        // Registered under this class's name so the helper can call SetEffectBttnIcon back to
        // refresh the icon.
        EffectsStoreFromMatchHelper.AddFinalCallback(nameof(PauseManager), SetEffectBttnIcon);

        DebugBtnObj.SetActive(Debug.isDebugBuild);
    }

    private void SetEffectBttnIcon()
    {
        EffectBttn.image.sprite = EffectsManager.GetLastEffectState() ? EffectOnSprite : EffectOffSprite;
    }

    /// <summary>
    /// Escape or O acts as a back press. It is dropped outside MatchScene, when the academy was
    /// loaded from the match scene, or while an ad shows. Otherwise each popup gets it in the order
    /// below, and the first that reports handling it consumes the press with a click. If the pause
    /// button is hidden, the press only clicks; otherwise it toggles the pause panel.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.O))
        {
            if (!SceneLoader.IsCurrentScene("MatchScene"))
            {
                return;
            }

            if (TrainerTimeManager.ExperiencePopup.Pr_AcademyLoadedFromMatchScene)
            {
                return;
            }

            if (AdsManager.IsShowing)
            {
                return;
            }

            if (TrainerTimeWarningPopup.OnHardwareBackButtonClick())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (TrainerTimeManager.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (TutorialManager.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (ChallengePopupManager.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (BreakPopupManager.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (StatsInGame.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (PlayerChangesController.OnHardwareBackBtnPressed())
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (!PauseBtn.gameObject.activeInHierarchy)
            {
                MenuSoundManager.PlayBtnClick();
                return;
            }

            if (PausePanel.activeInHierarchy)
            {
                OnContinueBtnClick();
            }
            else
            {
                OnPauseBtnClick();
            }
        }

        // Debug builds only: P pauses and H opens the substitution panel.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                OnPauseBtnClick();
            }

            if (Input.GetKeyDown(KeyCode.H))
            {
                OnPlayerChangeBtnClick();
            }

            if (Input.GetKeyUp(KeyCode.C))
            {
                ClearLogConsole();
            }
        }
    }

    /// <summary>
    /// A timeScale of 0 freezes scaled-time updates and WaitForSeconds waits; GameWasPaused fires
    /// before the panel appears.
    /// </summary>
    public void OnPauseBtnClick()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }

        Time.timeScale = 0;
        Pr_EventsManager.InvokeEvent(En_EventsNames.GameWasPaused, null, this);
        PausePanel.SetActive(true);
        DebugPanel.SetActive(false);
    }

    public void OnEffectBttnClick()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }

        if (EffectsStoreHelper != null)
        {
            EffectsStoreHelper.LoadEffectsStoreScene();
        }
    }

    public void OnPlayerChangeBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        PlayerChangesController.Show();
    }

    public void OnStatsBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        StatsInGame.Show();
    }

    public void OnTrainerTimeBtnClick()
    {
        // With no coach times left for the down team, the press only clicks and the game stays
        // paused.
        if (Pr_TrainerTimeController.Pr_CoachTimeInfo.TeamDownCoachTimesLeft == 0)
        {
            MenuSoundManager.PlayBtnClick();
            return;
        }

        // The request goes out while time is still frozen; OnContinueBtnClick then resumes.
        Pr_EventsManager.InvokeEvent(En_EventsNames.GameRequestTrainerTime, null, this);
        OnContinueBtnClick();
    }

    /// <summary>
    /// Reverse of OnPauseBtnClick: the panels close and GameIsResumed fires before the time scale
    /// returns to 1.
    /// </summary>
    public void OnContinueBtnClick()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }

        DebugPanel.SetActive(false);
        PausePanel.SetActive(false);
        Pr_EventsManager.InvokeEvent(En_EventsNames.GameIsResumed, null, this);
        Time.timeScale = 1;
    }

    public void OnSaveAndCloseBtnClick()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }

        // When the lock is up, this leaves without saving and keeps the scene params.
        // Time.timeScale is global and persists across scene loads, so it is reset to 1 before the
        // menu loads.
        if (vrcLockCloseBtn)
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("MainMenuScene");
            BackgroundMusic.PlayMenu();

            return;
        }

        if (SceneLoader.HasParams())
        {
            // Only serving or playing states save; in either case the keyMatchState and
            // keyTournament params are removed afterwards.
            switch (vrcGameRules.Pr_GameState)
            {
                case En_GameState.Serving_TeamUp:
                case En_GameState.Serving_TeamDown:
                case En_GameState.Playing:
                    SaveGameNow();
                    break;
            }

            SceneLoader.RemoveParam("keyMatchState");
            SceneLoader.RemoveParam("keyTournament");
        }

        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenuScene");
        BackgroundMusic.PlayMenu();
    }

    private IEnumerator CoroutineQuickSave(Job vrpJob)
    {
        // The job gets a reference back to this manager before it starts; the coroutine ends when
        // the job's WaitFor coroutine does.
        vrpJob.vrcPauseManager = this;

        GameStateManager.InitDataPath();
        vrpJob.Start();

        yield return StartCoroutine(vrpJob.WaitFor());
    }

    public void SaveGameNow(Job vrpJob = null)
    {
        if (vrcLockCloseBtn)
        {
            return;
        }

        // The condition reduces to GameRules being null or not marked as loaded.
        if (vrcGameRules != null && vrcGameRules.Pr_GameWasLoaded == false || vrcGameRules == null)
        {
            return;
        }

        // StadiumPresentationController.Start reads this flag and, when it is true, signals
        // readiness at once instead of showing its skip button.
        vrcGameRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted = true;
        vrcGameRules.Pr_SavedGame.Save();

        // Called with no job while a job is pending, as Save and Close does, this leaves the
        // pending job recorded.
        if (vrpJob == vrcJob)
        {
            if (vrpJob != null)
            {
                vrcJob = null;
            }
        }
    }

    /// <summary>
    /// When sound comes back on, the music track is chosen by the active scene's name.
    /// </summary>
    public void OnSoundBtnClick()
    {
        MenuSoundManager.PlayBtnClick();

        if (GameHelper.GetSoundIsOn())
        {
            ReportSoundBtnClick(false);

            GameHelper.SetSoundIsOn(false);
            BackgroundMusic.Stop();
            TopBar.SetHelpButtonSprite(SoundOffSprite);
        }
        else
        {
            GameHelper.SetSoundIsOn(true);
            ReportSoundBtnClick(true);

            if (SceneManager.GetActiveScene().name.Equals("MainMenuScene"))
            {
                BackgroundMusic.PlayMenu();
            }
            else
            {
                BackgroundMusic.PlayMatch();
            }

            TopBar.SetHelpButtonSprite(SoundOnSprite);
        }
    }

    /// <summary>
    /// Ignored in release builds. Closing goes through OnContinueBtnClick, which also resumes time;
    /// opening swaps the debug panel in for the pause panel without changing the time scale.
    /// </summary>
    public void OnDebugBtnClick()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        if (DebugPanel.activeInHierarchy)
        {
            OnContinueBtnClick();
        }
        else
        {
            PausePanel.SetActive(false);
            DebugPanel.SetActive(true);
        }
    }

    public static void ClearLogConsole()
    {
    }

    private void ReportSoundBtnClick(bool vrpEnable)
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionSound, vrpEnable ? GAHelper.LabelOn : GAHelper.LabelOff, 0);
    }
}
