/*
 * Event object carrying one TeamInfo, set in the constructor and read-only afterwards.
 */
using Core.InternalCommunication;
using Saveable;

namespace UI.SelectTeam
{
    public class TeamChangedEvent : CoreGameEvent
    {
        public TeamChangedEvent(TeamInfo teamInfo)
        {
            TeamInfo = teamInfo;
        }

        public TeamInfo TeamInfo { get; }
    }
}
