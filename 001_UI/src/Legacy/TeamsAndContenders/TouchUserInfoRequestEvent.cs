/*
 * Wraps a received TouchUserInfoRequest as an in-game event, copying its position and team id so
 * subscribers can read them without the request.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class TouchUserInfoRequestEvent : CoreGameEvent
    {
        #region Public Fields

        public SerializableVector3 Position;

        public int TeamId;

        #endregion Public Fields

        #region Constructors

        public TouchUserInfoRequestEvent(TouchUserInfoRequest request)
        {
            Position = request.Position;
            TeamId = request.TeamId;
        }

        #endregion Constructors
    }
}
