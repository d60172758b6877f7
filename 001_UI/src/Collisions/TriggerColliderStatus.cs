/*
 * Phases of a trigger collider contact: enter, stay and exit.
 */
namespace Collisions
{
    public enum TriggerColliderStatus
    {
        Enter,
        Stay,
        Exit
    }
}
