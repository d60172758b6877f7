/*
 * Holds the mutable state of a match in progress: match type, tournament match, set history,
 * scores, server, challenges, substitutions, break flags and both teams' data. TeamStateData holds
 * one side's contenders, lineup, substitution lists, skill levels and training levels. The
 * constructors only set defaults. InitFromTeam fills a side from a Team, and InitFromOldState
 * carries the ball, stadium and training levels over from a previous state.
 */
using System.Collections.Generic;
using Core.Attributes;
using TeamsAndContenders.Single;

namespace States
{
    [CoreRegister]
    public class MatchStateData
    {
        public bool ReadyToPlay;
        public bool GameWasSaved;
        public Match.MatchType MatchType;
        public Tournament.TournamentMatch TournamentMatch;
        public GameState GameState;
        public int BallId;
        public int StadiumId;
        public List<Saveable.GameRulesSetHistoryEntry> SetsHistory;

        public int LastScoredTeamId;
        public int LastServeTeamId;
        public int TeamUpSetsWon;
        public int TeamDownSetsWon;
        public int TeamUpPoints;
        public int TeamDownPoints;

        /// <summary>
        /// Only seeds the challenge counters in the constructor: each team starts with two.
        /// </summary>
        private const int AVAILABLE_CHALLENGE_PER_TEAM = 2;
        public int ChallengeTeamUpLeft;
        public int ChallengeTeamDownLeft;

        public int TeamUpChangesLeft;
        public int TeamDownChangesLeft;

        /// <summary>
        /// BreakOnPoints and both team data fields are not created by the constructor and stay null
        /// until assigned.
        /// </summary>
        public Dictionary<int, bool> BreakOnPoints;
    
        public TeamStateData TeamUpData;
        public TeamStateData TeamDownData;

        public MatchStateData()
        {
            SetsHistory = new List<Saveable.GameRulesSetHistoryEntry>();
            BallId = 1;
            StadiumId = 1;
            ChallengeTeamUpLeft = AVAILABLE_CHALLENGE_PER_TEAM;
            ChallengeTeamDownLeft = AVAILABLE_CHALLENGE_PER_TEAM;
            // Each team starts with six substitutions.
            TeamDownChangesLeft = 6;
            TeamUpChangesLeft = 6;
            this.LastServeTeamId = -1; //nie ma jeszcze serwujacego
            this.ReadyToPlay = false;
        }

        /// <summary>
        /// Requires TeamUpData and TeamDownData on both objects to be set. It copies only ball,
        /// stadium and training levels; scores, sets and contenders stay as they are.
        /// </summary>
        public void InitFromOldState(MatchStateData matchStateData)
        {
            this.BallId = matchStateData.BallId;
            this.StadiumId = matchStateData.StadiumId;
            this.TeamUpData.CopyTrainingLevels(matchStateData.TeamUpData);
            this.TeamDownData.CopyTrainingLevels(matchStateData.TeamDownData);
        }
    }

    public class TeamStateData
    {
        public bool IsTeamUp;
        public int TeamId;
        public int MatchTeamId;

        public List<ContenderStateData> ContendersData;

        //index zawodnika w formie siatki przy rozpoczęciu danego seta
        public int PositionIndex;
        public List<Saveable.TeamChangeContenderInfo> ContendersToChanges;
        public List<Saveable.TeamChangeContenderInfo> ContendersAfterChanges;
        /// <summary>
        /// Starts as the first six indices, matching the 0-based numbers InitFromTeam gives
        /// contenders in roster order.
        /// </summary>
        public int[] CurrentlyPlayingContendersIds;

        //umiejetnosci
        public int DefenseLevel;
        public int TrainingDefenseLevel;
        public int AttackLevel;
        public int TrainingAttackLevel;
        public int ServeLevel;
        /// <summary>
        /// Training counterpart of ServeLevel.
        /// </summary>
        public int TrainingServerLevel;
        public int BlockLevel;
        public int TrainingBlockLevel;

        public TeamStateData()
        {
            CurrentlyPlayingContendersIds = new[] { 0, 1, 2, 3, 4, 5 };
            ContendersData = new List<ContenderStateData>();
            ContendersToChanges = new List<Saveable.TeamChangeContenderInfo>();
            ContendersAfterChanges = new List<Saveable.TeamChangeContenderInfo>();
        }

        /// <summary>
        /// Only the training levels are copied; the base skill levels come from InitFromTeam.
        /// </summary>
        public void CopyTrainingLevels(TeamStateData other)
        {
            this.TrainingAttackLevel = other.TrainingAttackLevel;
            this.TrainingBlockLevel = other.TrainingBlockLevel;
            this.TrainingDefenseLevel = other.TrainingDefenseLevel;
            this.TrainingServerLevel = other.TrainingServerLevel;
        }

        /// <summary>
        /// Appends contenders without clearing the list, so a second call on the same object adds
        /// them again. The upper side gets match team id 1 and the lower side 2. Training levels
        /// are left untouched.
        /// </summary>
        public void InitFromTeam(Team team, bool isTeamUp)
        {
            var playerNumber = 0;
            foreach(var c in team.Contenders)
            {
                this.ContendersData.Add(new ContenderStateData(playerNumber++, c.Name, c.Position));
            }

            this.TeamId = team.TeamId;
            this.MatchTeamId = isTeamUp ? 1 : 2;
            this.IsTeamUp = isTeamUp;
            this.ServeLevel = team.Strength.Serve;
            this.AttackLevel = team.Strength.Attack;
            this.BlockLevel = team.Strength.Block;
            this.DefenseLevel = team.Strength.Defense;
        }
    }
}
