/*
 * Builds the summary shown after a tournament group round. It reads the stage just finished and
 * its phase, works out which teams advance, lays them out two per row, and picks the next scene.
 * InitWithManagers must run first, because every other method reads the stage, phase and quotas it
 * sets. GetQualifiedTeams must run before PopulateContent, which reads the list it fills. The
 * class also reports a game-over event to analytics and raises a promotion achievement when the
 * player's team is among the teams found at position 0 of that stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RoundSummaryManager : MonoBehaviour
{
    #region Props: Teams DataManager

    /// <summary>
    /// Searches the scene with FindObjectOfType on every access and caches nothing, so
    /// PopulateContent repeats the search once per team.
    /// </summary>
    public TeamsDataManager Pr_TeamsDataManager { get { return FindObjectOfType<TeamsDataManager>(); } }

    #endregion

    public GameObject TeamPrefab;
    public GameObject HorizontalRowPrefab;

    #region Private values

    private TournamentManager vrcTournamentManager;
    private En_TournamentPhase vrcTournamentPhase;
    private TournamentStageSaved vrcTournamentStage;
    private List<TournamentGroupTeamInfo> vrcQualifiedTeams;
    private TextManager vrcTextManager;
    /// <summary>
    /// Number of leading teams taken from every group.
    /// </summary>
    private Int32 vrcQualifiedTeamsNumberForGroup;
    /// <summary>
    /// Number of runners-up that also advance after being ranked against each other across groups.
    /// </summary>
    private Int32 vrcQualifiedTeamsNumberBestSecond;
    private Single vrcTopBarWidth;

    #endregion

    /// <summary>
    /// Sets the shared state that the rest of this class depends on.
    /// </summary>
    public void InitWithManagers(TournamentManager vrpTournamentManager, TextManager vrpTextManager)
    {
        vrcTournamentManager = vrpTournamentManager;
        vrcTextManager = vrpTextManager;

        SetCurrentStageAndPhase();
        SetQualifiedTeamsNumber();
    }

    private void SetCurrentStageAndPhase()
    {
        // The summary covers the stage that was just completed, so the previous stage is used. Its
        // phase comes from the tournament data looked up by stage id.
        TournamentStageSaved tmpStageSaved = vrcTournamentManager.Pr_TorunamentSaved.GetPreviousStage();
        vrcTournamentStage = tmpStageSaved;
        vrcTournamentPhase = (vrcTournamentManager.Pr_TournamentData.GetStageById(tmpStageSaved.Pr_StageId)).Pr_Phase;
    }

    private void SetQualifiedTeamsNumber()
    {
        // For example, RoundSecond gives the winner of each group plus the best 2 runners-up. Any
        // other phase gives 0 and 0, so no team qualifies.
        switch (vrcTournamentPhase)
        {
            case En_TournamentPhase.RoundFirst:
                vrcQualifiedTeamsNumberForGroup = 4;
                vrcQualifiedTeamsNumberBestSecond = 0;
                break;

            case En_TournamentPhase.RoundSecond:
                vrcQualifiedTeamsNumberForGroup = 1;
                vrcQualifiedTeamsNumberBestSecond = 2;
                break;

            case En_TournamentPhase.RoundThird:
                vrcQualifiedTeamsNumberForGroup = 1;
                vrcQualifiedTeamsNumberBestSecond = 2;
                break;

            default:
                vrcQualifiedTeamsNumberForGroup = 0;
                vrcQualifiedTeamsNumberBestSecond = 0;
                break;
        }
    }

    public Boolean CheckGameOver()
    {
        Boolean tmpIsGameOver = vrcTournamentManager.IsGameOver(),
                tmpGameOverPopupHasNotBeenShown = !vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;

        // Once the scene manager sets the popup flag, this stays false for the same competition.
        return tmpIsGameOver && tmpGameOverPopupHasNotBeenShown;
    }

    public void SetTitleBar(Text vrpText)
    {
        vrpText.text = vrcTextManager.Get("DIRECT_PROMO").ToUpper();
    }

    public void SetTopBar(TopBarScript vrpTopBar)
    {
        vrpTopBar.GreenButtonVisible = true;
        vrpTopBar.BackMenuButtonVisible = true;
        vrpTopBar.BackButtonBackToMainMenu = true;
        vrpTopBar.UseDefaultActionOnBackButton = true;
        vrpTopBar.UpdateLayout();

        String tmpStageText = String.Empty;

        // Phases not listed leave the title label empty.
        switch (vrcTournamentPhase)
        {
            case En_TournamentPhase.RoundFirst:
                tmpStageText = "RUNDA 1";
                break;

            case En_TournamentPhase.RoundSecond:
                tmpStageText = "RUNDA 2";
                break;

            case En_TournamentPhase.RoundThird:
                tmpStageText = "RUNDA 3";
                break;
        }

        GetTopBarWidth(vrpTopBar);
        vrpTopBar.SetTitleTranslationLabel(tmpStageText);
        vrpTopBar.SetGreenButtonTranslationLabel("DALEJ");
    }

    public void GetTopBarWidth(TopBarScript vrpTopBar)
    {
        GameObject tmpTopBarGameObject = vrpTopBar.gameObject;
        vrcTopBarWidth = tmpTopBarGameObject.GetComponent<RectTransform>().rect.width;
    }

    /// <summary>
    /// Position in Pr_TeamsInfo is taken as the group standing, and index 1 is treated as second
    /// place. With 4 groups in RoundSecond, the result is the 4 winners plus 2 of the 4 runners-up,
    /// 6 teams in all.
    /// </summary>
    public void GetQualifiedTeams()
    {
        vrcQualifiedTeams = new List<TournamentGroupTeamInfo>();
        List<TournamentGroupTeamInfo> tmpTeamsFromSecondPosition = new List<TournamentGroupTeamInfo>();

        foreach (TournamentGroupSaved tmpGroup in vrcTournamentStage.Pr_Groups)
        {
            List<TournamentGroupTeamInfo> tmpTeamsList = new List<TournamentGroupTeamInfo>(tmpGroup.Pr_TeamsInfo);
            // RemoveRange(N, Count - N) keeps the first N entries. A group with fewer than N teams
            // makes the count negative and RemoveRange throws.
            tmpTeamsList.RemoveRange(vrcQualifiedTeamsNumberForGroup, tmpTeamsList.Count - vrcQualifiedTeamsNumberForGroup);

            vrcQualifiedTeams.AddRange(tmpTeamsList);
            // A group with a single team has no runner-up to collect.
            if(tmpGroup.Pr_TeamsInfo.Count > 1)
            {
                tmpTeamsFromSecondPosition.Add(tmpGroup.Pr_TeamsInfo[1]);
            }
        }

        // In RoundFirst the quota is 0, so runners-up collected above are not added a second time.
        if(vrcQualifiedTeamsNumberBestSecond != 0)
        {
            vrcQualifiedTeams.AddRange(GetQualifiedTeamsFromSecondPosition(tmpTeamsFromSecondPosition));
        }
    }

    private List<TournamentGroupTeamInfo> GetQualifiedTeamsFromSecondPosition(List<TournamentGroupTeamInfo> vrpSecondPlaceTeams)
    {
        List<TournamentGroupTeamInfo> tmpQualifiedTeams = new List<TournamentGroupTeamInfo>();

        IComparer<TournamentGroupTeamInfo> tmpTournamentGroup2018ComparerInstance = new WorldChampionship2018Comparer();

        // The runners-up are sorted in ascending order by the comparer, and the first N are kept.
        // If there are fewer than N runners-up, RemoveRange throws.
        tmpQualifiedTeams = vrpSecondPlaceTeams.OrderBy(x => x, tmpTournamentGroup2018ComparerInstance).ToList();
        tmpQualifiedTeams.RemoveRange(vrcQualifiedTeamsNumberBestSecond, tmpQualifiedTeams.Count - vrcQualifiedTeamsNumberBestSecond);

        return tmpQualifiedTeams;
    }

    public void ReportGameOver()
    {
        En_DifficultyLevel tmpGameDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;

        String tmpGADifficulty = String.Empty;
        switch(tmpGameDifficulty)
        {
            case En_DifficultyLevel.EASY:
                tmpGADifficulty = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                tmpGADifficulty = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                tmpGADifficulty = GAHelper.LabelHard;
                break;
        }

        // The action is the game-over name, a space, then the difficulty label. A difficulty
        // outside the switch leaves an empty label.
        String tmpGAAction = GAHelper.ActionTournamentGameOver + " " + tmpGADifficulty;
        GAHelper.ReportEvent(GAHelper.CategoryGameStats, tmpGAAction, GAHelper.LabelDefeatGroup, 0);

    }

    public void PopulateContent(GameObject vrpContent)
    {
        List<GameObject> tmpRows = new List<GameObject>();
        // Two teams go in each row. For example, 6 teams give 3 rows, and 5 teams also give 3 rows
        // with one team in the last.
        Int32 tmpRowsNumber = Mathf.CeilToInt((Single)vrcQualifiedTeams.Count / (Single)2);
        for(Int32 i = 0; i < tmpRowsNumber; i++)
        {
            tmpRows.Add(Instantiate(HorizontalRowPrefab, vrpContent.transform));
        }
        Int32 tmpIndex = 0;
        foreach (TournamentGroupTeamInfo tmpGroupTeamInfo in vrcQualifiedTeams)
        {
            TeamInfoScript tmpTeamInfoScript = Pr_TeamsDataManager.GetTeamViaId(tmpGroupTeamInfo.Pr_TeamId);

            // Integer division picks the row, so teams 0 and 1 go in row 0 and teams 2 and 3 go in
            // row 1.
            GameObject tmpTeamGameObject = Instantiate(TeamPrefab, tmpRows[tmpIndex / 2].transform);
            PromotionPlayoffsTeam tmpTeamComponent = tmpTeamGameObject.GetComponent<PromotionPlayoffsTeam>();

            // Marks the player's own team in its tile.
            Boolean tmpIsPlayerTeam = tmpTeamInfoScript.Pr_Id == vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
            tmpTeamComponent.SetData(tmpTeamInfoScript, tmpIsPlayerTeam);
            tmpIndex++;
        }
    }

    public String GetNextSceneName()
    {
        // The first two rounds return to the table scene and the third leads to the semi-finals.
        // Any other phase yields an empty scene name.
        switch (vrcTournamentPhase)
        {
            case En_TournamentPhase.RoundFirst:
                return "TableScene";

            case En_TournamentPhase.RoundSecond:
                return "TableScene";

            case En_TournamentPhase.RoundThird:
                return "SemiFinalsScene";

            default:
                return String.Empty;
        }
    }

    public void AddAchievement()
    {
        TournamentStageSaved tmpPreviousStage = vrcTournamentManager.Pr_TorunamentSaved.GetPreviousStage();
        var tmpSelectedTeams = tmpPreviousStage.GetAllTeamsFromPosition(0, true);
        long tmpPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        // Runs on every Start of the scene, so each visit to this summary repeats the achievement
        // event.
        if(tmpSelectedTeams.Find(x=>x.Pr_TeamId == tmpPlayerTeamId) != null)
        {
            En_DifficultyLevel tmpDifficultyLevel = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
            En_TeamCompetitionType tmpCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
            AchievementInfo tmp = AchievementInfo.CreatePromotionFromGroup(tmpCompetitionType, tmpDifficultyLevel, 1);
            AchievementsManager.AchievementEvent(tmp);
        }
    }
}
