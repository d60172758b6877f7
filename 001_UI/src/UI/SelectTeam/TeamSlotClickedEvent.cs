/*
 * Event published by TeamSlot on click, carrying the clicked slot and the TeamInfo it was
 * initialised with.
 */
using Core.InternalCommunication;
using Saveable;

namespace UI.SelectTeam
{
    public class TeamSlotClickedEvent : CoreGameEvent
    {
        public TeamSlotClickedEvent(TeamSlot teamSlot, TeamInfo teamInfo)
        {
            TeamSlot = teamSlot;
            TeamInfo = teamInfo;
        }

        public TeamSlot TeamSlot { get; }
        public TeamInfo TeamInfo { get; }
    }
}
