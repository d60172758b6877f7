/*
 * Defines the records that GameStateManager serializes for a match. MatchStateData holds score,
 * set history, challenge and substitution counts and the two team records. TeamStateData holds a
 * team's roster, rotation and skill levels, and PlayerStateData holds per-player values.
 * TeamStateData is filled from a live Team through InitFromTeam, and its effective skills add
 * training levels on top of the base levels. InitFromOldState carries ball, stadium and training
 * levels from a loaded record into a new one whose team records are already set.
 */
using System.Collections.Generic;
using UnityEngine;
using Polenter.Serialization;

/// <summary>
/// Stores match state
/// </summary>
public class MatchStateData : I_MatchData
{
    /// <summary>
    /// The public parameterless constructor lets SharpSerializer create the object while loading;
    /// counts start at the per-team limits from MatchConstants, while Pr_TeamUpData,
    /// Pr_TeamDownData and Pr_BreakOnPoints are left null.
    /// </summary>
    public MatchStateData()
    {
        Pr_SetsHistory = new List<GameRulesSetHistoryEntry>();
        Pr_BallId = 1;
        Pr_StadiumId = 1;
        Pr_ChallangeTeamUpLeft = MatchConstants.AVAILABLE_CHALLANGE_PER_TEAM;
        Pr_ChallangeTeamDownLeft = MatchConstants.AVAILABLE_CHALLANGE_PER_TEAM;
        Pr_TeamDownChangesLeft = MatchConstants.AVAILABLE_CHANGES_PER_TEAM;
        Pr_TeamUpChangesLeft = MatchConstants.AVAILABLE_CHANGES_PER_TEAM;
        // Starts at -1 rather than a team id, while Pr_LastScoredTeamId keeps the default 0.
        Pr_LastServeTeamId = -1;
        Pr_ReadyToPlay = false;
    }
    #region -Data-

    public bool Pr_ReadyToPlay { get; set; }
    public bool Pr_GameWasSaved { get; set; }

    public En_GameType Pr_GameType { get; set; }

    public TournamentMatch Pr_Match { get; set; }

    public En_GameState Pr_GameState { get; set; }
    
    public int Pr_BallId { get; set; }

    public int Pr_StadiumId { get; set; }

    public List<GameRulesSetHistoryEntry> Pr_SetsHistory { get; set; }

    public int Pr_LastScoredTeamId { get; set; }

    public int Pr_LastServeTeamId { get; set; }

    public int Pr_TeamUpSetsWon { get; set; }

    public int Pr_TeamDownSetsWon { get; set; }

    public int Pr_TeamUpPoints { get; set; }

    public int Pr_TeamDownPoints { get; set; }

    public int Pr_ChallangeTeamUpLeft { get; set; }

    public int Pr_ChallangeTeamDownLeft { get; set; }

    public int Pr_TeamUpChangesLeft { get; set; }

    public int Pr_TeamDownChangesLeft { get; set; }

    public Dictionary<int, bool> Pr_BreakOnPoints { get; set; }

    /// <summary>
    /// Not created by the constructor; it must be set before InitFromOldState, which writes into
    /// it.
    /// </summary>
    public TeamStateData Pr_TeamUpData { get; set; }

    public TeamStateData Pr_TeamDownData { get; set; }

    #endregion

    /// <summary>
    /// Copies only ball, stadium and the four training levels per team, leaving scores, history and
    /// rosters as they are. Both this object and vrpMatchStateData need non-null team records,
    /// since every line dereferences them.
    /// </summary>
    public void InitFromOldState(MatchStateData vrpMatchStateData)
    {
        Pr_BallId = vrpMatchStateData.Pr_BallId;
        Pr_StadiumId = vrpMatchStateData.Pr_StadiumId;

        Pr_TeamUpData.Pr_TrainingAttackLvl = vrpMatchStateData.Pr_TeamUpData.Pr_TrainingAttackLvl;
        Pr_TeamUpData.Pr_TrainingBlockLvl = vrpMatchStateData.Pr_TeamUpData.Pr_TrainingBlockLvl;
        Pr_TeamUpData.Pr_TrainingDefenceLvl = vrpMatchStateData.Pr_TeamUpData.Pr_TrainingDefenceLvl;
        Pr_TeamUpData.Pr_TrainingServeLvl = vrpMatchStateData.Pr_TeamUpData.Pr_TrainingServeLvl;

        Pr_TeamDownData.Pr_TrainingAttackLvl = vrpMatchStateData.Pr_TeamDownData.Pr_TrainingAttackLvl;
        Pr_TeamDownData.Pr_TrainingBlockLvl = vrpMatchStateData.Pr_TeamDownData.Pr_TrainingBlockLvl;
        Pr_TeamDownData.Pr_TrainingDefenceLvl = vrpMatchStateData.Pr_TeamDownData.Pr_TrainingDefenceLvl;
        Pr_TeamDownData.Pr_TrainingServeLvl = vrpMatchStateData.Pr_TeamDownData.Pr_TrainingServeLvl;
    }

}

/// <summary>
/// Stores player state
/// </summary>
public class PlayerStateData : I_MatchData
{
    /// <summary>
    /// An empty constructor for SharpSerializer; all values come from InitFromTeam or from the
    /// loaded file.
    /// </summary>
    public PlayerStateData() { }

    #region -Data-

    public int Pr_PlayerId { get; set; }

    public string Pr_PlayerName { get; set; }

    public StatisticsData Pr_Stats { get; set; }

    public En_PlayerPositionName Pr_PositionName { get; set; }

    public bool Pr_Strength_IsMotivated { get; set; }

    public int Pr_Strength_PointsSumMotivatedIsCanceled { get; set; }

    public bool Pr_Strength_DontResetAfterSetChanged { get; set; }

    #endregion
}

/// <summary>
/// Stores team state
/// </summary>
public class TeamStateData : I_MatchData
{
    public TeamStateData()
    {
        // The default line-up is the first six roster entries, which matches the ids 0 to 5 that
        // InitFromTeam assigns by roster order.
        Pr_CurrentlyPlayingPlayersIds = new int[6] { 0, 1, 2, 3, 4, 5 };
        Pr_PlayersData = new List<PlayerStateData>();
        Pr_PlayersToChanges = new List<TeamChangePlayerInfo>();
        Pr_PlayersAfterChanges = new List<TeamChangePlayerInfo>();
        Pr_PositionIndex = 0;
    }

    #region -Data-

    public bool Pr_IsTeamUp { get; set; }

    public int Pr_TeamId { get; set; }

    public int Pr_MatchTeamId { get; set; }

    public List<PlayerStateData> Pr_PlayersData { get; set; }

    public int Pr_PositionIndex { get; set; }

    public List<TeamChangePlayerInfo> Pr_PlayersToChanges { get; set; }

    public List<TeamChangePlayerInfo> Pr_PlayersAfterChanges { get; set; }

    public int[] Pr_CurrentlyPlayingPlayersIds { get; set; }

    public int Pr_DefenceLvl { get; set; }

    public int Pr_TrainingDefenceLvl { get; set; }

    public int Pr_AttackLvl { get; set; }

    public int Pr_TrainingAttackLvl { get; set; }

    public int Pr_ServeLvl { get; set; }

    public int Pr_TrainingServeLvl { get; set; }

    public int Pr_BlockLvl { get; set; }

    public int Pr_TrainingBlockLvl { get; set; }

    #endregion

    #region -Methods-

    public void InitFromTeam(Team vrpTeam, bool vrpIsTeamUp)
    {
        int i = 0;
        // Appends to Pr_PlayersData, so it expects the empty list the constructor makes; ids
        // follow enumeration order starting at 0, so the third player gets id 2.
        foreach (Player player in vrpTeam.Pr_Players)
        {
            PlayerStateData playerData = new PlayerStateData();

            playerData.Pr_PlayerName = player.Pr_Name;
            playerData.Pr_PlayerId = i;
            playerData.Pr_PositionName = player.GetPlayerPosition();
            ++i;

            Pr_PlayersData.Add(playerData);
        }

        Pr_TeamId = vrpTeam.Pr_TeamId;
        // Picks the match-side id from the up/down flag rather than from the team, so the same
        // Team gets a different id depending on its side.
        Pr_MatchTeamId = (vrpIsTeamUp == false ? GameHelper.TEAM_DOWN_ID : GameHelper.TEAM_UP_ID);
        Pr_IsTeamUp = vrpIsTeamUp;

        Pr_ServeLvl = vrpTeam.Pr_ServeLvl;
        Pr_AttackLvl = vrpTeam.Pr_AttackLvl;
        Pr_BlockLvl = vrpTeam.Pr_BlockLvl;
        Pr_DefenceLvl = vrpTeam.Pr_DefenceLvl;
    }

    public void UpdatePlayerNames(Team vrpTeam)
    {
        // Matches players by index, so vrpTeam.Pr_Players must be in the same order as when
        // InitFromTeam ran and hold at least Pr_PlayersData.Count entries.
        for (int i = 0; i < Pr_PlayersData.Count; i++)
        {
            PlayerStateData playerData = Pr_PlayersData[i];
            Player player = vrpTeam.Pr_Players[i];

            playerData.Pr_PlayerName = player.Pr_Name;
        }
    }

    /// <summary>
    /// Effective skill is base plus training: Pr_DefenceLvl 3 and Pr_TrainingDefenceLvl 2 give 5.
    /// The other three getters follow the same rule.
    /// </summary>
    public int GetDefenceSkill()
    {
        return Pr_DefenceLvl + Pr_TrainingDefenceLvl;
    }

    public int GetAttackSkill()
    {
        return Pr_AttackLvl + Pr_TrainingAttackLvl;
    }

    public int GetServeSkill()
    {
        return Pr_ServeLvl + Pr_TrainingServeLvl;
    }

    public int GetBlockSkill()
    {
        return Pr_BlockLvl + Pr_TrainingBlockLvl;
    }

    #endregion
}
