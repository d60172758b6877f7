/*
 * An empty event: its type alone is the signal sent once gender selection is done.
 */
using Core.InternalCommunication;

namespace Saveable
{
    public class GoToQuickMatchAfterGenderSelectedEvent : CoreGameEvent
    {
    }
}
