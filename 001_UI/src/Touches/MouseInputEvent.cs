/*
 * Event carrying one mouse touch request to MouseManager. MyRequest tells the handler whether to
 * use the request's absolute mouse position or its screen fraction, and IsDownTeam is set
 * alongside.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

namespace Touches
{
    public class MouseInputEvent : CoreGameEvent
    {

        public MouseTouchRequest MouseTouch { get; }

        public bool IsDownTeam { get; }

        public bool MyRequest { get; }

        public MouseInputEvent(MouseTouchRequest mouseTouch, bool isDownTeam, bool myRequest)
        {
            MouseTouch = mouseTouch;
            IsDownTeam = isDownTeam;
            MyRequest = myRequest;
        }
    }
}
