/*
 * Asks for the net to be set to a serve height, 1.4 unless another value is given, which NetScript
 * then applies.
 */
using Core.InternalCommunication;

namespace Legacy.TeamsAndContenders
{
    public class SetServeHeightEvent : CoreGameEvent
    {
        private const float NET_HEIGHT_SERVE = 1.4f;

        public float NetHeight { get; }

        public SetServeHeightEvent(float netHeight = NET_HEIGHT_SERVE)
        {
            NetHeight = netHeight;
        }
    }
}
