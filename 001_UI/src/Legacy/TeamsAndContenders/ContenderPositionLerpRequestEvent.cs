/*
 * Wraps a received contender position update as an in-game event, so serve actions can match its
 * team and contender id and apply its position.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class ContenderPositionLerpRequestEvent : CoreGameEvent
    {
        public ContenderPositionLerpRequest Request { get; }

        public ContenderPositionLerpRequestEvent(ContenderPositionLerpRequest request)
        {
            Request = request;
        }
    }
}
