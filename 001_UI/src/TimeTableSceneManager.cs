/*
 * Drives the tournament timetable scene. Awake takes the TournamentManager handed over through
 * SceneLoader. Start builds the table, top bar, play-button label and scroll position, then checks
 * for game over. Each press of the green button in OnPlayButtonClick advances one step: it plays
 * out other matches up to the player's next one and refreshes the table, or prepares the player's
 * match and opens the pre-match scene, or, once the stage is finished, fills the next stage and
 * loads its scene. Apart from the title, these steps use the manager without a null check, so the
 * scene relies on that parameter being present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimeTableSceneManager : MonoBehaviour
{
    public GameObject GlobalLock;
    public TopBarScript TopBar;

    public TimeTableManager TimeTableManager;
    public DialogTwoButtonsController GameOverPopup;

    /// <summary>
    /// Set only in Awake from the "keyTournamentManager" parameter, and stays null when the loader
    /// carries no parameters.
    /// </summary>
    private TournamentManager vrcTournamentManager;

    /// <summary>
    /// Searched for in the scene on every access; the result is not cached.
    /// </summary>
    public TeamsDataManager Pr_TeamsDataManager
    {
        get { return FindObjectOfType<TeamsDataManager>(); }
    }

    void Awake()
    {
        if (SceneLoader.HasParams())
        {
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
        }
    }

    void Start()
    {
        TimeTableManager.Init();
        SetTopBarTitle();
        InitBackBtn();
        RefreshPlayButton();

        ScrollToFirstUnplayedMatch(true);

        CheckGameOver();
    }

    void SetTopBarTitle()
    {
        if (vrcTournamentManager != null)
        {
            TopBar.SetTitleTranslationLabel(vrcTournamentManager.GetTopBarGroupPhaseTitleTag());
        }
    }

    void InitBackBtn()
    {
        TournamentStageSaved vrlSavedCurrentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        // The back button is set to return to the main menu only when the current stage has no
        // groups. UpdateLayout then applies these settings to the top bar.
        if (vrlSavedCurrentStage.ContainsGroups())
        {
            TopBar.BackButtonBackToMainMenu = false;
        }
        else
        {
            TopBar.BackButtonBackToMainMenu = true;
        }
        TopBar.UseDefaultActionOnBackButton = true;

        TopBar.UpdateLayout();
    }

    void Update()
    {
        // Escape acts like a back-button press, and input is locked before the back action runs.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            LockClicks();
            TopBar.OnBackButtonClickedEventFromGUI();
        }
    }

    public void OnPlayButtonClick()
    {
        TournamentStageSaved vrlSavedCurrentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        if (vrlSavedCurrentStage == null)
        {
            return;
        }

        // An incomplete stage is advanced first. The code below the if is reached when the stage
        // was already complete, or became complete because nothing was left to proceed.
        bool vrlCurrentStageIsCompleted = vrlSavedCurrentStage.CheckIfStageCompleted();
        if (!vrlCurrentStageIsCompleted)
        {
            // The returned list holds the matches that were advanced. When it is empty and the
            // stage is still not complete, the player's own match is next, so that match is
            // prepared and the scene changes.
            List<TournamentMatchDaySaved> vrlProceededMatches = vrcTournamentManager.ProceedToClosestPlayerMatch();
            if (vrlProceededMatches.Count == 0)
            {
                vrlCurrentStageIsCompleted = vrlSavedCurrentStage.CheckIfStageCompleted();
                if (!vrlCurrentStageIsCompleted)
                {
                    LockClicks();
                    CreateNewMatch();
                    GoToNextScene();
                    return;
                }
            }
            else
            {
                // Only the proceeded rows are reloaded, and the competition is saved so the
                // results persist. The handler then returns without leaving the scene, and a
                // further press continues the tournament.
                TimeTableManager.ReloadTableData(vrlProceededMatches);
                vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Save();

                RefreshPlayButton();
                ScrollToFirstUnplayedMatch(false);
                return;
            }
        }

        // Reached for a completed stage: input is locked, teams for the stage after the current
        // one are filled in, and the manager chooses the scene to load.
        LockClicks();

        int vrlNextStageId = vrcTournamentManager.Pr_TournamentData.GetNextStageId(vrlSavedCurrentStage.Pr_StageId);
        vrcTournamentManager.FillWithTeamsForNextStage(vrlNextStageId);

        string vrlScene = vrcTournamentManager.GetNextSceneName();
        SceneLoader.LoadScene(vrlScene);
    }

    void RefreshPlayButton()
    {
        // Picks which translation tag the green button shows, depending on whether the player's
        // match can be played now.
        bool vrlReadyToPlay = vrcTournamentManager.IsReadyToPlay();
        if (vrlReadyToPlay)
        {
            TopBar.SetGreenButtonTranslationLabel("GRAJ");
        }
        else
        {
            TopBar.SetGreenButtonTranslationLabel("DALEJ");
        }
    }

    void ScrollToFirstUnplayedMatch(bool vrpFromInit)
    {
        TournamentMatchDaySaved vrlNotPlayedMatch = vrcTournamentManager.GetFirstUnplayedMatch(-1L);
        // When no unplayed match remains, a match id of -1 is passed to ScrollToDay.
        int vrlMatchId = (vrlNotPlayedMatch == null) ? -1 : vrlNotPlayedMatch.Pr_MatchId;

        if (vrpFromInit)
        {
            // On first entry the scroll waits in the coroutine until the end of the frame, so it
            // runs after that frame is drawn. Calls that come from the play button scroll at once.
            StartCoroutine(ScrollToFirstUnplayedMatchWaitForFrame(vrlMatchId));
        }
        else
        {
            TimeTableManager.ScrollToDay(vrlMatchId);
        }
    }

    IEnumerator ScrollToFirstUnplayedMatchWaitForFrame(int vrpMatchId)
    {
        yield return new WaitForEndOfFrame();
        TimeTableManager.ScrollToDay(vrpMatchId);
    }

    void LockClicks()
    {
        // Nothing in this class deactivates the lock, so it stays on until the scene is replaced.
        GlobalLock.SetActive(true);
    }


    void CreateNewMatch()
    {
        // The game record is created on demand, so the lines below can read
        // Pr_CurrentGame.Pr_Result.
        if (vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame == null)
        {
            vrcTournamentManager.Pr_SaveManger.CreateMatchForCurrentCompetition();
        }

        GameSaveMatchData vrlGameData = vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Pr_Result;

        long vrlTeamPlayerId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        TournamentMatchDaySaved vrlCurentMatchSaved = vrcTournamentManager.GetFirstUnplayedMatch(vrlTeamPlayerId);
        TournamentMatchDay vrlCurrentMatch = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlCurentMatchSaved.Pr_MatchId);
        // True when the player's team is not the match's first team.
        bool vrlIsPlayer1Team = vrlCurentMatchSaved.Pr_TeamFirstId != vrlTeamPlayerId;
        En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        // When the scene is returning from the pre-match screen, the existing game data is kept
        // rather than initialized again. The marker is removed afterwards in either case, so the
        // next entry initializes.
        bool vrlIsFromStats = SceneLoader.ContainsParam("keyBackFromBeforeMatchScene");
        if (!vrlIsFromStats)
        {
            int vrlHomeStadionId = vrlCurrentMatch.Pr_StadiumId;
            vrlGameData.InitBeforeMatchSceneFromTournament(
                vrlCurrentMatch.Pr_MatchId,
                vrlCurentMatchSaved.Pr_TeamFirstId,
                vrlCurentMatchSaved.Pr_TeamSecondId,
                vrlTeamPlayerId,
                vrlIsPlayer1Team,
                vrlCompetitionType,
                vrlHomeStadionId,
                1,
                Pr_TeamsDataManager,
                vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_Tournament 
                );
        }

        SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");
        // The game is saved in both cases before the scene switch.
        vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Save();
    }

    void GoToNextScene()
    {
        // Tells the pre-match scene that it was opened from "TableScene".
        SceneLoader.LoadScene(
            "BeforeMatchSummaryScene",
            "keyLastSceneName", "TableScene");
    }

    void CheckGameOver()
    {
        bool vrlIsGameOver = vrcTournamentManager.IsGameOver();
        bool vrlIsPopupAlreadyShowed = vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;

        if (vrlIsGameOver)
        {
            // The shown flag is set before the popup appears, so the popup does not appear again
            // while that flag stays true. Btn_1 deletes the current game and returns to the main
            // menu; any other button only hides the dialog.
            if (!vrlIsPopupAlreadyShowed)
            {
                vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;
                GameOverPopup.SetDialogVisible(true);
                GameOverPopup.Ev_Buttons += (vrpScript, vrpButtons) =>
                {
                    GameOverPopup.SetDialogVisible(false);
                    if (vrpButtons == En_DialogButtons.Btn_1)
                    {
                        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
                        SceneLoader.LoadScene("MainMenuScene");
                    }
                };
            }
        }
    }
}
