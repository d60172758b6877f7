/*
 * Predicts the lineup once queued substitutions are applied. The team's current players are copied
 * into a six-slot array, and each pending change swaps its outgoing player for its incoming one.
 * The result is exposed as the full lineup and as the players on the current position set's
 * front-zone indices. It also records which libero is on court now and which will be there
 * afterwards.
 */
using System.Collections.Generic;

public class TeamChangeAfterForthCommingChanges
{
   public PlayerScript Pr_LiberoOnField
    {
        get; internal set;
    }

   public PlayerScript Pr_LiberoWillBeOnField
    {
        get; internal set;
    }

    public List<PlayerScript> Pr_PlayingPlayers
    {
        get; internal set;
    }

    public List<PlayerScript> Pr_FrontPlayers
    {
        get; internal set;
    }

    public TeamChangeAfterForthCommingChanges(TeamScript vrpTeam, List<TeamChangePlayerInfoNew> vrpForthcomingChanges)
    {
        PlayerScript[] lCurentPlayerCopy = new PlayerScript[6];
        for (int i = 0; i < vrpTeam.Pr_CurrentlyPlayingPlayers.Length; i++)
        {
            PlayerScript lPlayer = vrpTeam.Pr_CurrentlyPlayingPlayers[i];
            lCurentPlayerCopy[i] = lPlayer;
            if (lPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_Position.Libero)
            {
                Pr_LiberoOnField = lPlayer;
            }
        }

        foreach (TeamChangePlayerInfoNew lChange in vrpForthcomingChanges)
        {
            var lPlayerOut = vrpTeam.GetPlayerById(lChange.Pr_PlayerOut);
            var lPlayerIn = vrpTeam.GetPlayerById(lChange.Pr_PlayerIn);

            ReplacePlayerWithPlayer(lCurentPlayerCopy, lPlayerOut, lPlayerIn);
            if (lPlayerIn.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_Position.Libero)
            {
                Pr_LiberoWillBeOnField = lPlayerIn;
            }
        }

        // If no queued change brings a libero in, the predicted lineup is scanned instead, so a
        // libero already on court who is not being replaced is still reported. If several match,
        // the last one wins.
        if (Pr_LiberoWillBeOnField == null)
        {
            foreach (var lPlayer in lCurentPlayerCopy)
            {
                if (lPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_Position.Libero)
                {
                    Pr_LiberoWillBeOnField = lPlayer;
                }
            }
        }

        //Vorderen Feldbereich für spätere Wechselzuordnung
        int[] lFrontIndexPlayers = vrpTeam.Pr_Positions.Pr_CurrentPositionSet.GetPositionIndexFrontPlayers();
        Pr_FrontPlayers = new List<PlayerScript>();
        foreach (int lFrontIndex in lFrontIndexPlayers)
        {
            Pr_FrontPlayers.Add(lCurentPlayerCopy[lFrontIndex]);
        }

        //Alle Spieler im Feld
        Pr_PlayingPlayers = new List<PlayerScript>(lCurentPlayerCopy);
    }

    /// <summary>
    /// Replaces only the first slot whose player ID matches the outgoing player; if that ID is not
    /// found, the array is left unchanged.
    /// </summary>
    static void ReplacePlayerWithPlayer(PlayerScript[] vrpArray, PlayerScript vrpPlayerOut, PlayerScript vrpPlayerIn)
    {
        for (int i = 0; i < vrpArray.Length; i++)
        {
            if (vrpArray[i].Pr_PlayerInfo.Pr_PlayerId == vrpPlayerOut.Pr_PlayerInfo.Pr_PlayerId)
            {
                vrpArray[i] = vrpPlayerIn;
                return;
            }
        }
    }
}
