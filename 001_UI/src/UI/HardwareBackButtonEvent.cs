/*
 * An empty CoreGameEvent subclass that carries no data beyond its type.
 */
using Core.InternalCommunication;

namespace UI
{
    public class HardwareBackButtonEvent : CoreGameEvent
    {
    }
}
