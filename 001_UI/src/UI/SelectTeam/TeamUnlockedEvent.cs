/*
 * Event with no payload; its type alone is the signal.
 */
using Core.InternalCommunication;
using Saveable;

namespace UI.SelectTeam
{
    public class TeamUnlockedEvent : CoreGameEvent
    {
    }
}
