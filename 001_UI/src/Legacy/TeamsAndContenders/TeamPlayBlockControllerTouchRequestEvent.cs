/*
 * Event carrying a block-touch request: the constructor copies the request's block type and team
 * id into public fields for subscribers.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class TeamPlayBlockControllerTouchRequestEvent : CoreGameEvent
    {
        public int BlockType;
        public int TeamId;
        
        public TeamPlayBlockControllerTouchRequestEvent(TeamPlayBlockControllerTouchRequest request)
        {
            BlockType = request.BlockType;
            TeamId = request.TeamId;
        }
    }
}
