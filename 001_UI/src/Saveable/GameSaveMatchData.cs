  /*
   * Holds one match's saved state for XML serialization: team ids, per-team entries, rule
   * sub-objects and progress flags. The constructor allocates every sub-object, so callers can
   * fill nested values directly. The Init methods set team ids first, and then FillMatchWithTeams
   * rebuilds Teams from TeamsDataManager. The XmlIgnore properties work out the selection stage
   * and team lookups from those ids, so they rely on Teams holding entries with matching ids.
   */
  using System;
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using Rules;

namespace Saveable
{
    [XmlRoot("GameSaveMatchData")]
    [Serializable]
    public class GameSaveMatchData
    {
        /// <summary>
        /// The XML name differs from the property name. Renaming either side stops stored files
        /// from filling this property.
        /// </summary>
        [XmlElement("GameType")]
        public CompetitionType CompetitionType { get; set; }
        
        [XmlAttribute]
        public int MatchId { get; set; }

        [XmlAttribute]
        public bool MatchStarted { get; set; }

        [XmlElement]
        public bool MatchEnded { get; set; }
        
        [XmlElement]
        public bool AddedPointsForMatchEnded { get; set; }

        [XmlAttribute]
        public int PlayerTeamId { get; set; }

        [XmlAttribute]
        public bool FirstTeamIsUp { get; set; }

        /// <summary>
        /// Stored as TeamFirstId and TeamSecondId. These XML names must stay as they are to read
        /// saved matches.
        /// </summary>
        [XmlAttribute("TeamFirstId")]
        public int TeamUpId { get; set; }

        [XmlAttribute("TeamSecondId")]
        public int TeamDownId { get; set; }
        
        [XmlArray("Teams")]
        [XmlArrayItem("GameSaveTeamInfo", typeof(GameSaveTeamInfo))]
        public List<GameSaveTeamInfo> Teams { get; set; }

        [XmlElement]
        public int LastEffectId { get; set; }

        [XmlElement("GameRulesPointsInfo", typeof(GameRulesPointsInfo))]
        public GameRulesPointsInfo RulesPoints { get; set; }

        [XmlElement("GameRulesPlayerChangesInfo", typeof(GameRulesContendersChangesInfo))]
        public GameRulesContendersChangesInfo ChangesInfo { get; set; }

        [XmlElement("GameRulesJudgeInfo", typeof(GameRulesJudgeInfo))]
        public GameRulesJudgeInfo JudgeInfo { get; set; }

        [XmlElement("GameRulesChallengeInfo", typeof(GameRulesChallengeInfo))]
        public GameRulesChallengeInfo ChallengeInfo { get; set; }

        [XmlElement("GameRulesMotivationTalkInfo", typeof(GameRulesMotivationTalkInfo))]
        public GameRulesMotivationTalkInfo MotivationTalkInfo { get; set; }

        [XmlElement("GameRulesInfo", typeof(GameRulesInfo))]
        public GameRulesInfo GameRulesInfo { get; set; }

        [XmlElement("GameRulesTrainerTimeInfo", typeof(GameRulesCoachTimeInfo))]
        public GameRulesCoachTimeInfo CoachTimeInfo { get; set; }

        [XmlElement()]
        public bool AfterMatchAdBonusGrabbed { get; set; }

        // first init
        [XmlElement]
        public int StadiumId { get; set; } = 1;
        [XmlElement]
        public int BallId { get; set; } = 1;

        [XmlIgnore]
        public bool IsPlayerTeamSelectionStage
        {
            // 0 means no player team has been chosen. CancelLastTeamSelection sets it back to 0.
            get { return PlayerTeamId == 0; }
        }

        [XmlIgnore]
        public bool IsOpponentTeamSelectionStage
        {
            // True once the player has chosen but one side is still 0. For example, PlayerTeamId
            // 5, TeamUpId 5 and TeamDownId 0 give true.
            get { return PlayerTeamId != 0 && (TeamUpId == 0 || TeamDownId == 0); }
        }
        
        [XmlIgnore]
        public GameSaveTeamInfo TeamUpInfo
        {
            // Find returns null when no team entry has this id, as happens before
            // FillMatchWithTeams runs.
            get { return Teams.Find(t => t.Id == TeamUpId); }
        }

        [XmlIgnore]
        public GameSaveTeamInfo TeamDownInfo
        {
            get { return Teams.Find(t => t.Id == TeamDownId); }
        }

        [XmlIgnore]
        public GameSaveTeamInfo PlayerTeamInfo
        {
            get
            {
                // Any PlayerTeamId that does not equal TeamUpId, including 0, selects the down
                // team.
                return ((PlayerTeamId == TeamUpId) ? TeamUpInfo : TeamDownInfo);
            }
        }

        [XmlIgnore]
        public GameSaveTeamInfo OpponentTeamInfo
        {
            get
            {
                return ((PlayerTeamId == TeamUpId) ? TeamDownInfo : TeamUpInfo);
            }
        }

        /// <summary>
        /// XmlSerializer builds objects through this parameterless constructor. Allocating the
        /// sub-objects here lets callers set values such as RulesPoints.MaxPointsInSet straight
        /// away.
        /// </summary>
        public GameSaveMatchData()
        {
            RulesPoints = new GameRulesPointsInfo();
            ChangesInfo = new GameRulesContendersChangesInfo();
            JudgeInfo = new GameRulesJudgeInfo();
            ChallengeInfo = new GameRulesChallengeInfo();
            MotivationTalkInfo = new GameRulesMotivationTalkInfo();
            CoachTimeInfo = new GameRulesCoachTimeInfo();
            GameRulesInfo = new GameRulesInfo();
            
            Teams = new List<GameSaveTeamInfo>();
        }
        
        /// <summary>
        /// Teams must hold entries for both TeamUpId and TeamDownId; otherwise TeamUpInfo or
        /// TeamDownInfo is null.
        /// </summary>
        public void InitFromLoad(TeamsDataManager teams)
        {
            TeamInfo upTeam = teams.GetTeam(TeamUpId);
            TeamInfo downTeam = teams.GetTeam(TeamDownId);

            TeamUpInfo.InitInGame(upTeam);
            TeamDownInfo.InitInGame(downTeam);
        }

        public void InitBeforeMatchSceneFromTournament(int matchId, int firstTeam, int secondTeam, int contenderTeamId,
            bool firstTeamIsUp, CompetitionType competitionType, int stadiumId, int ballId,
            TeamsDataManager teamsDataManager, TournamentSaved tournamentData)
        {
            MatchId = matchId;
            FirstTeamIsUp = firstTeamIsUp;
            PlayerTeamId = contenderTeamId;
            TeamUpId = firstTeam;
            TeamDownId = secondTeam;
            CompetitionType = competitionType;
            StadiumId = stadiumId;
            BallId = ballId;
        
            FillMatchWithTeams(teamsDataManager, tournamentData);
        }
        
        /// <summary>
        /// Keeps the team ids already set. It only sets the stadium and ball and sets FirstTeamIsUp
        /// to false before refilling Teams.
        /// </summary>
        public void InitBeforeMatchSceneFromQuickMatch(int stadiumId, int ballId, TeamsDataManager teamsDataManager)
        {
            StadiumId = stadiumId;
            BallId = ballId;
            FirstTeamIsUp = false;
        
            FillMatchWithTeams(teamsDataManager, null);
        }

        /// <summary>
        /// Sets FirstTeamIsUp to true, uses the bottom id as the down team and the top id as the up
        /// team, and then refills Teams.
        /// </summary>
        public void InitBeforeMultiplayerMatch(TeamsDataManager teamsDataManager, int bottomTeamId, int topTeamId)
        {
            FirstTeamIsUp = true;
            TeamUpId = topTeamId;
            TeamDownId = bottomTeamId;
            
            FillMatchWithTeams(teamsDataManager, null);
        }

        /// <summary>
        /// Clears Teams and rebuilds it from the current ids, up team first. tournamentData is null
        /// outside tournaments.
        /// </summary>
        public void FillMatchWithTeams(TeamsDataManager teamsDataManager, TournamentSaved tournamentData)
        {
            Teams.Clear();
            
            TeamInfo upTeam = teamsDataManager.GetTeam(TeamUpId);

            var upTeamSaveInfo = new GameSaveTeamInfo();
            upTeamSaveInfo.InitFromTeam(upTeam, tournamentData);
            Teams.Add(upTeamSaveInfo);

            TeamInfo downTeam = teamsDataManager.GetTeam(TeamDownId);
            var downTeamSaveInfo = new GameSaveTeamInfo();
            downTeamSaveInfo.InitFromTeam(downTeam, tournamentData);
            Teams.Add(downTeamSaveInfo);
        }

        /// <summary>
        /// Copies the competition's choices into the match and resets point tracking. MaxSets is
        /// fixed at 3, the tracking team ids are set to -1, and the last-point and challenge flags
        /// are cleared.
        /// </summary>
        public void FillDataFromCompetition(GameSaveCompetitionInfo competitionInfo)
        {
            PlayerTeamId = competitionInfo.PlayerTeamId;
            GameRulesInfo.DifficultyLevel = competitionInfo.DifficultyLevel;

            RulesPoints.MaxPointsInSet = competitionInfo.SetLength;
            RulesPoints.MaxSets = 3;
            RulesPoints.TeamScoredPointBeforeCurrent = -1;
            RulesPoints.LastServingTeamId = -1;
            RulesPoints.LastScoredPointTeamId = -1;
            RulesPoints.OnSetServingTeamId = -1;
            RulesPoints.LastPointChanged = false;
            RulesPoints.ChallengeTaken = false;
            RulesPoints.MaxPointsInTieBreak = competitionInfo.TieBreakLength;
        }
        
        /// <summary>
        /// Undoes one selection step. In a quick match, a chosen down team is cleared first, and
        /// the next call clears the up team and the player together. For example, Up 3 and Down 7
        /// take two calls to return to IsPlayerTeamSelectionStage. Other competition types clear
        /// only PlayerTeamId.
        /// </summary>
        public void CancelLastTeamSelection()
        {
            if (CompetitionType == CompetitionType.QuickMatch)
            {
                if (TeamDownId != 0)
                {
                    TeamDownId = 0;
                }
                else if (TeamUpId != 0)
                {
                    PlayerTeamId = 0;
                    TeamUpId = 0;
                }
            }
            else
            {
                PlayerTeamId = 0;
            }
        }
    }
}
