/*
 * Holds one team's saved state for the XML save files: its id, two contender lists, and the
 * change, strength, position and celebration sub-records. Contenders that have a court starting
 * position go in one list and the rest go in the other. InitFromTeam builds the record from a live
 * TeamInfo and can take starting positions from tournament data. After a load, InitInGame
 * re-attaches the live team and each contender's Info, because Team is not serialized.
 * OnPlayerStartingPositionChanged keeps both lists and the tournament data in step when a position
 * changes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TeamsAndContenders.Single;

namespace Saveable
{
    [System.Serializable]
    [XmlRootAttribute("GameSaveTeamInfo")]
    public class GameSaveTeamInfo
    {
        /// <summary>
        /// Written as an XML attribute. InitInGame does not check it, so the caller must pair this
        /// record with the matching TeamInfo.
        /// </summary>
        [XmlAttribute("TeamId")]
        public int Id { get; set; }
        
        /// <summary>
        /// Not serialized, so it is null after deserialization until InitInGame or InitFromTeam
        /// sets it.
        /// </summary>
        [XmlIgnore]
        public TeamInfo Team { get; set; }

        /// <summary>
        /// Holds contenders whose StartingPosition is not None. The element names are the on-disk
        /// format and must stay unchanged to read existing saves.
        /// </summary>
        [XmlArray("PlayingPlayers")]
        [XmlArrayItem("GameSavePlayersInfo", typeof(GameSaveContenderInfo))]
        public List<GameSaveContenderInfo> Contenders { get; set; }
        
        [XmlArray("NonePlayingPlayers")]
        [XmlArrayItem("GameSavePlayersInfo", typeof(GameSaveContenderInfo))]
        public List<GameSaveContenderInfo> NoneStartingPositionContenders { get; set; }
        
        [XmlElement("TeamChangeControllerInfo", typeof(TeamChangeControllerInfo))]
        public TeamChangeControllerInfo ChangesInfo { get; set; }
        
        [XmlElement("TeamStrengthInfo", typeof(TeamStrength))]
        public TeamStrength TeamStrength { get; set; }
        
        [XmlElement("TeamPositionControllerInfo", typeof(TeamPositionControllerInfo))]
        public TeamPositionControllerInfo PositionInfo { get; set; }
        
        [XmlElement("TeamCelebrationScriptInfo", typeof(TeamCelebrationScriptInfo))]
        public TeamCelebrationScriptInfo CelebrationInfo { get; set; }

        /// <summary>
        /// Creates every list and sub-record here, so a new record, or a loaded file that lacks
        /// some elements, holds empty members instead of nulls.
        /// </summary>
        public GameSaveTeamInfo()
        {
            Contenders = new List<GameSaveContenderInfo>();
            NoneStartingPositionContenders = new List<GameSaveContenderInfo>();
            ChangesInfo = new TeamChangeControllerInfo();
            TeamStrength = new TeamStrength();
            PositionInfo = new TeamPositionControllerInfo();
            CelebrationInfo = new TeamCelebrationScriptInfo();
        }

        /// <summary>
        /// Must run after a load. Every saved contender Id has to be a key in teamInfo.Contenders,
        /// because the indexer lookup has no fallback.
        /// </summary>
        public void InitInGame(TeamInfo teamInfo)
        {
            Team = teamInfo;
            foreach (var contenderInfo in Contenders)
                contenderInfo.Info = teamInfo.Contenders[contenderInfo.Id];
            foreach (var contenderInfo in NoneStartingPositionContenders)
                contenderInfo.Info = teamInfo.Contenders[contenderInfo.Id];
        }

        /// <summary>
        /// Appends to both lists without clearing them, so call it once on a fresh record.
        /// </summary>
        public void InitFromTeam(TeamInfo team, TournamentSaved tournamentData)
        {
            Id = team.Id;
            Team = team;
            // Loops over a copy of the dictionary's values, not over team.Contenders itself.
            foreach (var contenderInfo in new List<ContenderInfo>(team.Contenders.Values))
            {
                var contender = new GameSaveContenderInfo();
                contender.InitFromPlayerAndTeam(contenderInfo, team);
                // A starting position stored in the tournament data overrides the one
                // InitFromPlayerAndTeam set. With no tournament data, or no entry for this Id, the
                // original position stays.
                if (tournamentData != null)
                {
                    var playerDataInTournament = tournamentData.FindPlayerInfoForPlayerId(contender.Id);
                    if (playerDataInTournament != null)
                        contender.StartingPosition = playerDataInTournament.StartingPosition;
                }
                // Gives the new contender empty statistics for five sets before it is stored.
                contender.StatisticsData.InitStats();
                // For example, a contender whose position is None goes to
                // NoneStartingPositionContenders, and any other position sends it to Contenders.
                if (ContendersPositionsExtension.IsNone(contender.StartingPosition))
                    NoneStartingPositionContenders.Add(contender);
                else 
                    Contenders.Add(contender);
            }

            TeamStrength.CopyFrom(team.Strength);
        }

        /// <summary>
        /// Updates the tournament entry first, creating one if the contender has none. It then
        /// moves the contender between the court and bench lists to match the new position.
        /// </summary>
        public void OnPlayerStartingPositionChanged(int contenderId, ContenderStartingPosition newStartingPosition, TournamentSaved tournamentData)
        {
            if (tournamentData != null)
            {
                var tourContender = tournamentData.FindPlayerInfoForPlayerId(contenderId);
                if (tourContender == null)
                {
                    tourContender = new GameSaveTournamentContenderInfo();
                    tourContender.ContenderId = contenderId;
                    tournamentData.StaringContenders.Add(tourContender);
                }

                tourContender.StartingPosition = newStartingPosition;
            }

            // Moving off court: a contender not found in Contenders is left untouched, so a
            // repeated move to None has no effect.
            if (ContendersPositionsExtension.IsNone(newStartingPosition))
            {
                var contender = Contenders.Find(c => c.Id == contenderId);
                if (contender != null)
                {
                    Contenders.Remove(contender);
                    contender.StartingPosition = newStartingPosition;
                    NoneStartingPositionContenders.Add(contender);
                }
            }
            else if (Contenders.Find(c => c.Id == contenderId) is { } courtContender)
            {
                // Already on court, so only the position changes. Nothing checks whether another
                // contender already holds the same position.
                courtContender.StartingPosition = newStartingPosition;
            }
            else
            {
                // For example, bench contender 7 given a court position is removed from the bench
                // list, gets the position and is appended to Contenders. An Id found in neither
                // list throws.
                var contender = NoneStartingPositionContenders.Find(c => c.Id == contenderId);
                if (contender == null)
                    throw new System.Exception($"There is no such contender '{contenderId}' outside the court.");
                
                NoneStartingPositionContenders.Remove(contender);
                contender.StartingPosition = newStartingPosition;
                Contenders.Add(contender);
            }
        }
        
        /// <summary>
        /// Searches only Contenders and returns the first match. It returns null for None or when
        /// no contender holds the position.
        /// </summary>
        public GameSaveContenderInfo FindPlayerWithStartingPositionInList(ContenderStartingPosition startingPosition)
        {
            if (ContendersPositionsExtension.IsNone(startingPosition))
                return null;
            
            var player = Contenders.Find(c => c.StartingPosition == startingPosition);
            return player;
        }
    }
}
