/*
 * Shows the defense, attack, block and serve skill levels of both teams in the match summary, each
 * with its training level. Start maps the match's team A and team B onto the stored "up" and
 * "down" team data, then fills each team's four skill widgets with localized names and levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchSummaryTeamsSkills : MonoBehaviour {

    public TrainingSkill DefenseTeamASkill;
    public TrainingSkill AttackTeamASkill;
    public TrainingSkill BlockTeamASkill;
    public TrainingSkill ServeTeamASkill;
    public TrainingSkill DefenseTeamBSkill;
    public TrainingSkill AttackTeamBSkill;
    public TrainingSkill BlockTeamBSkill;
    public TrainingSkill ServeTeamBSkill;

    void Start() {
        #region Initialize team data

        MatchStateData mtsd = (MatchStateData)SceneLoader.GetParams("keyMatchState");
        // The stored state keeps teams by court side, not by A and B. A team whose match id equals
        // GameHelper.TEAM_UP_ID uses Pr_TeamUpData, and any other id uses Pr_TeamDownData. If
        // neither id matches, both columns show the down data.
        TeamStateData tsda = mtsd.Pr_Match.Pr_MatchTeamAId != GameHelper.TEAM_UP_ID
            ? mtsd.Pr_TeamDownData
            : mtsd.Pr_TeamUpData;

        TeamStateData tsdb = mtsd.Pr_Match.Pr_MatchTeamBId != GameHelper.TEAM_UP_ID
            ? mtsd.Pr_TeamDownData
            : mtsd.Pr_TeamUpData;

        #endregion Initialize team data

        InitTeamASkill(tsda);
        InitTeamBSkill(tsdb);
    }

    /// <summary>
    /// The text manager is read again from the scene parameters on each call. Each skill gets its
    /// base level and its training level from the same team data.
    /// </summary>
    private void InitTeamASkill(TeamStateData vrpData) {
        TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");

        DefenseTeamASkill.SetSkillName(tm.Get("OBRONA"));
        AttackTeamASkill.SetSkillName(tm.Get("ATAK"));
        BlockTeamASkill.SetSkillName(tm.Get("BLOK"));
        ServeTeamASkill.SetSkillName(tm.Get("SERWIS"));

        DefenseTeamASkill.SetTrainigSkillLevel(vrpData.Pr_DefenceLvl, vrpData.Pr_TrainingDefenceLvl);
        AttackTeamASkill.SetTrainigSkillLevel(vrpData.Pr_AttackLvl, vrpData.Pr_TrainingAttackLvl);
        BlockTeamASkill.SetTrainigSkillLevel(vrpData.Pr_BlockLvl, vrpData.Pr_TrainingBlockLvl);
        ServeTeamASkill.SetTrainigSkillLevel(vrpData.Pr_ServeLvl, vrpData.Pr_TrainingServeLvl);
    }

    /// <summary>
    /// This mirrors InitTeamASkill for the team B widgets, so any change to the labels or levels
    /// must be made in both methods.
    /// </summary>
    private void InitTeamBSkill(TeamStateData vrpData) {
        TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");

        DefenseTeamBSkill.SetSkillName(tm.Get("OBRONA"));
        AttackTeamBSkill.SetSkillName(tm.Get("ATAK"));
        BlockTeamBSkill.SetSkillName(tm.Get("BLOK"));
        ServeTeamBSkill.SetSkillName(tm.Get("SERWIS"));

        DefenseTeamBSkill.SetTrainigSkillLevel(vrpData.Pr_DefenceLvl, vrpData.Pr_TrainingDefenceLvl);
        AttackTeamBSkill.SetTrainigSkillLevel(vrpData.Pr_AttackLvl, vrpData.Pr_TrainingAttackLvl);
        BlockTeamBSkill.SetTrainigSkillLevel(vrpData.Pr_BlockLvl, vrpData.Pr_TrainingBlockLvl);
        ServeTeamBSkill.SetTrainigSkillLevel(vrpData.Pr_ServeLvl, vrpData.Pr_TrainingServeLvl);
    }
}
