/*
 * Wraps a SetServeTeamRequest as an internal game event and copies only its TeamId.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Rules
{
    public class SetServeTeamRequestEvent : CoreGameEvent
    {
        public int TeamId { get; }

        public SetServeTeamRequestEvent(SetServeTeamRequest request)
        {
            TeamId = request.TeamId;
        }
    }
}
