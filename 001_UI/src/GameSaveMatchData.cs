/*
 * Describes one match as saved to XML: the ids of the two teams and the player's team, progress
 * flags, stadium and ball, one save record per team, and the rule objects. The constructor creates
 * every rule object and an empty team list, so a new instance starts with none of them null. A
 * match is filled from either a tournament pairing or a quick-match setup, and both rebuild the
 * team records from TeamsDataManager. After loading, InitFromLoad relinks those records to live
 * team data. All team lookups go by id, so the id fields must match entries in Pr_Teams.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

// Below are the save files that represent a whole posible game
// Related teams and players have ID data
// Related game data is placed into matching class
//  i.e.GameRulesLeagueInfo + GameRulesInfo + ...
//  i.e. CompetitionInfo + CompetitonMatchInfo

[XmlRoot("GameSaveMatchData")]
public class GameSaveMatchData
{

    #region FIELDS
    [XmlElementAttribute("LastEffectId")]
    public int Pr_LastEffectId;
    #endregion

    #region PROPERTIES

    [XmlElement("GameType")]
    public En_TeamCompetitionType Pr_CompetitionType { get; set; }  

    [XmlAttribute("MatchId")]
    public int Pr_MatchId { get; set; }

    [XmlAttribute("MatchStarted")]
    public bool Pr_MatchStarted { get; set; }

    [XmlElement("MatchEnded")]
    public bool Pr_MatchEnded { get; set; }

    [XmlElement("AddedPointsForMatchEnded")]
    public bool Pr_AddedPointsForMatchEnded { get; set; } 

    /// <summary>
    /// Zero means the player has not chosen a team yet.
    /// </summary>
    [XmlAttribute("PlayerTeamId")]
    public long Pr_PlayerTeamId { get; set; }

    [XmlAttribute("FirstTeamIsUp")]
    public bool Pr_FirstTeamIsUp { get; set; }

    /// <summary>
    /// Zero here, or in Pr_TeamSecondId, means that slot has no team yet; the selection-stage
    /// checks and CancelLastTeamSelection rely on this.
    /// </summary>
    [XmlAttribute("TeamFirstId")]
    public long Pr_TeamFirstId {get; set;}

    [XmlAttribute("TeamSecondId")]
    public long Pr_TeamSecondId { get; set; }

    /// <summary>
    /// Team records are found by Pr_TeamId, not by their position in the list.
    /// </summary>
    [XmlArray("Teams")]
    [XmlArrayItem("GameSaveTeamInfo")]
    public List<GameSaveTeamInfo> Pr_Teams { get; set; }

    [XmlElement("StadiumId")]
    public int Pr_StadiumId { get; set; }

    [XmlElement("BallId")]
    public int Pr_BallId { get; set; }

    [XmlElement("GameRulesPointsInfo")]
    public GameRulesPointsInfo Pr_RulesPoints { get; set; } 

    [XmlElement("GameRulesPlayerChangesInfo")]
    public GameRulesPlayerChangesInfo Pr_ChangesInfo { get; set; } 

    [XmlElement("GameRulesJudgeInfo")]
    public GameRulesJudgeInfo Pr_JudgeInfo { get; set; } 

    [XmlElement("GameRulesChallengeInfo")]
    public GameRulesChallengeInfo Pr_ChallengeInfo { get; set; } 

    [XmlElement("GameRulesMotivationTalkInfo")]
    public GameRulesMotivationTalkInfo Pr_MotivationTalkInfo {get; set; }

    [XmlElement("GameRulesInfo")]
    public GameRulesInfo Pr_RulesInfo { get; set; } 

    [XmlElement("GameRulesTrainerTimeInfo")]
    public GameRulesCoachTimeInfo Pr_TrainerTimeInfo { get; set; } 

    #endregion

    #region METHODS
    public GameSaveMatchData()
    {
        Pr_RulesPoints = new GameRulesPointsInfo();
        Pr_ChangesInfo = new GameRulesPlayerChangesInfo();
        Pr_JudgeInfo = new GameRulesJudgeInfo();
        Pr_ChallengeInfo = new GameRulesChallengeInfo();
        Pr_MotivationTalkInfo = new GameRulesMotivationTalkInfo();
        Pr_TrainerTimeInfo = new GameRulesCoachTimeInfo();
        Pr_RulesInfo = new GameRulesInfo();
        Pr_Teams = new List<GameSaveTeamInfo>();
    }

    /// <summary>
    /// Looks up each team's live data by id and hands it to the matching stored record, which is
    /// found by the same id.
    /// </summary>
    public void InitFromLoad (TeamsDataManager vrpTeams)
    {
        TeamInfoScript rlTeamFirst = vrpTeams.GetTeamViaId (Pr_TeamFirstId);
        TeamInfoScript rlTeamSecong = vrpTeams.GetTeamViaId (Pr_TeamSecondId);

        GetTeamFirstInfo ().InitInGame (rlTeamFirst);
        GetTeamSecondInfo ().InitInGame (rlTeamSecong);
    }

    /// <summary>
    /// Copies the tournament pairing first because FillMatchWithTeams reads the team id fields to
    /// rebuild Pr_Teams.
    /// </summary>
    public void InitBeforeMatchSceneFromTournament (int vrpMatchId, long vrpTeamFirst, long vrpTeamSecond, long vrpPlayerTeamId, bool vrpTeamUpIsFirst, En_TeamCompetitionType vrpCompetitionInfo, int vrpStadiumId, int vrpBallId, TeamsDataManager vrpTeamsDataManager, TournamentSaved vrpTournamentData)
    {
        Pr_MatchId = vrpMatchId;
        Pr_FirstTeamIsUp = vrpTeamUpIsFirst;
        Pr_PlayerTeamId = vrpPlayerTeamId;
        Pr_TeamFirstId = vrpTeamFirst;
        Pr_TeamSecondId = vrpTeamSecond;
        Pr_CompetitionType = vrpCompetitionInfo;
        Pr_StadiumId = vrpStadiumId;
        Pr_BallId = vrpBallId;

        FillMatchWithTeams (vrpTeamsDataManager, vrpTournamentData);
    }

    /// <summary>
    /// Team ids are taken from the earlier selection, and Pr_FirstTeamIsUp is forced to false. No
    /// tournament data is passed, so the team records are built without it.
    /// </summary>
    public void InitBeforeMatchSceneFromQuickMatch (int vrpStadiumId, int vrpBallId, TeamsDataManager vrpTeamsDataManager)
    {
        Pr_StadiumId = vrpStadiumId;
        Pr_BallId = vrpBallId;
        Pr_FirstTeamIsUp = false;

        FillMatchWithTeams (vrpTeamsDataManager, null);
    }

    public GameSaveTeamInfo GetTeamFirstInfo ()
    {
        return Pr_Teams.Find (vrlTeam => vrlTeam.Pr_TeamId == Pr_TeamFirstId);
    }

    public GameSaveTeamInfo GetTeamSecondInfo ()
    {
        return Pr_Teams.Find (vrlTeam => vrlTeam.Pr_TeamId == Pr_TeamSecondId);
    }

    /// <summary>
    /// Any player id other than the first team's resolves to the second team. E.g. with first 3 and
    /// second 8, player 8 gets the second record and GetTeamBotInfo returns the first.
    /// </summary>
    public GameSaveTeamInfo GetTeamPlayerInfo ()
    {
        if(Pr_PlayerTeamId == Pr_TeamFirstId)
        {
            return GetTeamFirstInfo ();
        } else {
            return GetTeamSecondInfo ();
        }
    }

    public GameSaveTeamInfo GetTeamBotInfo ()
    {
        if(Pr_PlayerTeamId == Pr_TeamFirstId)
        {
            return GetTeamSecondInfo ();
        } else {
            return GetTeamFirstInfo ();
        }
    }

    /// <summary>
    /// Clears the list, then adds exactly two records, first team then second. Calling it again
    /// replaces them, and vrpTournamentData may be null, as the quick-match path passes.
    /// </summary>
    public void FillMatchWithTeams (TeamsDataManager vrpTeamsDataManager, TournamentSaved vrpTournamentData)
    {
        Pr_Teams.Clear ();

        // Add teams
        TeamInfoScript rlTeamDataUp = vrpTeamsDataManager.GetTeamViaId (Pr_TeamFirstId);     
        GameSaveTeamInfo rlTeamSaveInfoUp = new GameSaveTeamInfo();
        rlTeamSaveInfoUp.InitFromTeam (rlTeamDataUp, vrpTournamentData);   
        Pr_Teams.Add (rlTeamSaveInfoUp);

        TeamInfoScript rlTeamDataDown = vrpTeamsDataManager.GetTeamViaId (Pr_TeamSecondId);     
        GameSaveTeamInfo rlTeamSaveInfoDown = new GameSaveTeamInfo();
        rlTeamSaveInfoDown.InitFromTeam (rlTeamDataDown, vrpTournamentData);   
        Pr_Teams.Add (rlTeamSaveInfoDown);
    }

    /// <summary>
    /// Copies the same four values that CreateMatchForCompetition copies, for a match that already
    /// exists.
    /// </summary>
    public void FillDataFromCompetition (GameSaveCompetitionInfo vrpCompetitionInfo)
    {
        Pr_PlayerTeamId = vrpCompetitionInfo.Pr_PlayerTeamId;
        Pr_RulesInfo.Pr_MatchDifficulty = vrpCompetitionInfo.Pr_Difficulty;
        Pr_RulesPoints.Pr_MaxPointsInSet = vrpCompetitionInfo.Pr_SetLength;
        Pr_RulesPoints.Pr_MaxPointsInTieBreak = vrpCompetitionInfo.Pr_TieBreakLength;
    }


    public bool IsPlayerTeamSelectionStage()
    {
        return Pr_PlayerTeamId == 0;
    }

    /// <summary>
    /// The player team is chosen first, so the opponent stage applies only once the player id is
    /// non-zero. E.g. player 5, first 5, second 0 is the opponent stage.
    /// </summary>
    public bool IsOponentTeamSelectionStage()
    {
        return (Pr_PlayerTeamId != 0) && ((Pr_TeamFirstId == 0) || (Pr_TeamSecondId == 0));
    }

    /// <summary>
    /// In a quick match this undoes one step per call. A set second team is cleared first;
    /// otherwise a set first team is cleared together with the player id. E.g. first 5, second 7
    /// becomes 5 and 0, then 0 and 0 with player 0. Other competitions clear only the player id and
    /// keep the team ids.
    /// </summary>
    public void CancelLastTeamSelection()
    {
        if(Pr_CompetitionType == En_TeamCompetitionType.QuickMatch)
        {
            // Choose oponent
            if(Pr_TeamSecondId != 0)
            {
                Pr_TeamSecondId = 0;
            }
            // Choose player
            else if(Pr_TeamFirstId != 0)
            {
                Pr_PlayerTeamId = 0;
                Pr_TeamFirstId = 0;
            }
        } else
        {
            // Requires player
            // Just nulify player
            Pr_PlayerTeamId = 0;
        }
    }

    #endregion
}
