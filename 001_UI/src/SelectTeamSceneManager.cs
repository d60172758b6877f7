/*
 * Drives the team-selection scene: a horizontal scroll snap of team slots feeds the current team
 * into the skills panel, and the skills panel raises choose and unlock events back here. Choosing
 * a team writes its id into the current competition result held by the GameSaveManager found at
 * Start. Quick match needs two picks on the same screen, first the player's team and then the
 * computer's, with the carousel reloaded between them. Tournament types pick once, optionally ask
 * whether to use official or random team distribution, build a TournamentManager and load the next
 * scene. Every decision is also reported as an analytics event through GAHelper.
 */
using Polenter.Serialization.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectTeamSceneManager : MonoBehaviour
{
    /// <summary>
    /// Overlay object toggled around the save-and-load sequences in ChooseTeam and
    /// PrepareTournament.
    /// </summary>
    public GameObject GlobalLock;
    public UnityEngine.UI.Extensions.ScaleHorizontalScrollSnap ScrollSnap;
    public SelectTeamSlotManager TeamSlots;
    public SelectTeamSkillsManager SkillsManager;
    public GameSaveManager Pr_GameSave { get; set; }
    public InstructionPanelManager InstructionPanel;
    /// <summary>
    /// The team under the carousel's current position, set only by OnTeamChangedInternal;
    /// PrepareTournament reads its name for the player-team report.
    /// </summary>
    public TeamInfoScript Pr_CurrentTeam { get; internal set; }
    public DialogTwoButtonsController TournamentTeamsRandomDialog;
    public DialogButtonOkTitleCheckbox SelectOpponentTeamDialog;
    public ExperiencePopupController ExperiencePopup;
    /// <summary>
    /// Set just before a programmatic scroll to the opponent start slot, so OnTeamChanged skips its
    /// click sound once and then clears the flag.
    /// </summary>
    private bool vrcMuteSoundFirstCall;
    public TopBarScript TopBar;

    private void Start()
    {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();
        TournamentTeamsRandomDialog.Ev_Buttons += OnEventDialogButtonTournamentTeamsRandomDialog;

        ExperiencePopup.Pr_CurrentSceneName = "SelectTeam";

        // Slots must be built here before ReloadStartPositions indexes TeamSlots.Pr_Teams at the
        // end of Start.
        TeamSlots.Init(Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_CompetitionType);

        SkillsManager.Init();
        SkillsManager.Ev_TeamChoosen += OnEventTeamChoosen;
        SkillsManager.Ev_TeamUnlocked += OnEventTeamUnlocked;

        var competitionType = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
        TournamentTeamsRandomDialog.SetPositiveButtonTranslationForCompetitionType(competitionType);

        // Reports how many teams are already unlocked, counted over the skills manager's product
        // list, so that list must be ready after SkillsManager.Init.
        var achievementInfo = AchievementInfo.CreateCheckTeams(competitionType, GetUnlockedTeamsCount());
        AchievementsManager.AchievementEvent(achievementInfo);

        ReloadStartPositions(true);
    }

    private void ReloadStartPositions(bool vrpFromStart)
    {
        // The title depends on the selection stage, so it is refreshed on every reload, including
        // the reload after the player's quick match pick.
        InitTopBar();
        // Outside the player selection stage the carousel is prepared for picking the computer's
        // team, starting one slot after the player's team so the same team is not offered first.
        if (!Pr_GameSave.Pr_CurrentCompetition.Pr_Result.IsPlayerTeamSelectionStage())
        {
            SelectOpponentTeamDialog.SetDialogVisible(true);

            var index = GetNextTeamPositionToTeamId(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_PlayerTeamId);
            ScrollSnap.StartingScreen = index;

            vrcMuteSoundFirstCall = true;
            // The scroll raises no event, so the current team is set directly by the next call.
            ScrollToPosition(index, vrpWithEvent: false);

            OnTeamChangedInternal(index);
        }
        else
        {
            // In the player selection stage the carousel always restarts at the first slot.
            ScrollSnap.StartingScreen = 0;
            ScrollToPosition(0, vrpWithEvent: false);

            OnTeamChangedInternal(0);
        }
    }

    private int GetUnlockedTeamsCount()
    {
        int result = 0;
        foreach (var team in SkillsManager.Pr_TeamsProduct)
        {
            if (!team.Pr_IsLock)
                result += 1;
        }
        return result;
    }

    /// <summary>
    /// Returns the slot after the given team, wrapping to 0; for example with 8 teams and the team
    /// at index 7, 7 + 1 = 8 reaches the count and gives 0.
    /// </summary>
    private int GetNextTeamPositionToTeamId(long vrpTeamId)
    {
        var result = TeamSlots.GetIndexOfTeamId(vrpTeamId) + 1;
        if (result >= TeamSlots.GetTeamsCount())
            result = 0;
        return result;
    }

    private void ScrollToPosition(int vrpPosition, bool vrpWithEvent = true)
    {
        ScrollSnap.GoToScreen(vrpPosition, vrpWithEvent);
    }

    private void OnEventDialogButtonTournamentTeamsRandomDialog(DialogBase vrpScript, En_DialogButtons vrpButtons)
    {
        // Cancel clears the chosen player team id, so the player picks again; the other two
        // buttons both build the tournament, differing only in official versus random team
        // distribution.
        if (vrpButtons == En_DialogButtons.CANCELED)
        {
            // NIE LOSOWANO RÓWIEŻ chcemy cofnąć wybór zespołu
            Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_PlayerTeamId = 0;
        }
        else if (vrpButtons == En_DialogButtons.NEGATIVE)
        {
            // LOSOWAĆ
            PrepareTournament(false);
        }
        else if (vrpButtons == En_DialogButtons.POSITIVE)
        {
            // NIE LOSOWAĆ
            PrepareTournament(true);
        }
    }

    /// <summary>
    /// Takes true for official teams and false for random distribution, which is why the
    /// distribution report receives the negated flag.
    /// </summary>
    private void PrepareTournament(bool vrpOfficialTeams)
    {
        GlobalLock.SetActive(false);
        ReportSelectPlayerTeam(Pr_CurrentTeam.Pr_NamePl, false);
        ReportTournamentDifficulty(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Difficulty);
        ReportTournamentSetLength(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_SetLength);
        ReportTeamsDistribution(!vrpOfficialTeams);
        TournamentManager tm = new TournamentManager(TeamSlots.Pr_TeamsManager, Pr_GameSave);        // tworzenie turnieju - losowanie zespolow
        // Builds the tournament's team lineup before anything is saved or the scene changes.
        tm.FillWithTeams(vrpOfficialTeams, 0);
        // The manager is handed to the next scene only when SceneLoader already holds a parameter
        // set.
        if (SceneLoader.HasParams())
            SceneLoader.AddParams("keyTournamentManager", tm);
        // Set before SaveGameList so the saved list carries the flag into the next scene.
        Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_DontRequireInit = true;
        Pr_GameSave.SaveGameList();
        GlobalLock.SetActive(false);
        LoadNextScene(Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_CompetitionType);
    }

    private void OnEventTeamUnlocked(SelectTeamSkillsManager vrpScript, TeamInfoScript vrpTeam, TeamProduct vrpTeamProduct)
    {

        // Nothing is bought or unlocked when the check fails; the experience popup is shown
        // instead.
        bool buyResult = VirtualStoreAssets.CheckIfPurhaseIsAllowed(vrpTeamProduct);

        if (buyResult)
        {
            bool positiveResult = true;
            VirtualStoreAssets.BuyVirtualProduct(vrpTeamProduct);
            // The lock flag is cleared before GetUnlockedTeamsCount runs, so a count taken over
            // the same product list includes this purchase.
            vrpTeamProduct.Pr_IsLock = false;
            ExperiencePopup.RefreshTrainerExperienceValue(positiveResult);
            TeamSlots.GetSlotForTeamId(vrpTeam.Pr_Id).SetPadlockInvisible(positiveResult);

            En_TeamCompetitionType competitionType = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
            var achievementInfo = AchievementInfo.CreateUnlockedTeam(competitionType, GetUnlockedTeamsCount());
            AchievementsManager.AchievementEvent(achievementInfo);

            ReportUnlockTeam(vrpTeamProduct, vrpTeam.Pr_NamePl);

            vrpScript.SetChooseButtonVisible(true);

            // After the unlock the team is chosen automatically, 0.2 seconds later, through the
            // same path as pressing the choose button.
            StartCoroutine(CoroutineChooseTeamDelay(0.2f, vrpTeam, vrpTeamProduct));
        }
        else
        {
            ExperiencePopup.Show(false);
        }
    }

    private System.Collections.IEnumerator CoroutineChooseTeamDelay(float vrpDelay, TeamInfoScript vrpTeam, TeamProduct vrpProduct)
    {
        yield return new WaitForSeconds(vrpDelay);
        ChooseTeam(vrpTeam, vrpProduct);
    }

    private void OnEventTeamChoosen(SelectTeamSkillsManager vrpScript, TeamInfoScript vrpTeam, TeamProduct vrpTeamProduct)
    {
        ChooseTeam(vrpTeam, vrpTeamProduct);
    }

    /// <summary>
    /// Quick match is handled in two passes through this method: the first call stores the player's
    /// team and reloads the carousel, the second stores the computer's team and starts the match;
    /// other competition types store the player's team once.
    /// </summary>
    private void ChooseTeam(TeamInfoScript vrpTeam, TeamProduct vrpTeamProduct)
    {
        En_TeamCompetitionType competitionType = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
        if (competitionType == En_TeamCompetitionType.QuickMatch)
        {
            TeamCompetitionResult result = Pr_GameSave.Pr_CurrentCompetition.Pr_Result;
            if (!result.IsPlayerTeamSelectionStage())
            {
                GlobalLock.SetActive(true);
                result.Pr_MatchData.Pr_TeamSecondId = vrpTeam.Pr_Id;

                ReportQuickMatchDifficulty(result.Pr_Difficulty);
                ReportQuickMatchSetLength(result.Pr_SetLength);

                // Random.Range with integer bounds excludes the upper bound, so the value is 1, 2,
                // 3 or 4.
                int bestOf = UnityEngine.Random.Range(1, 5);
                int totalRounds = 1;
                // Fills the current game result from the match data already holding both team ids;
                // the player and bot team infos read just below come from it.
                Pr_GameSave.Pr_CurrentGame.Pr_Result.InitBeforeMatchSceneFromQuickMatch(bestOf, totalRounds, TeamSlots.Pr_TeamsManager);

                ReportSelectPlayerTeam(result.Pr_MatchData.GetTeamPlayerInfo().Pr_Team.Pr_NamePl, true);
                ReportSelectOpponentTeam(result.Pr_MatchData.GetTeamBotInfo().Pr_Team.Pr_NamePl);

                // The opponent id is read back from the bot team info rather than taken from
                // vrpTeam.
                result.Pr_OpponentTeamId = result.Pr_MatchData.GetTeamBotInfo().Pr_Team.Pr_Id;

                // Competition and game are saved before the game list is written and the next
                // scene loads.
                Pr_GameSave.Pr_CurrentCompetition.Save();
                Pr_GameSave.Pr_CurrentGame.Save();
                Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_DontRequireInit = true;
                Pr_GameSave.SaveGameList();
                GlobalLock.SetActive(false);
                LoadNextScene(competitionType);
            }
            else
            {
                // The same id goes into the competition result and into both player and first-team
                // slots of the match data, and both saves run before the carousel reloads for the
                // opponent pick.
                result.Pr_PlayerTeamId = vrpTeam.Pr_Id;
                result.Pr_MatchData.Pr_PlayerTeamId = vrpTeam.Pr_Id;
                result.Pr_MatchData.Pr_TeamFirstId = vrpTeam.Pr_Id;
                Pr_GameSave.Pr_CurrentGame.Save();
                Pr_GameSave.Pr_CurrentCompetition.Save();
                ReloadStartPositions(vrpFromStart: false);
            }
        }
        else
        {
            var isOfficial = competitionType.IsOfficial();
            TeamCompetitionResult result = Pr_GameSave.Pr_CurrentCompetition.Pr_Result;
            result.Pr_PlayerTeamId = vrpTeam.Pr_Id;
            // Official competition types ask whether to keep official teams or draw them at
            // random; any other type goes straight to a randomly distributed tournament.
            if (isOfficial)
            {
                TournamentTeamsRandomDialog.SetDialogVisible(true);
            }
            else
            {
                PrepareTournament(vrpOfficialTeams: false);
            }
        }
    }

    private void Update()
    {
        // BACK BUTTON
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While an ad is showing the press is ignored, with no sound.
            if (AdsManager.IsShowing)
                return;

            MenuSoundManager.PlayBtnClick(vrpBackButton: true);

            // Each open overlay gets a chance to consume the press in this order: instruction
            // panel, distribution dialog, opponent dialog, experience popup; only when none does
            // is the scene's own back action taken.
            if (InstructionPanel.OnHardwareButtonBackPressed())
            {
                return;
            }

            if (TournamentTeamsRandomDialog.OnHardwareBackButtonClick())
            {
                return;
            }

            if (SelectOpponentTeamDialog.OnHardwareBackButtonClick())
            {
                return;
            }

            if (ExperiencePopup.OnHardwareButtonBackClicked())
            {
                return;
            }

            OnBackButtonClicked();
        }
    }

    public void OnBackButtonClicked()
    {
        // Read before CancelLastTeamSelection runs, because the stage check describes the state as
        // it was when back was pressed.
        var isQuickMatch = !Pr_GameSave.Pr_CurrentCompetition.Pr_Result.IsPlayerTeamSelectionStage();
        Pr_GameSave.Pr_CurrentCompetition.Pr_Result.CancelLastTeamSelection();
        // In the player selection stage back leaves to the match length scene; during the
        // computer-team pick it returns to the player's team choice on this screen.
        if (!isQuickMatch)
        {
            SceneLoader.LoadScene("MatchLengthScene");
        }
        else
        {
            ReloadStartPositions(vrpFromStart: false);
        }
    }

    private void InitTopBar()
    {
        string title = "WYBIERZ SWOJĄ DRUŻYNĘ";
        if (!Pr_GameSave.Pr_CurrentCompetition.Pr_Result.IsPlayerTeamSelectionStage())
        {
            title = "WYBIERZ DRUŻYNĘ DLA KOMPUTERA";
        }
        TopBar.UpdateLayout();
        TopBar.SetTitleTranslationLabel(title);
    }

    /// <summary>
    /// Public entry for a change of carousel position; it plays the click sound except on the one
    /// call that follows a muted programmatic scroll.
    /// </summary>
    public void OnTeamChanged(int vrpPosition)
    {
        if (vrcMuteSoundFirstCall == false)
        {
            MenuSoundManager.PlayBtnClick(vrpBackButton: true);
        }
        vrcMuteSoundFirstCall = false;
        OnTeamChangedInternal(vrpPosition);
    }

    private void OnTeamChangedInternal(int vrpPosition)
    {
        // The position is used directly as an index, so it must lie within the slot list.
        Pr_CurrentTeam = TeamSlots.Pr_Teams[vrpPosition];
        SkillsManager.OnTeamChanged(Pr_CurrentTeam);
    }

    /// <summary>
    /// CEV and WorldChampionship2018 both go to the table scene; a competition type with no case
    /// leaves the name empty and no scene is loaded.
    /// </summary>
    private void LoadNextScene(En_TeamCompetitionType vrpCompetitionType)
    {
        string sceneName = string.Empty;
        switch (vrpCompetitionType)
        {
            case En_TeamCompetitionType.CEV:
                sceneName = "TableScene";
                break;
            case En_TeamCompetitionType.NationsCup:
                sceneName = "TournamentBracketScene";
                break;
            case En_TeamCompetitionType.QuickMatch:
                sceneName = "BeforeMatchSummaryScene";
                break;
            case En_TeamCompetitionType.WorldChampionship2018:
                sceneName = "TableScene";
                break;
            default:
                break;
        }
        if (!string.IsNullOrEmpty(sceneName))
            SceneLoader.LoadScene(sceneName);
    }

    /// <summary>
    /// Set lengths 12, 18 and 25 map to the short, medium and realistic labels; any other length is
    /// still reported, with an empty label.
    /// </summary>
    private void ReportQuickMatchSetLength(int vrpSetLength)
    {
        string setLength = string.Empty;
        switch (vrpSetLength)
        {
            case 12:
                setLength = GAHelper.LabelShort;
                break;
            case 18:
                setLength = GAHelper.LabelMedium;
                break;
            case 25:
                setLength = GAHelper.LabelRealistic;
                break;
        }
        GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch, GAHelper.ActionMatchLength, setLength, 0);
    }

    /// <summary>
    /// Same length-to-label mapping as the quick match version, reported under the tournament
    /// category.
    /// </summary>
    private void ReportTournamentSetLength(int vrpSetLength)
    {
        string setLength = string.Empty;
        switch (vrpSetLength)
        {
            case 12:
                setLength = GAHelper.LabelShort;
                break;
            case 18:
                setLength = GAHelper.LabelMedium;
                break;
            case 25:
                setLength = GAHelper.LabelRealistic;
                break;
        }
        GAHelper.ReportEvent(GAHelper.CategoryGameTournament, GAHelper.ActionMatchLength, setLength, 0);
    }

    /// <summary>
    /// Unmatched difficulty values are reported with an empty label.
    /// </summary>
    private void ReportQuickMatchDifficulty(En_DifficultyLevel vrpDifficulty)
    {
        string stringDifficulty = string.Empty;
        switch (vrpDifficulty)
        {
            case En_DifficultyLevel.EASY:
                stringDifficulty = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                stringDifficulty = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                stringDifficulty = GAHelper.LabelHard;
                break;
        }
        GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch, GAHelper.ActionDifficultyLvl, stringDifficulty, 0);
    }

    /// <summary>
    /// Same difficulty mapping as the quick match version, reported under the tournament category.
    /// </summary>
    private void ReportTournamentDifficulty(En_DifficultyLevel vrpDifficulty)
    {
        string stringDifficulty = string.Empty;
        switch (vrpDifficulty)
        {
            case En_DifficultyLevel.EASY:
                stringDifficulty = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                stringDifficulty = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                stringDifficulty = GAHelper.LabelHard;
                break;
        }
        GAHelper.ReportEvent(GAHelper.CategoryGameTournament, GAHelper.ActionDifficultyLvl, stringDifficulty, 0);
    }

    private void ReportTeamsDistribution(bool vrpRandom)
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameTournament, GAHelper.ActionTeamDistribution, vrpRandom == false ? GAHelper.LabelOfficial : GAHelper.LabelRandom, 0);
    }

    private void ReportSelectPlayerTeam(string vrpTeamName, bool vrpQuickMatch)
    {
        string category = vrpQuickMatch ? GAHelper.CategoryGameQuickMatch : GAHelper.CategoryGameTournament;
        GAHelper.ReportEvent(category, GAHelper.ActionSelectTeamPlayer, vrpTeamName, 0);
    }

    private void ReportSelectOpponentTeam(string vrpTeamName)
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameQuickMatch, GAHelper.ActionSelectTeamOpponent, vrpTeamName, 0);
    }

    /// <summary>
    /// The product price is sent as the event's value, unlike the other reports here, which send 0.
    /// </summary>
    private void ReportUnlockTeam(TeamProduct vrpProduct, string vrpTeamName)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockTeam, vrpTeamName, vrpProduct.Pr_Price);
    }

}
