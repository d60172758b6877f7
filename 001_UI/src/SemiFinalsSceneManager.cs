/*
 * Runs the semifinal screen. Awake reads the tournament and text managers from the scene
 * parameters. Start initialises the table, sets the play button label and shows the game over
 * popup when needed; otherwise it reports a promotion achievement if the player has a match in the
 * current stage. The play button calls ProceedToClosestPlayerMatch and then stays on this screen,
 * starts the player's match through the before-match scene, or fills the next stage and loads its
 * scene. GlobalLock is switched on before each scene change or back action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[RequireComponent(typeof(SemiFinalsManager))]
public class SemiFinalsSceneManager : MonoBehaviour
{
    public TopBarScript TopBar;
    public DialogTwoButtonsController GameOverPopup;

    private TextManager vrcTextManager;
    private TournamentManager vrcTournamentManager;
    private SemiFinalsManager vrcViewManager;

    public GameObject GlobalLock;

    public TeamsDataManager Pr_TeamsDataManager
    {
        get
        {
            // Searches the scene on every access; the result is not cached.
            return FindObjectOfType<TeamsDataManager>();
        }
    }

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
        // Without a tournament manager from the scene parameters, Start does no setup at all.
        if (vrcTournamentManager == null)
            return;

        vrcViewManager = GetComponent<SemiFinalsManager>();

        if (vrcViewManager != null)
        {
            vrcViewManager.Init(vrcTournamentManager);
        }
        RefreshPlayButton();
        bool vrlGameOverDisplayed = CheckGameOver();
        if (!vrlGameOverDisplayed)
        {
            long vrlPlayerId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
            List<TournamentMatchDaySaved> vrlMatches = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage().GetAllMatchesInStage();
            // The achievement is reported on each Start where no game over popup was shown and
            // some match of the current stage includes the player's team.
            TournamentMatchDaySaved vrlPlayerMatch = vrlMatches.Find(x => x.IsContainsParticipant(vrlPlayerId));
            if (vrlPlayerMatch != null)
            {
                En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
                En_TeamCompetitionType vrlCompetition = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
                AchievementInfo vrlAchievement = AchievementInfo.CreatePromotionToSemifinal(vrlCompetition, vrlDifficulty);
                AchievementsManager.AchievementEvent(vrlAchievement);
            }
        }

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While the game over popup is open, Escape only plays a click and does not go back.
            if (GameOverPopup.IsVisible())
            {
                MenuSoundManager.PlayBtnClick(true);
                return;
            }

            LockClick();
            TopBar.OnBackButtonClickedEventFromGUI();
        }
    }

    #region Logika

    #region Buttony
    public void OnPlayBtnClick()
    {
        TournamentStageSaved vrlCurrentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
        bool vrlCompleted = vrlCurrentStage.CheckIfStageCompleted();
        // If ProceedToClosestPlayerMatch returns matches, their rows are refreshed, the
        // competition is saved and the player stays here. If it returns none and the stage is
        // still incomplete, the player's match is created and played. A stage that is complete
        // before or after that call moves on to the next stage.
        if (!vrlCompleted)
        {
            List<TournamentMatchDaySaved> vrlPlayerMatches = vrcTournamentManager.ProceedToClosestPlayerMatch();
            if (vrlPlayerMatches.Count == 0)
            {
                vrlCompleted = vrlCurrentStage.CheckIfStageCompleted();
                if (!vrlCompleted)
                {
                    LockClick();
                    CreateNewMatch();
                    GoToNextScene();
                    return;
                }
            }
            else
            {
                vrcViewManager.ReloadTableData(vrlPlayerMatches);
                vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Save();
                RefreshPlayButton();
                return;
            }
        }

        LockClick();
        // The next stage id comes from the tournament data, based on the current stage id, and the
        // scene name is requested only after the next stage's teams are filled.
        int vrlNextStageId = vrcTournamentManager.Pr_TournamentData.GetNextStageId(vrlCurrentStage.Pr_StageId);
        vrcTournamentManager.FillWithTeamsForNextStage(vrlNextStageId);
        string vrlNextSceneName = vrcTournamentManager.GetNextSceneName();
        SceneLoader.LoadScene(vrlNextSceneName);
    }
    #endregion

    private void RefreshPlayButton()
    {
        // Shows "GRAJ" when IsReadyToPlay is true and "DALEJ" otherwise; OnPlayBtnClick calls this
        // again after each table reload.
        bool vrlIsReady = vrcTournamentManager.IsReadyToPlay();
        if (vrlIsReady)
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
        bool vrlGameOver = vrcTournamentManager.IsGameOver();
        // True only while the popup flag is unset, and the flag is set just before the popup is
        // shown.
        bool vrlGameOverShowed = !vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;
        if (vrlGameOver)
        {
            if (vrlGameOverShowed)
            {
                En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
                ReportGameOver(vrlDifficulty);
                vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;
                GameOverPopup.SetDialogVisible(true);
                // The handler hides the popup on any button; only Ok removes the current game and
                // loads "MainMenuScene".
                GameOverPopup.Ev_Buttons += (vrpScript, vrpButtons) =>
                {
                    GameOverPopup.SetDialogVisible(false);
                    if (vrpButtons == En_DialogButtons.Ok)
                    {
                        vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
                        SceneLoader.LoadScene("MainMenuScene");
                    }
                };
            }
        }
        // True only when this call showed the popup, which makes Start skip the achievement.
        return vrlGameOver && vrlGameOverShowed;
    }

    /// <summary>
    /// Creates a game record only when none is current. Then, unless "keyBackFromBeforeMatchScene"
    /// is present, it initialises the game for the player's first unplayed match, and it always
    /// saves the game.
    /// </summary>
    private void CreateNewMatch()
    {
        // wymyšliłem że jeżeli match jest nullem to oznacza że nie mieliśmy aktywnego meczu
        if (vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame == null)
        {
            vrcTournamentManager.Pr_SaveManger.CreateMatchForCurrentCompetition();
        }
        // pobieramy dane aktualnie przechowywane w pamięci czyli nowe dane
        GameSaveMatchData vrlGame = vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Pr_Result;
        long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        TournamentMatchDaySaved vrlMatchToPlay = vrcTournamentManager.GetFirstUnplayedMatch(vrlPlayerTeamId);
        TournamentMatchDay vrlTournamentMatchDay = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlMatchToPlay.Pr_MatchId);
        // The player counts as the second team whenever the player's id differs from the match's
        // first team id.
        bool isSecondTeamPlayer = !(vrlMatchToPlay.Pr_TeamFirstId == vrlPlayerTeamId);
        En_TeamCompetitionType vrlType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        if (!SceneLoader.ContainsParam("keyBackFromBeforeMatchScene"))
        {
            vrlGame.InitBeforeMatchSceneFromTournament(vrlTournamentMatchDay.Pr_MatchId, vrlMatchToPlay.Pr_TeamFirstId, vrlMatchToPlay.Pr_TeamSecondId, vrlPlayerTeamId, isSecondTeamPlayer, vrlType, vrlTournamentMatchDay.Pr_StadiumId, 1, Pr_TeamsDataManager, vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_Tournament);
        }
        // The parameter is removed after each check, so it skips re-initialisation for one call
        // only.
        SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");
        vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Save();
    }

    private void GoToNextScene()
    {
        // Stores "SemiFinalsScene" under "keyLastSceneName" together with the scene load.
        SceneLoader.LoadScene("BeforeMatchSummaryScene", "keyLastSceneName", "SemiFinalsScene");
    }

    private void LockClick()
    {
        // Nothing in this class switches the lock off again; it stays on until a scene change.
        GlobalLock.SetActive(true);
    }

    private void ReportGameOver(En_DifficultyLevel vrpDifficulty)
    {
        string vrlDifficultyKey = string.Empty;
        // Unlisted difficulty values leave the key empty, so the action ends in a trailing space;
        // HARD, for example, gives ActionTournamentGameOver + " " + LabelHard.
        switch (vrpDifficulty)
        {
            case En_DifficultyLevel.EASY:
                vrlDifficultyKey = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                vrlDifficultyKey = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                vrlDifficultyKey = GAHelper.LabelHard;
                break;
        }
        string vrlAction = GAHelper.ActionTournamentGameOver + " " + vrlDifficultyKey;
        string vrlLabel = GAHelper.LabelDefeatQuarterFinal;
        GAHelper.ReportEvent(GAHelper.CategoryGameStats, vrlAction, vrlLabel, 0);
    }
    #endregion
}
