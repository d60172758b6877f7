/*
 * Shows one match of the timetable: both teams' localized names and flags, then the score text and
 * colors. Init looks up the saved match by id, fills the team data once, and subscribes to the
 * table manager's reload event; a reload naming this match redraws only the score and colors.
 * Colors depend on whether the match is finished, then whether the player's team plays in it, and
 * otherwise on the row id's parity within its day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeTableMatchRowManager : MonoBehaviour {

    public Text MatchTeamFirstName;
    public Text MatchTeamSecondName;
    public Image MatchTeamFirstFlag;
    public Image MatchTeamSecondFlag;
    public Text Points;
    public Image PointsBackground;

    public Image TeamFirstNameBackground;
    public Image TeamSecondNameBackground;

    TimeTableColorSet vrcColorSet;
    TimeTableManager vrcManager;
    TournamentMatchDaySaved vrcMatchSaved;
    /// <summary>
    /// Position within the day block; odd ids get the dark background and even ids the light one.
    /// </summary>
    private int vrcRowId;

    public void Init(TournamentMatchDay vrpMatch, int vrpRowId, TimeTableManager vrpTableManager) {
        vrcRowId = vrpRowId;
        vrcManager = vrpTableManager;
        // Looked up from the whole saved tournament by the match id.
        vrcMatchSaved = vrcManager.Pr_TournamentManager.Pr_TorunamentSaved.GetMatchById(vrpMatch.Pr_MatchId);

        vrcColorSet = vrpTableManager.ColorSet;

        SetInitData();
        SetScoreData();

        // Subscribed after the first draw, so later reloads only repaint score and colors.
        vrcManager.Ev_MatchesReload += OnMatchesReload;
    }

    private void OnMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload) {
        // Matched by match id, so any saved instance carrying this id triggers a redraw.
        TournamentMatchDaySaved vrlMatch = vrpMatchesToReload.Find(vrlM => vrlM.Pr_MatchId == vrcMatchSaved.Pr_MatchId);
        if (vrlMatch != null) {
            SetScoreData();
        }
    }

    private void SetInitData() {
        TeamsDataManager vrlTeamsManager = vrcManager.Pr_Teams;
        TeamInfoScript vrlTeamFirst = vrlTeamsManager.GetTeamViaId(vrcMatchSaved.Pr_TeamFirstId);
        TeamInfoScript vrlTeamSecond = vrlTeamsManager.GetTeamViaId(vrcMatchSaved.Pr_TeamSecondId);
        long vrlPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        MatchTeamFirstName.text = vrlTeamFirst.GetTeamNameForCurrentLanguage();
        // Flags load from Resources by the path Constants builds from the team's flag file name.
        MatchTeamFirstFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamFirst.Pr_FlagFileName));

        MatchTeamSecondName.text = vrlTeamSecond.GetTeamNameForCurrentLanguage();
        MatchTeamSecondFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamSecond.Pr_FlagFileName));
    }

    private void SetScoreData() {
        long vrlPlayerTeamId = vrcManager.Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;

        // ":" and "VS" are handed to GetDisplayScore, which builds the shown score text from the
        // saved match.
        Points.text = vrcMatchSaved.GetDisplayScore(":","VS");
        // Finished matches color the names by Pr_TeamFirstWon and use the ended background
        // everywhere, whether or not the player's team took part.
        if (vrcMatchSaved.Pr_MatchCompleted) {
            TeamFirstNameBackground.color = vrcColorSet.MatchEndedBackgroundColor;
            TeamSecondNameBackground.color = vrcColorSet.MatchEndedBackgroundColor;
            MatchTeamFirstName.color = vrcMatchSaved.Pr_TeamFirstWon ? vrcColorSet.MatchEndedWinTextColor : vrcColorSet.MatchEndedLostTextColor;
            MatchTeamSecondName.color = vrcMatchSaved.Pr_TeamFirstWon ? vrcColorSet.MatchEndedLostTextColor : vrcColorSet.MatchEndedWinTextColor;

            Points.color = vrcColorSet.MatchEndedWinTextColor;
            PointsBackground.color = vrcColorSet.MatchEndedBackgroundColor;
        }
        else {
            // Unplayed matches first get the player background; it stays only when the player's
            // team plays, and that team's name gets the player text color.
            TeamFirstNameBackground.color = vrcColorSet.PlayerBackgroundColor;
            TeamSecondNameBackground.color = vrcColorSet.PlayerBackgroundColor;
            PointsBackground.color = vrcColorSet.PlayerBackgroundColor;

            if (vrcMatchSaved.Pr_TeamFirstId == vrlPlayerTeamId) {
                MatchTeamFirstName.color = vrcColorSet.PlayerTeamTextColor;
                MatchTeamSecondName.color = vrcColorSet.OtherTeamTextColor;
            }
            else if (vrcMatchSaved.Pr_TeamSecondId == vrlPlayerTeamId) {
                MatchTeamFirstName.color = vrcColorSet.OtherTeamTextColor;
                MatchTeamSecondName.color = vrcColorSet.PlayerTeamTextColor;
            }
            else {
                // Other unplayed matches alternate by row id within the day, e.g. row 1 dark and
                // row 2 light.
                TeamFirstNameBackground.color = vrcRowId % 2 != 0 ? vrcColorSet.DarkBackgroundColor : vrcColorSet.LightBackgroundColor;
                TeamSecondNameBackground.color = vrcRowId % 2 != 0 ? vrcColorSet.DarkBackgroundColor : vrcColorSet.LightBackgroundColor;
                PointsBackground.color = vrcRowId % 2 != 0 ? vrcColorSet.DarkBackgroundColor : vrcColorSet.LightBackgroundColor;

                MatchTeamFirstName.color = vrcColorSet.OtherTeamTextColor;
                MatchTeamSecondName.color = vrcColorSet.OtherTeamTextColor;
            }
        }
    }
}
