/*
 * Wraps serving-related requests as core game events: the first two events keep the request object
 * as given, while the positions-preparation event copies only the team id and the team-down flag
 * out of its request when it is built.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class SetServingContenderRequestEvent : CoreGameEvent
    {
        public SetServingContenderRequest Request { get; }

        public SetServingContenderRequestEvent(SetServingContenderRequest request)
        {
            Request = request;
        }
    }
    
    public class GameServingOnPositionsRequestEvent : CoreGameEvent
    {
        public GameServingOnPositionsRequest Request { get; }

        public GameServingOnPositionsRequestEvent(GameServingOnPositionsRequest request)
        {
            Request = request;
        }
    }
    
    public class GameServingPreparePositionsRequestEvent : CoreGameEvent
    {
        public bool IsTeamDown { get; }
        public int ServingTeamId { get; }
        
        /// <summary>
        /// Only TeamId and IsTeamDown are read here, so any other field of the request is not
        /// reachable through this event.
        /// </summary>
        public GameServingPreparePositionsRequestEvent(GameServingPreparePositionsRequest request)
        {
            ServingTeamId = request.TeamId;
            IsTeamDown = request.IsTeamDown;
        }       
    }
}
