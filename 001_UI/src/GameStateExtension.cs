using System;
using UnityEngine;


/// <summary>
/// Game state extension.
/// Classe, die hilft Werte aus Enum 
/// easy zu kriegen.
/// </summary>
public static class GameStateExtension
{

    /// <summary>
    /// Is the game rules ready for play
    /// </summary>
    /// <param name="vrpState"></param>
    /// <returns></returns>
    public static bool IsGameReadyForPlay(this En_GameState vrpState)
    {
        // Both serve states count as ready for play, so touches during a serve are handled.
        switch (vrpState)
        {
            case En_GameState.Serving_TeamDown:
            case En_GameState.Serving_TeamUp:
            case En_GameState.Playing:
                //all other game states are not playable...
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// Determines whether this instance is game serving the specified vrpState.
    /// </summary>
    /// <param name="vrpState">Vrp state.</param>
    /// <returns><c>true</c> if this instance is game serving the specified vrpState; otherwise, <c>false</c>.</returns>
    public static bool IsGameServing(this En_GameState vrpState)
    {
        switch (vrpState)
        {
            case En_GameState.Serving_TeamDown:
            case En_GameState.Serving_TeamUp:
                //all other game states are not playable...
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// Determines whether this instance is game playing the specified vrpState.
    /// </summary>
    /// <param name="vrpState">Vrp state.</param>
    /// <returns><c>true</c> if this instance is game playing the specified vrpState; otherwise, <c>false</c>.</returns>
    public static bool IsGamePlaying(this En_GameState vrpState)
    {
        switch (vrpState)
        {
            case En_GameState.Playing:
                //all other game states are not playable...
                return true;
            default:
                return false;
        }
    }





}
