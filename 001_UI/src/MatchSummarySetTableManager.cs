/*
 * Fills the set-by-set score table of the match summary from the stored set history, next to both
 * team flags. The match state is read in Awake and then used in Start, which loads the flags and
 * writes one score per set for each team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchSummarySetTableManager : MonoBehaviour {

    public Image TeamAFlag;
    public Image TeamBFlag;
    public Text[] SetsTeamA;
    public Text[] SetsTeamB;
    
    private MatchStateData vrcMatchData;

    /// <summary>
    /// Reading the parameters in Awake makes vrcMatchData available before Start of this or any
    /// other component runs.
    /// </summary>
    void Awake() {
        vrcMatchData = (MatchStateData)SceneLoader.GetParams("keyMatchState");
    }

    void Start() {
        InitFlag();
        InitSets();
    }

    private void InitFlag() {
        Team teamA = vrcMatchData.Pr_Match.Pr_TeamA;
        Team teamB = vrcMatchData.Pr_Match.Pr_TeamB;

        Sprite teamAFlag 
            = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(teamA.Pr_FlagName));

        Sprite teamBFlag
            = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(teamB.Pr_FlagName));

        TeamAFlag.sprite = teamAFlag;
        TeamBFlag.sprite = teamBFlag;
    }

    /// <summary>
    /// Entries are written in history order, so SetsTeamA and SetsTeamB need at least as many cells
    /// as sets were played. Cells for unplayed sets keep their existing text.
    /// </summary>
    private void InitSets() {
        List<GameRulesSetHistoryEntry> setsHistory = vrcMatchData.Pr_SetsHistory;

        for (int i = 0; i < setsHistory.Count; i++) {
            GameRulesSetHistoryEntry entry = setsHistory[i];

            // Each entry only stores the winner's and loser's points, so the side is chosen by the
            // winner id. For example, if team 5 wins a set 25–20, team 5 gets 25 and the other
            // team gets 20.
            int teamAScore 
                = vrcMatchData.Pr_Match.Pr_MatchTeamAId != entry.Pr_TeamIdWonSet
                    ? entry.Pr_PointsTeamLose
                    : entry.Pr_PointsTeamWon;

            int teamBScore
                = vrcMatchData.Pr_Match.Pr_MatchTeamBId != entry.Pr_TeamIdWonSet
                    ? entry.Pr_PointsTeamLose
                    : entry.Pr_PointsTeamWon;

            SetsTeamA[i].text = teamAScore.ToString();
            SetsTeamB[i].text = teamBScore.ToString();

        }
    }
}
