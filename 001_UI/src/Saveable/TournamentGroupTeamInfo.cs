/*
 * Holds one team's standing inside a group: points, starting and ending positions, and set, match
 * and small-point tallies, each saved as an XML attribute. The ratios and MatchesPlayed are
 * computed on read and never saved. CopyFrom moves the statistics over from another entry but
 * leaves the team id and positions as they are.
 */
using System.Xml.Serialization;

namespace Saveable
{
	[XmlRoot("TournamentGroupTeamInfo")]
	public class TournamentGroupTeamInfo
	{
        /// <summary>
        /// Returned when the denominator is zero and the numerator positive, which keeps the ratio
        /// finite and above any ordinary result.
        /// </summary>
        private const float MAX_RATIO = 9999999f;

        [XmlAttribute("team_id")]
        public int TeamId { get; set; }

        [XmlAttribute("points")]
        public int Points { get; set; }

        [XmlAttribute("pos_starting")]
        public int PosStarting { get; set; }

        [XmlAttribute("pos_ending")]
        public int PosEnding { get; set; }

        #region STATS

        [XmlAttribute("sets_won")]
        public int SetsWon { get; set; }

        [XmlAttribute("sets_lost")]
        public int SetsLost { get; set; }

        [XmlAttribute("matches_won")]
        public int MatchesWon { get; set; }

        [XmlAttribute("matches_lost")]
        public int MatchesLost { get; set; }

        [XmlIgnore]
        public int MatchesPlayed { get { return MatchesWon + MatchesLost; } }

        [XmlAttribute("small_points_scored")]
        public int SmallPointsScored { get; set; }

        [XmlAttribute("small_points_lost")]
        public int SmallPointsLost { get; set; }

        [XmlAttribute("matches_won_32")]
        public int MatchesWon32 { get; set; }

        [XmlAttribute("matches_lost_23")]
        public int MatchesLost23 { get; set; }

        [XmlIgnore]
        public float SetsRatio
        {
            get
            {
                // Traced cases: 0 won and 0 lost gives 0; 3 won and 0 lost gives MAX_RATIO; 3 won
                // and 2 lost gives 1.5.
                if (SetsWon == 0 && SetsLost == 0)
                    return 0f;

                if (SetsWon > 0 && SetsLost == 0)
                    return MAX_RATIO;

                return (float)SetsWon / SetsLost;
            }
        }

        [XmlIgnore]
        public float SmallPointsRatio
        {
            get
            {
                // Follows the same rules as SetsRatio: 25 scored against 20 lost gives 1.25.
                if (SmallPointsScored == 0 && SmallPointsLost == 0)
                    return 0f;

                if (SmallPointsScored > 0 && SmallPointsLost == 0)
                    return MAX_RATIO;

                return (float)SmallPointsScored / SmallPointsLost;
            }
        }
        #endregion
        /// <summary>
        /// Only points and statistics are overwritten; TeamId, PosStarting and PosEnding are left
        /// unchanged.
        /// </summary>
        public void CopyFrom(TournamentGroupTeamInfo other)
        {
            Points = other.Points;
            SetsWon = other.SetsWon;
            SetsLost = other.SetsLost;
            MatchesWon = other.MatchesWon;
            MatchesLost = other.MatchesLost;
            SmallPointsScored = other.SmallPointsScored;
            SmallPointsLost = other.SmallPointsLost;
            MatchesWon32 = other.MatchesWon32;
            MatchesLost23 = other.MatchesLost23;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public TournamentGroupTeamInfo()
        {
		}
        public TournamentGroupTeamInfo(int teamId, int startingPosition, int endingPosition)
        {
            TeamId = teamId;
            PosStarting = startingPosition;
            PosEnding = endingPosition;
		}
	}
}
