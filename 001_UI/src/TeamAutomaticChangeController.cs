using UnityEngine;

public class TeamAutomaticChangeController 
{
    /// <summary>
    /// Returns the one automatic libero change implied by the court after all pending changes are
    /// applied, or null when none is needed. Only one change is produced per call.
    /// </summary>
    public static TeamChangePlayerInfoNew PrepareAutomaticChange(TeamScript vrpTeam, TeamChangeController vrpChangeController, bool vrpIsServingTeam)
    {
        //-----------------
        //Ziele:
        //-----------------
        //- Wenn im vorderen Feldbereich kein Spieler steht, muss der Libero ins Feld als vorderer Spieler.
        // -> Es sei denn aufschlagendes Team (Libero muss hinten bleiben)
        //-----------------
        //- Wenn im vorderen Feldbereich ein Spieler steht, muss der Libero raus
        // -> Wenn es Reverswechsel gab, wird er in den letzten getauschten Spieler umgewandelt
        //-----------------

        //Aktuelle Spieler im Feld hollen.
        PlayerChangeInfo[] lCurentPlayerCopy = new PlayerChangeInfo[6];
        // Set when a libero is on court before pending changes are applied; this blocks bringing a
        // libero in even if the pending changes take it out again.
        bool lLiberoInFrontZone = false;
        {
            //-----------------------------
            //Libero holen für Tausch für Zuspieler im hinterenFeld
            //-----------------------------

            var lPlayersCopy = new PlayerChangeInfo[vrpTeam.Players.Length];
            // The first player whose starting position is BD becomes the libero to bring in; later
            // BD players are ignored.
            PlayerScript lLiberoForChange = null;

            for (int i = 0; i < vrpTeam.Players.Length; i++)
            {
                lPlayersCopy[i] = new PlayerChangeInfo(vrpTeam.Players[i]);
                if (lLiberoForChange == null)
                {
                    if(vrpTeam.Players[i].Pr_PlayerInfo.Pr_StartingPosition == En_StartingPosition.BD)
                    {
                        lLiberoForChange = vrpTeam.Players[i];
                    }
                }
            }
            //-----------------------------

            for (int i = 0; i < vrpTeam.Pr_CurrentlyPlayingPlayers.Length; i++)
            {
                PlayerScript lPlayer = vrpTeam.Pr_CurrentlyPlayingPlayers[i];
                // Only as many slots as currently playing players are filled; the copy has six, so
                // fewer than six players would leave null entries that the loops below would
                // dereference.
                lCurentPlayerCopy[i] = new PlayerChangeInfo(lPlayer);
                //Libero
                if (lPlayer.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_Position.Libero)
                {
                    lLiberoInFrontZone = true;
                }
            }
            // Pending changes are applied in list order to the copy, so a player swapped in by an
            // earlier change can be swapped out by a later one.
            foreach (TeamChangePlayerInfoNew lChange in vrpChangeController.Pr_ChangeInfo.Pr_PlayersToChanges)
            {
                PlayerChangeInfo lPlayerOut = new PlayerChangeInfo(vrpTeam.GetPlayerById(lChange.Pr_PlayerOut));
                PlayerChangeInfo lPlayerIn = new PlayerChangeInfo(vrpTeam.GetPlayerById(lChange.Pr_PlayerIn));
                ReplacePlayerWithPlayer(lCurentPlayerCopy, lPlayerOut, lPlayerIn);
            }
            //Vorderen Feldbereich durchsuchen. Gibt es einen Spieler drin dann ist der Libero gerade im vorderen Bereich.
            bool lCheckZero = false;
            bool lPlayerZeroIsFront = false;
            PlayerChangeInfo lPlayerZero = null;
            for (int i = 0; i < lCurentPlayerCopy.Length; i++)
            {
                PlayerChangeInfo lPlayerOnPos = lCurentPlayerCopy[i];
                //Spieler mit Position Null
                if (lPlayerOnPos.Position == En_Position.Libero)
                {
                    lCheckZero = true;
                    lPlayerZero = lPlayerOnPos;
                    //Alle vorderen Spieler
                    int[] lFrontIndexe = vrpTeam.Pr_Positions.Pr_CurrentPositionSet.GetPositionIndexFrontPlayers();
                    foreach (int lFrontIndexes in lFrontIndexe)
                    {
                        if (lFrontIndexes == i)
                        {
                            lPlayerZeroIsFront = true;
                            break;
                        }
                    }
                    // Only the first libero found in the copy is considered.
                    break; // Nur ein Liber0 auf dem Feld
                }
            }

            //Hinter libero muss aufs Feld
            if (!lCheckZero && !lLiberoInFrontZone)
            {
                // A serving team never gets the libero brought in here.
                if (!vrpIsServingTeam)
                {
                    int lZeroPosIndexThatShouldBe = vrpTeam.Pr_Positions.Pr_CurrentPositionSet.GetPositionLiberoShouldBe();
                    // The index comes from the current position set and is applied to the live
                    // on-court array, not to the copy with pending changes.
                    PlayerScript lPlayerWhoShouldBeZero = vrpTeam.Pr_CurrentlyPlayingPlayers[lZeroPosIndexThatShouldBe];

                    TeamChangePlayerInfoNew lAuto = new TeamChangePlayerInfoNew();
                    //Libero
                    lAuto.Pr_LiberoChange = true;
                    lAuto.Pr_AutomaticChange = true;

                    // Assumes a BD player exists; with none, this line throws.
                    lAuto.Pr_PlayerIn = lLiberoForChange.Pr_PlayerInfo.Pr_PlayerId;
                    lAuto.Pr_PlayerOut = lPlayerWhoShouldBeZero.Pr_PlayerInfo.Pr_PlayerId;

                    lAuto.Pr_AutomaticLiberoToField = true;

                    //Wenn der Wechsel nicht gemacht werden kann, sollte man es an die Anzeige mitteilen.
                    if (vrpChangeController.IsPlayerWaitingForChange(lPlayerWhoShouldBeZero.Pr_PlayerInfo.Pr_PlayerId) || 
                        vrpChangeController.HasWaitingReversChange(lPlayerWhoShouldBeZero.Pr_PlayerInfo.Pr_PlayerId))
                    {
                        // The change is still returned when it cannot be made, so the display can
                        // report it instead of it being dropped.
                        lAuto.Pr_ChangeCantBeMade = true;
                    }

                    return lAuto;
                }
            }
            //Falls doch ein Liberoreverswechsel erfolgt ist muss der Libero wieder raus
            else if (lCheckZero)
            {
                // A libero in the back row stays; only one standing on a front index is taken out.
                if (lPlayerZeroIsFront)
                {

                    TeamChangePlayerInfoNew infoLast = vrpChangeController.FindReverseChangePlayerIn(lPlayerZero.PlayerId);
                    if (infoLast == null)
                    {
                        // Without a recorded reverse change there is no player to bring back, so
                        // no change is produced.
                        return null;
                    }
                    TeamChangePlayerInfoNew lAuto = new TeamChangePlayerInfoNew();
                    // The player the libero originally replaced comes back in.
                    lAuto.Pr_PlayerIn = infoLast.Pr_PlayerOut;
                    lAuto.Pr_PlayerOut = lPlayerZero.PlayerId;
                    lAuto.Pr_LiberoChange = true;
                    lAuto.Pr_AutomaticChange = true;
                    return lAuto;
                } 
           }
        }
        return null;
    }

    private static bool IsPlayerInArray(PlayerChangeInfo vrpPlayer, PlayerChangeInfo[] vrpArray)
    {
        if(vrpArray == null || vrpArray.Length == 0)
        {
            return false;
        }
        foreach(PlayerChangeInfo lPlayer in vrpArray)
        {
            if(lPlayer.PlayerId == vrpPlayer.PlayerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces only the first slot with a matching id; if the outgoing player is not in the array,
    /// nothing changes.
    /// </summary>
    private static void ReplacePlayerWithPlayer(PlayerChangeInfo[] vrpArray, PlayerChangeInfo vrpPlayerOut, PlayerChangeInfo vrpPlayerIn)
    {
        for (int i = 0; i < vrpArray.Length; i++)
        {
            if(vrpArray[i].PlayerId == vrpPlayerOut.PlayerId)
            {
                vrpArray[i] = vrpPlayerIn;
                return;
            }
        }
    }

}
