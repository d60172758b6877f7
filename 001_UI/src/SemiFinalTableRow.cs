/*
 * Fills one semifinal table row from a saved match: the flags and names of both teams, a match
 * info bar, and the set scores. Init stores the match and the manager, draws everything once and
 * subscribes to the manager's Ev_MatchesReload. After that, only the scores are redrawn, and only
 * when a reloaded list contains this row's match id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;

public class SemiFinalTableRow : MonoBehaviour
{
    public Text BarTitle;
    public Image TeamFirstFlag;
    public Image TeamSecondFlag;
    public Text TeamFirstName;
    public Text TeamSecondName;
    public Text TeamFirstScore;
    public Text TeamSecondScore;

    public Color PlayerTeamColor;
    public Color OtherTeamColor;

    private TournamentMatchDaySaved vrcMatchSaved;
    private SemiFinalsManager vrcManager;

    public void Init(TournamentMatchDaySaved vrpMatchSaved, SemiFinalsManager vrpManager)
    {
        vrcMatchSaved = vrpMatchSaved;
        vrcManager = vrpManager;
        SetInitData();
        SetScoreData();
        vrcManager.Ev_MatchesReload += OnMatchesReload;
    }

    private void OnMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        // Matching is done by Pr_MatchId; the scores are then read from the stored vrcMatchSaved,
        // not from the entry found here.
        TournamentMatchDaySaved vrlMatch = vrpMatchesToReload.Find(vrlM => (vrlM.Pr_MatchId == vrcMatchSaved.Pr_MatchId));
        if (vrlMatch == null)
        {
            return;
        }

        SetScoreData();

    }

    private void SetInitData()
    {
        long vrlFirstTeamId = vrcMatchSaved.Pr_TeamFirstId;
        long vrlSecondTeamId = vrcMatchSaved.Pr_TeamSecondId;
        // Player team id and competition type come from the tournament manager's competition info;
        // the team objects and the match definition are looked up by id.
        long vrlPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        En_TeamCompetitionType vrlTournamentType = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        TextManager vrlText = (TextManager)SceneLoader.GetParams("keyTextManager");
        TeamInfoScript vrlFirstTeam = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlFirstTeamId);
        TeamInfoScript vrlSecondTeam = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlSecondTeamId);
        TournamentMatchDay vrlMatch = vrcManager.Pr_TournamentManager.Pr_TournamentData.GetMatchById(vrcMatchSaved.Pr_MatchId);

        TeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlFirstTeam.Pr_FlagFileName));
        TeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlSecondTeam.Pr_FlagFileName));

        TeamFirstName.text = vrlFirstTeam.GetTeamNameForCurrentLanguage().ToUpper();
        TeamSecondName.text = vrlSecondTeam.GetTeamNameForCurrentLanguage().ToUpper();

        // Polish game language formats the date with the "pl" culture, and every other language
        // uses "en-US", which also decides the weekday name.
        string vrlCultureCode = (GameHelper.GetGameLanguage() != En_GameLanguage.PL) ? "en-US" : "pl";
        string vrlStadium = vrlText.Get(vrlMatch.Pr_StadiumTag);
        string vrpRow7LeftText = string.Empty;

        // The stadium name, translated from its tag, is placed before the date with " | " only for
        // competition types that allow it; otherwise the bar shows the date and time alone.
        bool vrlDisplayStadium = TeamCompetitionTypeExt.CanDisplayStadiumName(vrlTournamentType);
        if (vrlDisplayStadium)
        {
            vrpRow7LeftText = vrlStadium + " | " + vrlMatch.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(vrlCultureCode));
        }
        else
        {
            vrpRow7LeftText = vrlMatch.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(vrlCultureCode));
        }

        BarTitle.text = vrpRow7LeftText.ToUpper();

        // Only the team whose id equals the player's team id gets PlayerTeamColor; if neither id
        // matches, both names use OtherTeamColor.
        TeamFirstName.color = (vrlPlayerTeamId != vrlFirstTeamId) ? OtherTeamColor : PlayerTeamColor;
        TeamSecondName.color = (vrlPlayerTeamId != vrlSecondTeamId) ? OtherTeamColor : PlayerTeamColor;

    }

    private void SetScoreData()
    {
        // Until the match is completed, both scores show "?"; after that they show the sets won by
        // each team.
        TeamFirstScore.text = (vrcMatchSaved.Pr_MatchCompleted) ? vrcMatchSaved.GetSetsWonByFirstTeam().ToString() : "?";
        TeamSecondScore.text = (vrcMatchSaved.Pr_MatchCompleted) ? vrcMatchSaved.GetSetsWonBySecondTeam().ToString() : "?";
    }
}
