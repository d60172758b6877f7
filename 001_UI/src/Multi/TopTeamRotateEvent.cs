/*
 * Carries no data; publishing it signals the rotator behaviours to turn their objects around.
 */
using Core.InternalCommunication;

namespace Multi
{
    public class TopTeamRotateEvent : CoreGameEvent
    {
    }
}
