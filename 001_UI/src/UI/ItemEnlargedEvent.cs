/*
 * Event that ItemEnlarger publishes after each entry it applies, when notification is enabled.
 */
using Core.InternalCommunication;

namespace UI
{
    public class ItemEnlargedEvent : CoreGameEvent
    {
    }
}
