/*
 * Holds a team's pending and completed player substitutions for XML saving, and can rebuild the
 * current lineup from the completed ones.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Saveable
{
    // to zapisuje informacje o czasach potrzebnych dla kojarzenia składu zmiany zawodnikow z animacjami tych zmian
    // wykorzystane w TeamScript
    [XmlRoot("TeamChangePlayerInfo")]
    public class TeamChangeControllerInfo
    {
        public TeamChangeControllerInfo()
        {
            PlayersToChanges = new List<TeamChangeContenderInfo>(40);
            PlayersAfterChanges = new List<TeamChangeContenderInfo>(40);
        }

        [XmlArray("PlayersToChange")]
        [XmlArrayItem("TeamChangePlayerInfoNew", typeof(TeamChangeContenderInfo))]
        public List<TeamChangeContenderInfo> PlayersToChanges { get; set; }

        [XmlArray("PlayersAfterChanges")]
        [XmlArrayItem("TeamChangeContenderInfo")]
        public List<TeamChangeContenderInfo> PlayersAfterChanges { get; set; }

        [XmlElement("AutomaticChange", typeof(TeamChangeContenderInfo))]
        public TeamChangeContenderInfo AutomaticChange { get; set; }

        /// <summary>
        /// Rewrites the given array in place and returns it. Each id is replaced by whoever came in
        /// during the last completed change that names it, unless that change brought this player
        /// in. Example: starting [3, 7] with changes out 7 in 9, then out 3 in 12, then out 12 in
        /// 3, gives [3, 9]. A later swap of 9 for 15 would still leave 9 in that slot.
        /// </summary>
        public int[] GetStartingPlayersUsingChangesHistory(int[] startingPlayersIds)
        {
            for(int s = 0; s < startingPlayersIds.Length; s++)
            {
                int startingPlayer = startingPlayersIds[s];
                TeamChangeContenderInfo lastChange = PlayersAfterChanges.FindLast(change => (change.PlayerInId == startingPlayer || change.PlayerOutId == startingPlayer));
                if (lastChange != null)
                    startingPlayersIds[s] = (lastChange.PlayerInId == startingPlayer) ? startingPlayer : lastChange.PlayerInId;
            }

            return startingPlayersIds;
        }
}
}
