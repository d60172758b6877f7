using System.Collections.Generic;
using System.Linq;
using Core.DI;
using Saveable;
using TeamsAndContenders.Single;

namespace UI.Stats
{
    /// <summary>
    /// Gives teams read from XML/TeamsData their players: those of the game's team data (with the
    /// player's own edits), matched by team id.
    /// </summary>
    public static class TeamPlayersLoader
    {
        /// <summary>
        /// A team the team data does not know keeps the contenders it has.
        /// </summary>
        public static void LoadPlayerNames(ref List<Team> teams)
        {
            TeamsDataManager teamsDataManager = God.PrayFor<TeamsDataManager>();
            foreach (Team team in teams)
            {
                TeamInfo teamInfo = teamsDataManager.GetTeam(team.TeamId);
                if (teamInfo == null)
                {
                    continue;
                }

                team.Contenders = teamInfo.Contenders.Values
                    .Select(c => new TeamContender {TeamId = team.TeamId, Name = c.Name, Position = c.Position})
                    .ToList();
            }
        }
    }
}
