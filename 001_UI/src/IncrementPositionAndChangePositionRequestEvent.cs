/*
 * Game event carrying an IncrementPositionAndChangePositionRequest, set once at construction and
 * exposed read-only.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

public class IncrementPositionAndChangePositionRequestEvent : CoreGameEvent
{
    public IncrementPositionAndChangePositionRequest Request { get; }

    public IncrementPositionAndChangePositionRequestEvent(IncrementPositionAndChangePositionRequest request)
    {
        Request = request;
    }
}
