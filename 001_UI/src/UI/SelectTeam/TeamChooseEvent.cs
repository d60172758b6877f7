/*
 * Event object carrying the TeamInfo for a team choice; the value is read-only.
 */
using Core.InternalCommunication;
using Saveable;

namespace UI.SelectTeam
{
    public class TeamChooseEvent : CoreGameEvent
    {
        public TeamChooseEvent(TeamInfo teamInfo)
        {
            TeamInfo = teamInfo;
        }

        public TeamInfo TeamInfo { get; }
    }
}
