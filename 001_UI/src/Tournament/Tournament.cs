/*
 * Holds tournament data: matches between two teams with set counts, per-team standing records, and
 * a state object that lists both. A match counts as ended once both set counts are non-negative,
 * and the constructor starts them at -1, so the winner and loser lookups throw until a score is
 * stored. Participants gain points from set scores through AddPointsForResult and keep a list of
 * played matches. Their CompareTo ranks them for sorting by wins, then points, set ratio and
 * small-point ratio, and finally by head-to-head result or team id.
 */
using System;
using System.Collections.Generic;
using Match;
using TeamsAndContenders.Single;

namespace Tournament
{
	public class TournamentMatch : ICloneable, IComparable
    {
	    public int MatchId { get; set; }
	    public Team TeamA { get; set; }
	    public Team TeamB { get; set; }
	    public int TeamASetsWon { get; set; }
	    public int TeamBSetsWon { get; set; }
	    public DateTime MatchDate { get; set; }
	    public string City { get; set; }
	    public int StadiumId { get; set; }
	    public bool OpeningMatch { get; set; }

		public bool IsMatchEnded
	    {
	        get
	        {
	            // Zero is a valid set count, so a 3-0 result counts as ended; only the -1 starting
	            // value marks a match as unplayed.
	            return TeamASetsWon >= 0 && TeamBSetsWon >= 0;
	        }
	    }

	    public TournamentMatch()
	    {
	        TeamASetsWon = -1;
	        TeamBSetsWon = -1;            
	    }

		public int GetLostTeamId()
		{
		    if (IsMatchEnded)
		    {
		        // Equal set counts fall to the else branch, so TeamA is reported as the loser.
		        if (TeamASetsWon > TeamBSetsWon)
		            return TeamB.TeamId;
		        else
		            return TeamA.TeamId;
		    }
		    throw new Exception("Match not finished yet.");
		}

	    public int GetWinTeamId()
	    {
	        if (IsMatchEnded)
	        {
	            // Equal set counts fall to the else branch, so TeamB is reported as the winner.
	            if (TeamASetsWon > TeamBSetsWon)
	                return TeamA.TeamId;
	            else
	                return TeamB.TeamId;
	        }
	        throw new Exception("Match not finished yet.");
	    }

	    int IComparable.CompareTo(object obj)
	    {
	        // Orders matches by ascending MatchId; an argument of any other type makes the cast
	        // throw.
	        TournamentMatch otherMatch = (TournamentMatch)obj;
	        return MatchId.CompareTo(otherMatch.MatchId);
	    }

	    public override string ToString()
	    {
	        return TeamA.GetNameByCurrentLanguage() + " VS " + TeamB.GetNameByCurrentLanguage();
	    }

        public object Clone()
        {
            // Shallow copy: the clone shares the same TeamA and TeamB objects as the original.
            return MemberwiseClone();
        }
	}

	public class TournamentParticipant : IComparable
	{
		public string GroupId { get; set; }
		public int TeamId { get; set; }
        public int Points { get; set; }
        public int MatchesWon { get; set; }
        public int MatchesLost { get; set; }
        public int MatchesWon3To2 { get; set; }
        public int MatchesLost2To3 { get; set; }
        public int SetsWon { get; set; }
		public int SetsLost { get; set; }
		public int SmallPointsScored { get; set; }
		public int SmallPointsLost { get; set; }
		public List<MatchPlayed> PlayedMatches;
		/// <summary>
		/// Stands in for a ratio with a zero denominator and a positive numerator, so an unbeaten
		/// team ranks above any finite ratio.
		/// </summary>
		private const float MAX_RATIO = 9999999f;

		public TournamentParticipant()
        {
            Points = 0;
			MatchesWon = 0;
			MatchesLost = 0;
			MatchesWon3To2 = 0;
			MatchesLost2To3 = 0;
            SetsWon = 0;
			SetsLost = 0;
			SmallPointsScored = 0;
			SmallPointsLost = 0;
			PlayedMatches = new List<MatchPlayed>();
        }

        public TournamentParticipant(int teamId, string groupId) : this()
        {
			TeamId = teamId;
			GroupId = groupId;
			PlayedMatches = new List<MatchPlayed>();
        }

		public void AddMatchPlayed(int teamAId, int teamBId, int teamAScore, int teamBScore)
		{
			PlayedMatches.Add(new MatchPlayed(teamAId, teamBId, teamAScore, teamBScore));
		}

		/// <summary>
		/// 3-0 or 3-1 adds 3 points, 3-2 adds 2 and 2-3 adds 1; every other score, including a 0-3
		/// or 1-3 loss, adds nothing.
		/// </summary>
		public void AddPointsForResult(int myScore, int opponentScore)
		{
			if (myScore == 3 && (opponentScore == 0 || opponentScore == 1))
            {
                Points += 3;
			}else if (myScore == 3 && opponentScore == 2)
            {
                Points += 2;
			}else if (myScore == 2 && opponentScore == 3)
            {
                Points += 1;
            }
		}		

		/// <summary>
		/// For example, 6 sets won and 4 lost gives 1.5, 0 and 0 gives 0, and 5 and 0 gives
		/// MAX_RATIO.
		/// </summary>
		internal float SetsRatio()
		{
			if (SetsWon == 0 && SetsLost == 0)
				return 0;
			else if (SetsWon > 0 && SetsLost == 0)
				return MAX_RATIO;
			return (float)SetsWon / (float)SetsLost;
		}

		/// <summary>
		/// Returns the first stored match that MatchPlayed.FindMatch accepts for the pair; on a
		/// miss it outputs a default MatchPlayed and false.
		/// </summary>
		bool FindMatch(int teamAId, int teamBId, out MatchPlayed result)
        {
            foreach (MatchPlayed match in PlayedMatches)
            {
				if (match.FindMatch(teamAId, teamBId))
                {
                    result = match;
                    return true;
                }
            }
			result = new MatchPlayed();
            return false;
        }

		float SmallPointsRatio()
		{
			if (SmallPointsScored == 0 && SmallPointsLost == 0)
				return 0;
			else if (SmallPointsScored > 0 && SmallPointsLost == 0)
				return MAX_RATIO;
			return (float)SmallPointsScored / (float)SmallPointsLost;
		}

		/// <summary>
		/// A negative result places this participant earlier, so an ascending sort lists the
		/// strongest team first. For example, two teams with 4 wins and 10 points each, but set
		/// ratios of 2.0 and 1.5, give -1 for the first team.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			TournamentParticipant otherRankedParticipant = (TournamentParticipant)obj;
			if (MatchesWon > otherRankedParticipant.MatchesWon){
				return -1;
			}else if (MatchesWon < otherRankedParticipant.MatchesWon){
				return 1;
			}else {
				if (Points > otherRankedParticipant.Points)
				{
					return -1;
				}else if (Points < otherRankedParticipant.Points)
				{
					return 1;
				}				
			}
			if (SetsRatio() > otherRankedParticipant.SetsRatio()){
				return -1;
			}else if (SetsRatio() < otherRankedParticipant.SetsRatio()){
				return 1;
			}
			if (SmallPointsRatio() > otherRankedParticipant.SmallPointsRatio()){
				return -1;
			}else if (SmallPointsRatio() < otherRankedParticipant.SmallPointsRatio()){
				return 1;
			}
			MatchPlayed matchPlayed;
			// The head-to-head result only decides when the two scores differ; equal scores fall
			// through to 0. Team ids are compared only when no shared match is found.
			if (FindMatch(TeamId, otherRankedParticipant.TeamId, out matchPlayed))
			{
				if (matchPlayed.GetScoreForTeam(TeamId) > matchPlayed.GetScoreForTeam(otherRankedParticipant.TeamId))
				{
					return -1;
				}else if (matchPlayed.GetScoreForTeam(TeamId) < matchPlayed.GetScoreForTeam(otherRankedParticipant.TeamId))
				{
					return 1;
				}
            }else
            {
				// With no head-to-head match, the lower team id ranks first.
				if (TeamId > otherRankedParticipant.TeamId)
				{
					return 1;
				}else if (TeamId < otherRankedParticipant.TeamId)
				{
					return -1;
				}
            }
            return 0;
		}

		public static List<TournamentParticipant> GetTournamentParticipantForGroupId(List<TournamentParticipant> vrpPhaseParticipants, string vrpGroupId)
		{
			// Builds a new list of the participants whose GroupId is exactly equal to the given
			// id.
			return vrpPhaseParticipants.FindAll(x => x.GroupId == vrpGroupId);
		}
	}

	public class TournamentState
    {
        public bool RandomTournament { get; set; }
        public bool GameOverPopupHasBeenShown { get; set; }
        public int PlayerTeamId { get; set; }
        public int OpponentTeamId { get; set; }
        public int SetLength { get; set; }
		public int TieBreakLength { get; set; }
		public MatchType MatchType { get; set; }
        public TournamentPhase Phase { get; set; }
        public DifficultyLevel DifficultyLevel { get; set; }
        public List<TournamentParticipant> Participants { get; set; }
		public List<TournamentMatch> Matches { get; set; }
	}
}
