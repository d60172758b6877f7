/*
 * Describes one saved competition, either a quick match or a tournament, as XML: its type, the
 * player's and opponent's teams, difficulty, set and tie-break lengths, the file name of the
 * current match save, and the tournament and its statistics. MatchData is excluded from XML. When
 * MatchData is attached, both team-selection methods defer to it first, and otherwise fall back to
 * PlayerTeamId, where 0 means no team has been picked.
 */
using System.Xml.Serialization;
using TeamsAndContenders;
using TeamsAndContenders.Single;

namespace Saveable
{
    [XmlRoot("GameSaveCompetitionInfo")]
    public class GameSaveCompetitionInfo
    {
        [XmlElement("GameType")]
        public Rules.CompetitionType CompetitionType
        {
            get; 
            set;
        }

        /// <summary>
        /// There is no XmlIgnore here, so XmlSerializer writes this public read/write property as
        /// an element with the same name. The converter sets it to the new game's file name.
        /// </summary>
        public string Pr_GameSaveCompetitionInfoFileName
        {
            get;
            set;
        }

        [XmlElement]
        public int PlayerTeamId
        {
            get;  
            set;
        }

        /// <summary>
        /// Stays null until something assigns it. The converter fills it only once both match team
        /// ids are positive.
        /// </summary>
        [XmlElement]
        public int? OpponentTeamId
        {
            get;
            set;
        }

        [XmlElement]
        public bool DifficultySelected
        {
            get;
            set;
        }

        [XmlElement("Difficulty")]
        public DifficultyLevel DifficultyLevel
        {
            get; 
            set;
        }


        [XmlElement]
        public int SetLength
        {
            get;
            set;
        }

        [XmlElement]
        public int TieBreakLength
        {
            get;
            set;
        }

        [XmlElement("GameOverPopupHasBeenShowed")]
        public bool GameOverPopupHasBeenShown
        {
            get; 
            set;
        }

        [XmlElement("CurrentGameSavedFileName")]
        public string CurrentGameSaveFileName
        {
            get;
            set;
        }

        [XmlElement("TournamentSaved", typeof(TournamentSaved))]
        public TournamentSaved Tournament
        {
            get;
            set;
        }

        /// <summary>
        /// Save files contain this element name string exactly as written, so it must not change if
        /// existing files are to load.
        /// </summary>
        [XmlElement("TorunamentSavedStatistics", typeof(TournamentSavedStatistics))]
        public TournamentSavedStatistics TournamentSavedStatistics
        {
            get;
            set;
        }

        [XmlElement]
        public int LastEffectId
        {
            get;
            set;
        }

        [XmlIgnore]
        public GameSaveMatchData MatchData
        {
            get;
            set;
        }

        public GameSaveCompetitionInfo()
        {
            
        }

        public bool IsPlayerTeamSelectionStage()
        {
            if(MatchData == null)
            { 
                // Without a match, the competition's own PlayerTeamId decides the answer: 0 means
                // the player has not chosen a team yet.
                return PlayerTeamId == 0;
            }

            return MatchData.IsPlayerTeamSelectionStage;
        }

        public void CancelLastTeamSelection()
        {
            if(MatchData == null)
            {
                PlayerTeamId = 0;
                return;
            }

            MatchData.CancelLastTeamSelection();
            // After the match undoes its selection, its player team id is copied back so the
            // competition and the match report the same team.
            PlayerTeamId = MatchData.PlayerTeamId;
        }
    }
}
