/*
 * Runs the play-off scene. It takes the tournament and text managers from the scene loader, hands
 * the tournament to the PlayoffsManager on the same object, and shows either the grid or the match
 * list depending on whether the current stage has started. The play button then does one of four
 * things: switches from grid to list, reloads the table after advancing to the player's closest
 * match, starts the player's next match through the pre-match summary scene, or moves the
 * tournament to its next stage. On the first visit after the game is over it reports the defeat
 * and shows a game-over dialog; otherwise it may raise a promotion achievement. GlobalLock is
 * activated before leaving the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Klasa realizujaca logike sceny turniejowej kwalifikacji
/// </summary>
[RequireComponent(typeof(PlayoffsManager))]
public class PlayoffsSceneManager : MonoBehaviour
{
    public TopBarScript TopBar;
    public DialogTwoButtonsController GameOverPopup;
    /// <summary>
    /// The property searches the scene each time it is read; it is read only when a new match is
    /// initialised.
    /// </summary>
    public TeamsDataManager Pr_TeamsDataManager { get { return FindObjectOfType<TeamsDataManager>(); } }
    public GameObject GlobalLock;

    private TournamentManager vrcTournamentManager;
    private TextManager vrcTextManager;
    private PlayoffsManager vrcViewManager;

    void Awake()
    {
        if (SceneLoader.HasParams())
        {
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        }
    }

    void Start()
    {
        // If the scene was opened without parameters, none of the setup below runs.
        if (vrcTournamentManager == null)
            return;

        vrcViewManager = GetComponent<PlayoffsManager>();

        if (vrcViewManager != null)
            vrcViewManager.Init(vrcTournamentManager);

        CheckIfRequireShowDirectAndPlayoffsTeams();
        RefreshPlayButton();

        // CheckGameOver returns true only when it has just shown the popup. On that visit no
        // promotion achievement is raised; on later visits it returns false.
        bool vrlGameOver = CheckGameOver();

        if (!vrlGameOver)
        {
            AddAchievment();
        }
    }

    private void AddAchievment()
    {
        TournamentStageSaved vrlStage = vrcTournamentManager.Pr_TorunamentSaved.GetPreviousStage();
        List<TournamentGroupTeamInfo> vrlTeamsFromPosition = vrlStage.GetAllTeamsFromPosition(0, true);
        long vrlPlayerId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        // The achievement is raised only if the player's team is among the position 0 teams of the
        // previous stage.
        TournamentGroupTeamInfo vrlResult = vrlTeamsFromPosition.Find(x => x.Pr_TeamId == vrlPlayerId);

        if (vrlResult != null)
        {
            En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
            En_TeamCompetitionType vrlCompetition = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
            AchievementInfo vrlAchievement = AchievementInfo.CreatePromotionFromGroup(vrlCompetition, vrlDifficulty, 1);
            AchievementsManager.AchievementEvent(vrlAchievement);
        }
    }

    private void CheckIfRequireShowDirectAndPlayoffsTeams()
    {
        TournamentStageSaved vrlStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();

        // A started stage shows the match list with the play-off title. Before that, the grid is
        // shown with the group-stage title tag.
        if (vrlStage.CheckIfStageStarted())
        {
            TopBar.SetTitleTranslationLabel("PLAYOFF_STAGE");
            vrcViewManager.ShowList();
        }
        else
        {
            TopBar.SetTitleTranslationLabel("FAZA GRUPOWA");
            vrcViewManager.ShowGrid();
        }
    }

    private bool CheckGameOver()
    {
        bool vrlCanShowPopup = vrcTournamentManager.IsGameOver();
        // The flag is set before the popup appears, so a later Start finds it true and skips both
        // the report and the dialog.
        bool vrlPopupHasntBeenShowed = !vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;

        if(vrlCanShowPopup)
        {
            if(vrlPopupHasntBeenShowed)
            {
                En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
                ReportGameOver(vrlDifficulty);

                vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;
                GameOverPopup.SetDialogVisible(true);
                // The handler is attached only when the dialog is shown. Any button hides the
                // dialog, but only BUTTON_YES deletes the current game and returns to the main
                // menu; any other button leaves the player in this scene.
                GameOverPopup.Ev_Buttons += delegate (DialogBase vrpScript, En_DialogButtons vrpButtons)
                {
                    GameOverPopup.SetDialogVisible(false);

                    if(vrpButtons == En_DialogButtons.BUTTON_YES)
                    {
                        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
                        SceneLoader.LoadScene("MainMenuScene");
                    }
                };
            }
        }

        bool vrlGameOver = vrlCanShowPopup && vrlPopupHasntBeenShowed;
        return vrlGameOver;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While the game-over dialog is visible, Escape only plays a click and leaves the
            // choice to the dialog buttons.
            if (GameOverPopup.IsVisible())
            {
                MenuSoundManager.PlayBtnClick(true);
                return;
            }

            LockClick();
            TopBar.OnBackButtonClickedEventFromGUI();
        }
    }

    public void OnPlayBtnClick()
    {
        // Pressed while the grid is showing, the button only switches to the match list and sets
        // its title; the next press acts on the stage.
        if (!vrcViewManager.IsListShown())
        {
            TopBar.SetTitleTranslationLabel("PLAYOFF_STAGE");
            vrcViewManager.ShowList();
            return;
        }

        TournamentStageSaved vrlCurrStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();

        bool vrlIsStageCompleted = vrlCurrStage.CheckIfStageCompleted();

        if (!vrlIsStageCompleted)
        {
            // A non-empty result is redrawn in the table, the competition is saved, and the player
            // stays here. An empty result leads to a second stage check.
            List<TournamentMatchDaySaved> vrlMatchesToReload = vrcTournamentManager.ProceedToClosestPlayerMatch();

            if(vrlMatchesToReload.Count == 0)
            {
                vrlIsStageCompleted = vrlCurrStage.CheckIfStageCompleted();

                // Example path: stage incomplete, empty result, still incomplete, so the player's
                // own match is created, saved, and BeforeMatchSummaryScene is loaded.
                if (!vrlIsStageCompleted)
                {
                    LockClick();
                    CreateNewMatch();
                    GoToNextScene();
                    return;
                }
            }
            else
            {
                vrcViewManager.ReloadTableData(vrlMatchesToReload);
                vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Save();
                RefreshPlayButton();
                return;
            }
        }

        // Reached when the stage was already complete or became complete after
        // ProceedToClosestPlayerMatch. The next stage is filled with teams before the next scene
        // name is requested.
        LockClick();
        int vrlNextStageId = vrcTournamentManager.Pr_TournamentData.GetNextStageId(vrlCurrStage.Pr_StageId);
        vrcTournamentManager.FillWithTeamsForNextStage(vrlNextStageId);
        string vrlNextSceneName = vrcTournamentManager.GetNextSceneName();
        SceneLoader.LoadScene(vrlNextSceneName);
    }

    private void RefreshPlayButton()
    {
        // IsReadyToPlay only chooses which of the two translation tags the green button shows.
        bool vrlIsComp = vrcTournamentManager.IsReadyToPlay();

        if(vrlIsComp)
        {
            TopBar.SetGreenButtonTranslationLabel("GRAJ");
        }
        else
        {
            TopBar.SetGreenButtonTranslationLabel("DALEJ");
        }
    }

    private void CreateNewMatch()
    {
        // A match save is created only when none exists, so coming back from the pre-match scene
        // reuses it.
        if (vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame == null)
            vrcTournamentManager.Pr_SaveManger.CreateMatchForCurrentCompetition();

        GameSaveMatchData vrlResultData = vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Pr_Result;
        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved vrlPlayerMatchDay = vrcTournamentManager.GetFirstUnplayedMatch(vrlPlayerTeamId);
        TournamentMatchDay vrlPlayerMatchSavedEntry = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlPlayerMatchDay.Pr_MatchId);
        // The player counts as at home when they are not the first team of the match day.
        bool vrlPlayerAtHome = vrlPlayerMatchDay.Pr_TeamFirstId != vrlPlayerTeamId;
        En_TeamCompetitionType competitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        // When coming back from the pre-match scene, the existing result data is kept rather than
        // reinitialised. The flag is removed afterwards, so the next entry initialises again.
        if (!SceneLoader.ContainsParam("keyBackFromBeforeMatchScene"))
        {
            vrlResultData.InitBeforeMatchSceneFromTournament(vrlPlayerMatchSavedEntry.Pr_MatchId,
                                                            vrlPlayerMatchDay.Pr_TeamFirstId,
                                                            vrlPlayerMatchDay.Pr_TeamSecondId,
                                                            vrlPlayerTeamId,
                                                            vrlPlayerAtHome,
                                                            competitionType,
                                                            vrlPlayerMatchSavedEntry.Pr_StadiumId,
                                                            1,
                                                            Pr_TeamsDataManager,
                                                            vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_Tournament);
        }

        SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");
        // The match save is written on both paths before GoToNextScene changes the scene.
        vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Save();
    }

    private void GoToNextScene()
    {
        SceneLoader.LoadScene("BeforeMatchSummaryScene", "keyLastSceneName", "PlayoffsScene");
    }

    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    private void ReportGameOver(En_DifficultyLevel vrpDifficulty)
    {
        string vrlDifficultyLabel = string.Empty;

        // An unlisted difficulty leaves the label empty, so the action ends in a space. For HARD,
        // the action is ActionTournamentGameOver, a space, then LabelHard.
        switch (vrpDifficulty)
        {
            case En_DifficultyLevel.EASY:
                vrlDifficultyLabel = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                vrlDifficultyLabel = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                vrlDifficultyLabel = GAHelper.LabelHard;
                break;
            default:
                break;
        }

        string vrlAction = GAHelper.ActionTournamentGameOver + " " + vrlDifficultyLabel;
        GAHelper.ReportEvent(GAHelper.CategoryGameStats, vrlAction, GAHelper.LabelDefeatGroup, 0);
    }
}
