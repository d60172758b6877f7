/*
 * Turns a received SetGameStateRequest into an internal event, casting its GameState to the local
 * enum.
 */
using Core.InternalCommunication;
using VolleyballChampionshipsMultiCommonTypes;

public class SetGameStateRequestEvent : CoreGameEvent
{
    public GameState State { get; }

    public SetGameStateRequestEvent(SetGameStateRequest request)
    {
        State = (GameState)request.GameState;
    }
}
