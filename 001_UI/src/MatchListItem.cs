using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

/// <summary>
/// One schedule row: the two teams, date, optional stadium and score, refreshed when the manager
/// reloads matches.
/// </summary>
public class MatchListItem : MonoBehaviour
{
    #region Public Attributes

    public Image TeamFirstFlag = null;
    public Image TeamSecondFlag = null;
    public Text TeamFirstName = null;
    public Text TeamSecondName = null;
    public Text Score = null;
    public Text BarTitle;

    public Color PlayerTeamColor = Color.white;
    public Color OtherTeamColor = Color.white;

    #endregion
    #region Private Attributes
    private TournamentMatchDaySaved vrcMatchSaved;

    private PromotionManager vrcManager;

    #endregion

    public void Init(TournamentMatchDaySaved vrpMatch, PromotionManager vrpManager)
    {
        vrcMatchSaved = vrpMatch;
        vrcManager = vrpManager;

        SetInitData();
        SetScoreData();

        // The row subscribes to the manager and never unsubscribes, so the manager holds a
        // reference to every created row.
        vrcManager.Ev_MatchesReload += OnMatchesReload;
    }

    private void OnMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        // Only rows whose match id is in the reloaded list redraw their score.
        TournamentMatchDaySaved tsMatch = vrpMatchesToReload.Find((vrlM) => vrlM.Pr_MatchId == vrcMatchSaved.Pr_MatchId);

        if (tsMatch != null)
        {
            SetScoreData();
        }
    }


    private void SetInitData()
    {
        long tsPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        En_TeamCompetitionType vrlTct = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;

        long vrlCurrentDayTeamIdHome = vrcMatchSaved.Pr_TeamFirstId;
        long vrlCurrentDayTeamIdWayHome = vrcMatchSaved.Pr_TeamSecondId;
        TeamInfoScript vrlTeamHome = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlCurrentDayTeamIdHome);
        TeamInfoScript vrlTeamWayHome = vrcManager.Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlCurrentDayTeamIdWayHome);

        TournamentMatchDay vrlMatchData = vrcManager.Pr_TournamentManager.Pr_TournamentData.GetMatchById(vrcMatchSaved.Pr_MatchId);

        TextManager tmSharedRef = (TextManager)SceneLoader.GetParams("keyTextManager");

        TeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamHome.Pr_FlagFileName));
        TeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamWayHome.Pr_FlagFileName));
        TeamFirstName.text = vrlTeamHome.GetTeamNameForCurrentLanguage().ToUpper();
        TeamSecondName.text = vrlTeamWayHome.GetTeamNameForCurrentLanguage().ToUpper();
        // Polish uses the "pl" culture for weekday and date, all other languages "en-US".
        String dateLanguage = GameHelper.GetGameLanguage() == En_GameLanguage.POLISH ? "pl" : "en-US";



        string stadiumTag = tmSharedRef.Get(vrlMatchData.Pr_StadiumTag);

        bool vrlCanDisplayStadium = vrlTct.CanDisplayStadiumName();

        string vrpTitle = string.Empty;
        // Some competition types hide the stadium, so the title then holds only the date.
        if (vrlCanDisplayStadium)
        {
            vrpTitle = stadiumTag + " | " +
                vrlMatchData.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(dateLanguage));
        }
        else
        {
            vrpTitle = vrlMatchData.Pr_DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(dateLanguage));
        }
        BarTitle.text = vrpTitle.ToUpper();

        // Whichever side is the player's team is tinted PlayerTeamColor; all others get
        // OtherTeamColor.
        TeamFirstName.color = tsPlayerTeamId != vrlCurrentDayTeamIdHome ? OtherTeamColor : PlayerTeamColor;
        TeamSecondName.color = tsPlayerTeamId != vrlCurrentDayTeamIdWayHome ? OtherTeamColor : PlayerTeamColor;
    }
    private void SetScoreData()
    {
        // The second argument is the placeholder used when the score is not known yet.
        Score.text = vrcMatchSaved.GetDisplayScore("  :  ", "?   :   ?");
    }


}
