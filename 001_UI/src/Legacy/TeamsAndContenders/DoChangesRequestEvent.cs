/*
 * Declares an event with no data of its own, so receivers act on its type alone.
 */
using Core.InternalCommunication;

namespace Legacy.TeamsAndContenders
{
    public class DoChangesRequestEvent : CoreGameEvent
    {
    }
}
