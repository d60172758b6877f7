/*
 * Event carrying a team's TeamInfo together with its TeamProduct, both set once in the
 * constructor.
 */
using Core.InternalCommunication;
using Saveable;

namespace UI.SelectTeam
{
    public class UnlockTeamEvent : CoreGameEvent
    {
        public UnlockTeamEvent(TeamInfo teamInfo, TeamProduct teamProduct)
        {
            TeamInfo = teamInfo;
            TeamProduct = teamProduct;
        }

        public TeamInfo TeamInfo { get; }
        public TeamProduct TeamProduct { get; }
    }
}
