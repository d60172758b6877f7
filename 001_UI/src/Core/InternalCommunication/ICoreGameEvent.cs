/*
 * Contracts for game events that carry an identifier and a consumed flag and are published with an
 * EventArgs type, optionally naming a sender type, plus a contract for clearing a subscription.
 */
using System;

namespace Core.InternalCommunication
{
    public interface ICoreGameEvent
    {
        string EventIdentifier { get; }
        bool Consumed { get; set; }

        void Publish<T>(Type sender) where T : EventArgs;

        void Publish<T>() where T : EventArgs;
    }

    public interface IUnsubsciber
    {
        void ClearSubscription();
    }
}
