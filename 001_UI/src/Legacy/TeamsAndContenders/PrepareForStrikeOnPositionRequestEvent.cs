/*
 * Immutable in-game event that pairs a PrepareForStrikeOnPositionRequest with a MyRequest flag
 * marking whether the request is this client's own; both are set in the constructor.
 */
using Core.InternalCommunication;
using Spine.Unity;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class PrepareForStrikeOnPositionRequestEvent : CoreGameEvent
    {
        public bool MyRequest { get; }
        public PrepareForStrikeOnPositionRequest Request { get; }

        public PrepareForStrikeOnPositionRequestEvent( bool myRequest, PrepareForStrikeOnPositionRequest request)
        {
            MyRequest = myRequest;
            Request = request;
        }
    }
}
