/*
 * Runs the tournament's final scene around FinalManager's view. The play button settles the
 * third-place match first, then the final, then returns to the main menu. A match the player's
 * team plays is prepared as the current saved game and played through BeforeMatchSummaryScene; any
 * other match is resolved right here with SetMatchResult. The tournament and text managers come
 * from SceneLoader params in Awake, and Start does nothing without them. A one-time game-over
 * popup and a promotion-to-final achievement are checked on Start, and the achievement is checked
 * again when the view switches to the final.
 */
using SceneLoaderAspects;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable CS0108
[RequireComponent(typeof(FinalManager))]
public class FinalSceneManager : MonoBehaviour
{

    public TopBarScript TopBar = null;
    public DialogTwoButtonsController GameOverPopup = null;

    public GameObject GlobalLock = null;

    /// <summary>
    /// This searches the scene on every access instead of caching the result.
    /// </summary>
    public TeamsDataManager Pr_TeamsDataManager { get { return FindObjectOfType<TeamsDataManager>(); } }

    #region IL
    private TextManager vrcTextManager = null;
    private TournamentManager vrcTournamentManager = null;
    private FinalManager vrcViewManager = null;
    /// <summary>
    /// Both matches are cached in Start, and OnPlayBtnClick reads their completion flags.
    /// </summary>
    private TournamentMatchDaySaved vrcThirdPlaceMatch;
    private TournamentMatchDaySaved vrcFinalMatch;

    private void Awake()
    {
        if (SceneLoader.HasParams())
        {
            vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        }
    }

    // Use this for initialization
    void Start()
    {
        if (vrcTournamentManager == null)
            return;

        vrcViewManager = GetComponent<FinalManager>();
        if(vrcViewManager != null)
        {
            vrcViewManager.Init(vrcTournamentManager);
        }

        RefreshPlayButton();

        vrcThirdPlaceMatch = vrcTournamentManager.GetThirdPlaceMatch();
        vrcFinalMatch = vrcTournamentManager.GetFinalMatch();

        CheckGameOver();

        OnAchievementCheck();
    }

    /// <summary>
    /// The achievement fires only while the tournament is not lost, the player's team is in the
    /// final and the view shows the final. Before the stage starts it is therefore checked again
    /// once the view switches to the final.
    /// </summary>
    private void OnAchievementCheck()
    {
        bool vrlIsGameOver = vrcTournamentManager.IsGameOver();

        if (vrlIsGameOver == true)
            return;

        long vrlPlayerId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved vrlFinalMatch = vrcTournamentManager.GetFinalMatch();


        if (vrlFinalMatch.IsContainsParticipant(vrlPlayerId) && vrcViewManager.GetCurrentlyDisplayedMatchId() == vrlFinalMatch.Pr_MatchId)
        {
            En_DifficultyLevel vrlLevel = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
            En_TeamCompetitionType competitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

            AchievementInfo achievementInfo = AchievementInfo.CreatePromotionToFinal(competitionType, vrlLevel);

            AchievementsManager.AchievementEvent(achievementInfo);


        }
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While the game-over popup is open, Escape only plays the click sound and does not
            // navigate.
            if (GameOverPopup.IsVisible())
            {
                MenuSoundManager.PlayBtnClick(true);
                return;
            }
            LockClick();
            TopBar.OnBackButtonClickedEventFromGUI();
        }

    }
    #endregion

    #region Play

    public void OnPlayBtnClick()
    {
        TournamentStageSaved vrlCurrentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();

        bool vrlIsCompleted = vrlCurrentStage.CheckIfStageCompleted();

        // Within an unfinished stage the third-place match is settled before the final. A
        // completed stage deletes the saved game and returns to the main menu.
        if (vrlIsCompleted == false)
        {
            long vrlTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
            TournamentMatchDaySaved vrlMatchToPlay = vrcTournamentManager.GetFirstUnplayedMatch(vrlTeamId);

            if (vrcThirdPlaceMatch.Pr_MatchCompleted == true)
            {
                // The first press after the third-place match completes only switches the view to
                // the final and runs the achievement check again.
                if (vrcViewManager.GetCurrentlyDisplayedMatchId() != vrcFinalMatch.Pr_MatchId)
                {
                    vrcViewManager.RefreshCurrentMatch();
                    vrcViewManager.SetInitData();
                    vrcViewManager.SetScoreData();

                    OnAchievementCheck();
                }
                else if (vrcFinalMatch.Pr_MatchCompleted == false)
                {
                    // When the player's next unplayed match is the final, it is played. Otherwise
                    // the final is resolved here with SetMatchResult and the current game save is
                    // removed.
                    if (vrlMatchToPlay != null && vrlMatchToPlay.Pr_MatchId == vrcFinalMatch.Pr_MatchId)
                    {
                        LockClick();
                        CreateNewMatch();
                        GoToNextScene();
                    }
                    else
                    {
                        vrcTournamentManager.SetMatchResult(vrcFinalMatch, true);
                        vrcViewManager.SetScoreData();
                        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
                    }
                }
            }
            else
            {
                // The third-place match follows the same choice, except that the resolved result
                // is saved to the competition and the view stays on that match.
                if (vrlMatchToPlay != null && vrlMatchToPlay.Pr_MatchId == vrcThirdPlaceMatch.Pr_MatchId)
                {
                    LockClick();
                    CreateNewMatch();
                    GoToNextScene();
                }
                else
                {
                    vrcTournamentManager.SetMatchResult(vrcThirdPlaceMatch, true);
                    vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Save();
                    vrcViewManager.SetScoreData();
                }
            }

        }
        else
        {
            LockClick();
            vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
            SceneLoader.LoadScene("MainMenuScene", null, null, LoadSceneMode.Single);
        }
    }

    private void RefreshPlayButton()
    {
        // The label is set once in Start and is not refreshed after OnPlayBtnClick changes the
        // match state.
        bool vrlIsReadyToPlay = vrcTournamentManager.IsReadyToPlay();

        if (vrlIsReadyToPlay == true)
        {
            TopBar.SetGreenButtonTranslationLabel("GRAJ");
        }
        else
        {
            TopBar.SetGreenButtonTranslationLabel("DALEJ");
        }
    }

    private bool CheckGameOver()
    {
        bool vrlIsGameOver = vrcTournamentManager.IsGameOver();
        // The shown flag is set before the popup appears, so a later Start with the same
        // competition info skips both the report and the popup.
        bool vrlPlayerNotNotifiedAboutDefeat = !vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;

        if (vrlIsGameOver == true)
        {
            if (vrlPlayerNotNotifiedAboutDefeat == true)
            {
                En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
                ReportGameOver(vrlDifficulty);
                vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;
                GameOverPopup.SetDialogVisible(true);
                // Any button hides the popup; only OK deletes the saved game and leaves for the
                // main menu.
                GameOverPopup.Ev_Buttons += (vrpScript, vrpButtons) =>
                {
                    GameOverPopup.SetDialogVisible(false);
                    if(vrpButtons == En_DialogButtons.OK)
                    {
                        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
                        SceneLoader.LoadScene("MainMenuScene", null, null, LoadSceneMode.Single);
                    }
                };
            }
        }

        return vrlIsGameOver && vrlPlayerNotNotifiedAboutDefeat;
    }

    private void CreateNewMatch()
    {
        // A current game is created only when none exists, so a second call reuses the same save.
        if (vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame == null)
        {
            vrcTournamentManager.Pr_SaveManger.CreateMatchForCurrentCompetition();
        }

        GameSaveMatchData vrlMatchResult = vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Pr_Result;

        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved vrlMatchToPlay = vrcTournamentManager.GetFirstUnplayedMatch(vrlPlayerTeamId);
        TournamentMatchDay vrlMatch = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlMatchToPlay.Pr_MatchId);
        // The player counts as player 2 when their team is not the match's first team.
        bool vrlIsPlayer2 = (vrlMatchToPlay.Pr_TeamFirstId == vrlPlayerTeamId) ? false : true;

        En_TeamCompetitionType vrlCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        // After coming back from the before-match scene, the existing match setup is kept. The
        // param is then removed so the next call sets the match up again.
        if (!SceneLoader.ContainsParam("keyBackFromBeforeMatchScene"))
        {
            vrlMatchResult.InitBeforeMatchSceneFromTournament(
                vrlMatch.Pr_MatchId,
                vrlMatchToPlay.Pr_TeamFirstId, vrlMatchToPlay.Pr_TeamSecondId,
                vrlPlayerTeamId,
                vrlIsPlayer2,
                vrlCompetitionType,
                vrlMatch.Pr_StadiumId, 1, Pr_TeamsDataManager,
                vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_Tournament);
        }

        SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");
        vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Save();
    }

    private void GoToNextScene()
    {
        // Records FinalScene as the keyLastSceneName value for the next scene.
        SceneLoader.LoadScene("BeforeMatchSummaryScene", "keyLastSceneName", "FinalScene", LoadSceneMode.Single);
    }


    #endregion

    #region GUI

    /// <summary>
    /// GlobalLock is activated before each scene change and back navigation in this class.
    /// </summary>
    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    #endregion

    #region Report

    private void ReportGameOver(En_DifficultyLevel vrpDifficulty)
    {
        TournamentMatchDaySaved thirdPlaceMatch = vrcTournamentManager.GetThirdPlaceMatch();

        // Game over is reported only while the third-place match is unfinished, and always with
        // the semi-final defeat label. A difficulty outside the three cases leaves an empty suffix
        // after the action name.
        if (!thirdPlaceMatch.Pr_MatchCompleted)
        {
            string difficultyLevel = string.Empty;
            switch (vrpDifficulty)
            {
                case En_DifficultyLevel.EASY:
                    difficultyLevel = GAHelper.LabelEasy;
                    break;      
                case En_DifficultyLevel.NORMAL:
                    difficultyLevel = GAHelper.LabelNormal;
                    break;      
                case En_DifficultyLevel.HARD:
                    difficultyLevel = GAHelper.LabelHard;
                    break;
            }
            string vrlAction = GAHelper.ActionTournamentGameOver + " " + difficultyLevel;
            string vrlLabel = string.Empty;
           
            vrlLabel = GAHelper.LabelDefeatSemiFinal;

            GAHelper.ReportEvent(GAHelper.CategoryGameStats, vrlAction, vrlLabel, 0L);
        }
    }

    #endregion

}
#pragma warning restore CS0108
