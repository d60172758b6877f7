/*
 * Runs the pre-match summary screen. Awake looks up the save and team managers, gives the
 * experience popup this scene's name and asks the item enlarger to enlarge. Start records in
 * SceneLoader params which tournament scene Back should reach, fills the two team panels, sets the
 * title and match name, and reapplies the stored effect. The play button reports the start for
 * analytics, shows the loading panel, plays the round's other matches, copies competition data
 * into the current game, saves both and loads the match scene. Quick matches skip every tournament
 * lookup, and Back from the keyboard or the GUI flags the return only when a last-scene param
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BeforeMatchSummaryManager : MonoBehaviour {

    public GameSaveManager Pr_GameSave { get; set; }
    public TeamsDataManager Pr_TeamsManager { get; set; }

    public Text MatchNameText;
    
    public TopBarScript TopBar;
    public InstructionPanelManager InstructionPanel;
    public ExperiencePopupController ExperiencePopup;
    public ItemEnlarger ItemEnlarger;

    public TeamPanelScript TeamLeft;
    public TeamPanelScript TeamRight;

    public LoadingManager Loading;

    #region MonoBehaviour API

    /// <summary>
    /// Runs before Start, so Pr_GameSave is already found when the Start steps read the current
    /// game and competition from it.
    /// </summary>
    void Awake() {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();
        Pr_TeamsManager = FindObjectOfType<TeamsDataManager>();
        ExperiencePopup.Pr_CurrentSceneName = "BeforeMatchSummaryScene";
        ItemEnlarger.EnlargeIfPossible();
    }

    // Use this for initialization
    void Start() {
        // Must come before InitTitleAndMatchName, which reads the keyLastSceneName param this call
        // may add to decide where the top bar's Back leads.
        SetCorrectLastScene();
        InitTeams();
        InitTitleAndMatchName();
        InitEffect();
    }

    void Update() {
        // Escape is ignored entirely while an ad shows. Otherwise the instruction panel and then
        // the experience popup each get a chance to consume the press, and the return flag and top
        // bar Back run only when neither does.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (AdsManager.IsShowing) return;
            MenuSoundManager.PlayBtnClick(true);
            if (InstructionPanel.OnHardwareButtonBackPressed()) {
                return;
            }
            if (ExperiencePopup.OnHardwareButtonBackClicked()) {
                return;
            }
            OnBackBtnClickInternal();
            TopBar.OnBackButtonClicked();
        }
    }

    #endregion

    #region Init Layout

    private void InitTeams() {
        // The first team always fills the left panel and the second the right; each is highlighted
        // as the player's when its id equals the match's player team id.
        GameSaveMatchData matchData = Pr_GameSave.Pr_CurrentGame.Pr_Result;
        GameSaveTeamInfo firstTeamInfo = matchData.GetTeamFirstInfo();
        GameSaveTeamInfo secondTeamInfo = matchData.GetTeamSecondInfo();
        TeamLeft.SetGameSaveTeamInfo(firstTeamInfo, firstTeamInfo.Pr_TeamId == matchData.Pr_PlayerTeamId);
        TeamRight.SetGameSaveTeamInfo(secondTeamInfo, secondTeamInfo.Pr_TeamId == matchData.Pr_PlayerTeamId);
    }

    private void InitEffect() {
        // Reapplies the last stored effect id and its stored state to the current save.
        int currEffectId = EffectsManager.GetLastEffectId();
        EffectsManager.SetEffect(Pr_GameSave, currEffectId, EffectsManager.GetLastEffectState());
    }

    private void InitTitleAndMatchName() {
        // Quick matches have no tournament stage, so they get a fixed title, Back to the main menu
        // and an empty match name, then return before any stage lookup.
        if (Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch) {
            TopBar.SetTitleTranslationLabel("SZYBKI MECZ");
            TopBar.BackButtonBackToMainMenu = true;
            TopBar.UpdateLayout();
            MatchNameText.text = string.Empty;
            return;
        }
        int currentStageId = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
        TournamentStage stage = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(currentStageId);
        // True when no last-scene param is present. For example, a CEV stage in RoundFirst gets an
        // empty name from GetLastSceneNameForCEV, so SetCorrectLastScene adds no param and Back
        // leads to the main menu unless one was already there.
        TopBar.BackButtonBackToMainMenu = !SceneLoader.ContainsParam("keyLastSceneName");
        TopBar.SetTitleTranslationLabel(stage.Pr_NameTag);
        TopBar.UpdateLayout();
        string matchName = string.Empty;
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        // Group and round phases show the group label plus the name of the group holding this
        // match; playoffs and quarterfinals leave the name empty; semifinal and final stages tell
        // their two matches apart by date order.
        switch (stage.Pr_Phase) {
            case En_TournamentPhase.Group:
            case En_TournamentPhase.RoundFirst:
            case En_TournamentPhase.RoundSecond:
            case En_TournamentPhase.RoundThird:
                matchName = txtMgr.Get("Grupa") + " " + Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.FindGroupByMatchId(Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId).Pr_GroupName;
                break;
            case En_TournamentPhase.Playoffs:
            case En_TournamentPhase.Quarterfinals:
                break;
            case En_TournamentPhase.Semifinals:
                List<TournamentMatchDay> semifinalsDays = stage.GetMatchesSortedByDateTime();
                // FindIndex gives -1 when the match is absent, and that takes the second label
                // just as index 1 does.
                int index = semifinalsDays.FindIndex((TournamentMatchDay vrlMatch) => vrlMatch.Pr_MatchId == Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId);
                matchName = index == 0 ? txtMgr.Get("PÓŁFINAŁ 1") : txtMgr.Get("PÓŁFINAŁ 2");
                break;
            case En_TournamentPhase.Final:
                List<TournamentMatchDay> finalsDays = stage.GetMatchesSortedByDateTime();
                int indexFinals = finalsDays.FindIndex((TournamentMatchDay vrlMatch) => vrlMatch.Pr_MatchId == Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId);
                // The earlier final-stage match by date is treated as the third-place match: index
                // 0 gives that label, and any other index gives the final's.
                matchName = indexFinals == 0 ? txtMgr.Get("3PLACEMATCH") : txtMgr.Get("FINAŁ");
                break;
        }
        // Upper-cases the localized text; phases with no name leave the label empty.
        MatchNameText.text = matchName.ToUpper();
    }


    #endregion

    public void OnPlayButtonClick() {
        ReportTournamentMatchStarted();
        // The loading panel is shown before the other matches are played and before the scene load
        // starts.
        Loading.SetVisible(true);
        PlayOtherMatchIfRequired();
        BackgroundMusic.PlayMatch();
        // Competition data is copied into the current game before saving, so the saved game
        // carries it. The competition is saved first, then the game, then MatchScene loads with no
        // params.
        Pr_GameSave.Pr_CurrentGame.Pr_Result.FillDataFromCompetition(Pr_GameSave.Pr_CurrentCompetition.Pr_Result);
        Pr_GameSave.Pr_CurrentCompetition.Save();
        Pr_GameSave.Pr_CurrentGame.Save();
        SceneLoader.LoadScene("MatchScene", null);
    }

    public void OnBackBtnClick() {
        // Unlike Escape in Update, this GUI path does not first offer the press to the instruction
        // panel or the experience popup.
        OnBackBtnClickInternal();
        TopBar.OnBackButtonClickedEventFromGUI();
    }



    #region Private Methods

    private void OnBackBtnClickInternal() {
        // The return flag is added only when a last-scene param exists; without one, nothing is
        // recorded.
        if (SceneLoader.ContainsParam("keyLastSceneName")) {
            SceneLoader.AddParams("keyBackFromBeforeMatchScene", true);
        }
    }

    /// <summary>
    /// Method plays the other matches of the same round if a tournament exists
    /// </summary>
    private void PlayOtherMatchIfRequired() {
        // Quick matches have no tournament, so there are no other matches to play.
        if (Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch) {
            return;
        }
        // The tournament manager is shared through SceneLoader params and cast back here to play
        // the round's other matches.
        TournamentManager trnMgr = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
        trnMgr.PlayOtherMatchInTheSameTime();
    }

    private void SetCorrectLastScene() {
        // Picks the scene to return to from the competition type and the current stage's phase;
        // competition types without a case below leave the name empty.
        En_TeamCompetitionType competitionType = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
        if (competitionType == En_TeamCompetitionType.QuickMatch) {
            return;
        }
        string lastSceneName = string.Empty;
        int currentStageId = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
        TournamentStage stage = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(currentStageId);
        switch (competitionType) {
            case En_TeamCompetitionType.CEV:
                lastSceneName = GetLastSceneNameForCEV(stage.Pr_Phase);
                break;
            case En_TeamCompetitionType.NationsCup:
                lastSceneName = GetLastSceneNameForNationsCup(stage.Pr_Phase);
                break;
            case En_TeamCompetitionType.WorldChampionship2018:
                lastSceneName = GetLastSceneNameForWorldChampionship2018(stage.Pr_Phase);
                break;
        }

        // An empty name adds nothing and leaves any existing keyLastSceneName param as it was.
        if (!string.IsNullOrEmpty(lastSceneName)) {
            SceneLoader.AddParams("keyLastSceneName", lastSceneName);
        }
    }

    private string GetLastSceneNameForWorldChampionship2018(En_TournamentPhase vrpPhase) {
        // Group and the three round phases all return to TableScene; any phase not listed gives an
        // empty name.
        switch (vrpPhase) {
            case En_TournamentPhase.Group:
            case En_TournamentPhase.RoundFirst:
            case En_TournamentPhase.RoundSecond:
            case En_TournamentPhase.RoundThird:
                return "TableScene";
            case En_TournamentPhase.Playoffs:
                return "PlayoffsScene";
            case En_TournamentPhase.Quarterfinals:
                return "MatchListScene";
		    case En_TournamentPhase.Semifinals:
		        return "SemiFinalsScene";
		    case En_TournamentPhase.Final:
		        return "FinalScene";
        }
        return string.Empty;
    }

    private string GetLastSceneNameForNationsCup(En_TournamentPhase vrpPhase) {
        // Every Nations Cup phase returns to the same bracket scene; the phase argument is not
        // used.
        return "TournamentBracketScene";
    }

    private string GetLastSceneNameForCEV(En_TournamentPhase vrpPhase) {
        // Unlike the world championship mapping, only Group leads to TableScene here; the round
        // phases fall through to an empty name.
        switch (vrpPhase) {
            case En_TournamentPhase.Group:
                return "TableScene";
            case En_TournamentPhase.Playoffs:
                return "PlayoffsScene";
            case En_TournamentPhase.Quarterfinals:
                return "MatchListScene";
            case En_TournamentPhase.Semifinals:
                return "SemiFinalsScene";
            case En_TournamentPhase.Final:
                return "FinalScene";
        }
        return string.Empty;
    }

    /// <summary>
    /// Method report match started event for analitycs
    /// </summary>
    private void ReportTournamentMatchStarted() {
        // Only tournament matches are reported; quick matches return before any stage lookup.
        if (Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch) {
            return;
        }
        string phaseName = string.Empty;
        int currentStageId = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
        TournamentStage stage = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(currentStageId);
        // The saved stage is needed only in the final phase, to check which final-stage matches
        // are completed.
        TournamentStageSaved stageSaved = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStage();
        switch (stage.Pr_Phase) {
            case En_TournamentPhase.Group:
            case En_TournamentPhase.RoundFirst:
            case En_TournamentPhase.RoundSecond:
            case En_TournamentPhase.RoundThird:
                phaseName = GAHelper.LabelGroup;
                break;
            case En_TournamentPhase.Playoffs:
                phaseName = GAHelper.LabelPlayoffs;
                break;
            case En_TournamentPhase.Quarterfinals:
                phaseName = GAHelper.LabelQuarterfinals;
                break;
            case En_TournamentPhase.Semifinals:
                phaseName = GAHelper.LabelSemifinals;
                break;
            case En_TournamentPhase.Final:
                // The third-place match is reported while it is unfinished, then the final while
                // it is unfinished; with both completed, phaseName stays empty.
                TournamentMatchDaySaved thirdPlaceMatch = TournamentManager.GetThirdPlaceMatch(stageSaved);
                TournamentMatchDaySaved finalMatch = TournamentManager.GetFinalMatch(stageSaved);
                if (!thirdPlaceMatch.Pr_MatchCompleted) {
                    phaseName = GAHelper.LabelThirdPlace;
                } else if (!finalMatch.Pr_MatchCompleted) {
                    phaseName = GAHelper.LabelFinal;
                }
                break;
        }
        // The event is sent even when phaseName is empty, as happens for an unlisted phase.
        GAHelper.ReportEvent(GAHelper.CategoryTournamentMatch, GAHelper.ActionStarted, phaseName);
    }

    #endregion
}
