/*
 * Event that makes ItemEnlarger rerun entries that waited for the safe-area layout.
 */
using Core.InternalCommunication;

namespace UI
{
    public class UseSafeAreaEvent : CoreGameEvent
    {
    }
}
