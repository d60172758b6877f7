/*
 * Serializable container pairing a list of team contenders with an edited flag and a version
 * number.
 */
using System.Collections.Generic;
using TeamsAndContenders.Single;

namespace UI.Stats
{
    [System.Serializable]
    public class TeamDataPlayersSaveBin
    {
        public List<TeamContender> Players { get; set; }
        public bool Edited { get; set; }
        public int Version { get; set; }
    }
}
