/*
 * Fills one row of the match list: both teams' flags and names, a title bar with the match date
 * (and stadium when the competition type allows it), and the score. The player's team name gets
 * its own colour. Init stores its references, fills the fixed data once and sets the score. It
 * then subscribes to the manager's MatchesReload event, so that later only the score is refreshed,
 * and only when the reloaded matches include this row's match id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using UI;
using UI.Playoffs;

public class MatchListItem : MonoBehaviour
{
    #region Public Attributes

    public Image TeamFirstFlag = null;
    public Image TeamSecondFlag = null;
    public Text TeamFirstName = null;
    public Text TeamSecondName = null;
    public Text Score = null;
    public Text BarTitle;

    /// <summary>
    /// Name colour for the player's team; OtherTeamColor is used for every other team.
    /// </summary>
    public Color PlayerTeamColor = Color.white;
    public Color OtherTeamColor = Color.white;

    #endregion
    #region Private Attributes
    private TournamentMatchDaySaved vrcMatchSaved;

    private PromotionManager vrcManager;

    private GameTranslator vrcGameTranslator;

    private AssetBundleManager vrcAssetBundleManager;

    /// <summary>
    /// Keeps the two flag SmartAsset handles that SetInitData takes from the "flags" bundle,
    /// holding on to their sprites for this row.
    /// </summary>
    private List<SmartAsset<Sprite>> vrcFlagsHolder = new List<SmartAsset<Sprite>>(2);

    #endregion

    public void Init(TournamentMatchDaySaved vrpMatch, PromotionManager vrpManager, GameTranslator vrpGameTranslator,
        AssetBundleManager vrpAssetBundleManager)
    {
        vrcMatchSaved = vrpMatch;
        vrcManager = vrpManager;
        vrcGameTranslator = vrpGameTranslator;
        vrcAssetBundleManager = vrpAssetBundleManager;

        SetInitData();
        SetScoreData();

        vrcManager.MatchesReload += OnMatchesReload;
    }

    private void OnMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        // Rows for other matches ignore the event; a match is matched by MatchId only.
        TournamentMatchDaySaved tsMatch = vrpMatchesToReload.Find((vrlM) => vrlM.MatchId == vrcMatchSaved.MatchId);

        if (tsMatch != null)
        {
            SetScoreData();
        }
    }


    private void SetInitData()
    {
        int tsPlayerTeamId = vrcManager.TournamentManager.CompetitionInfo.PlayerTeamId;

        CompetitionType vrlTct = vrcManager.TournamentManager.CompetitionInfo.CompetitionType;

        // The first team is shown on the left and the second team on the right, each with its own
        // flag and name.
        int vrlCurrentDayTeamIdHome = vrcMatchSaved.FirstTeamId;
        int vrlCurrentDayTeamIdWayHome = vrcMatchSaved.SecondTeamId;
        TeamInfo vrlTeamHome = vrcManager.TournamentManager.TeamsDataManager.GetTeam(vrlCurrentDayTeamIdHome);
        TeamInfo vrlTeamWayHome = vrcManager.TournamentManager.TeamsDataManager.GetTeam(vrlCurrentDayTeamIdWayHome);

        // Schedule data for this match, giving the stadium tag and the date and time for the title
        // bar.
        TournamentMatchDay vrlMatchData = vrcManager.TournamentManager.TournamentData.GetMatchById(vrcMatchSaved.MatchId);

        SmartAsset<Sprite> vrlFlagHome = vrcAssetBundleManager.GetAssetFromBundle<Sprite>("flags", vrlTeamHome.FlagFileName);
        SmartAsset<Sprite> vrlFlagWayHome = vrcAssetBundleManager.GetAssetFromBundle<Sprite>("flags", vrlTeamWayHome.FlagFileName);
        vrcFlagsHolder.Add(vrlFlagHome);
        vrcFlagsHolder.Add(vrlFlagWayHome);
        TeamFirstFlag.sprite = vrlFlagHome.Value;
        TeamSecondFlag.sprite = vrlFlagWayHome.Value;
        TeamFirstName.text = vrlTeamHome.TeamTranslatedName().ToUpper();
        TeamSecondName.text = vrlTeamWayHome.TeamTranslatedName().ToUpper();
        // Polish uses the "pl" culture and every other language uses "en-US"; this sets the
        // language of the weekday name produced by "dddd".
        String dateLanguage = LanguagesManager.CurrentLanguage == GameLanguage.PL ? "pl" : "en-US";



        string stadiumTag = vrcGameTranslator.Translate(vrlMatchData.StadiumTag);

        // Some competition types hide the stadium, so the title is then only the weekday,
        // day.month.year and 24-hour time.
        bool vrlCanDisplayStadium = vrlTct.CanDisplayStadiumName();

        string vrpTitle = string.Empty;
        if (vrlCanDisplayStadium)
        {
            vrpTitle = stadiumTag + " | " +
                vrlMatchData.DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(dateLanguage));
        }
        else
        {
            vrpTitle = vrlMatchData.DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(dateLanguage));
        }
        BarTitle.text = vrpTitle.ToUpper();

        // Colour is chosen by comparing team ids, so the player's team stands out on whichever
        // side it plays.
        TeamFirstName.color = tsPlayerTeamId != vrlCurrentDayTeamIdHome ? OtherTeamColor : PlayerTeamColor;
        TeamSecondName.color = tsPlayerTeamId != vrlCurrentDayTeamIdWayHome ? OtherTeamColor : PlayerTeamColor;
    }
    private void SetScoreData()
    {
        // The score text is built by the saved match from the two strings given here.
        Score.text = vrcMatchSaved.GetDisplayScore("  :  ", "?   :   ?");
    }


}
