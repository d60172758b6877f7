/*
 * Manages a volleyball team's substitutions: it builds the list of pending player swaps, checks
 * each candidate pair against libero and change-limit rules, and plays the swap out on the court.
 * Pending swaps live in Pr_ChangeInfo.Pr_PlayersToChanges, and swaps applied in the current set
 * live in Pr_PlayersAfterChanges. Most rule checks read one or both lists, and a
 * TeamChangeAfterForthCommingChanges simulation shows the team as if every pending swap were
 * already done. DoChanges starts a two-phase movement: outgoing players walk to the bullpen, then
 * ChangePlayers swaps them in and every playing player walks to a court spot. The last arrival
 * calls OnAfterChanges, which records the swaps, updates the change count and clears the pending
 * list. When a set is scored, all swaps are reverted and the history is reseeded by
 * SetStartingChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Contract for a component bound to one team: OnInit supplies the TeamScript, and the three
/// properties then expose that team, its rules and its change info.
/// </summary>
public interface I_Team 
{
    TeamScript Pr_Team { get; }
    GameRules Pr_GameRules { get; }
    TeamChangeControllerInfo Pr_ChangeInfo { get; }

    void OnInit(TeamScript vrpTeam);

}

/// <summary>
/// Per-team controller. OnInit must run before most members are used, because they read Pr_Team,
/// Pr_GameRules or Pr_ChangeInfo, and those stay null until then.
/// </summary>
public class TeamChangeController : EventsBase, I_Team
{
    public TeamScript Pr_Team { get; internal set; }
    public GameRules Pr_GameRules { get; internal set; }
    /// <summary>
    /// OnInit points this at Pr_Team.Pr_TeamInfo.Pr_ChangesInfo, so edits to its lists are seen by
    /// anything else that reads that same info object.
    /// </summary>
    public TeamChangeControllerInfo Pr_ChangeInfo { get; set; }

    /// <summary>
    /// X coordinate of the bullpen line, used by GetBullpenPositionForPlayerReserve. It is a public
    /// static field, so changing it affects every controller instance.
    /// </summary>
    public static float BULLPEN_POSITION_X = 10.3f;

    /// <summary>
    /// Arrival counter shared by both movement phases, the bullpen walk and then the court walk.
    /// Each phase resets it and compares it with vrcPlayersCountToTargetPoint to detect the last
    /// arrival.
    /// </summary>
    private int vrcPlayersGotToTargetPoint;
    /// <summary>
    /// Number of arrivals a phase waits for. It is set while the moves are issued in
    /// MovePlayersToBullpen or MovePlayersToRandomPositionOnStadium.
    /// </summary>
    private int vrcPlayersCountToTargetPoint;

    /// <summary>
    /// When true, OnAfterChanges neither charges the change limit nor adds the pending swaps to the
    /// history. OnTeamScoredSet sets it; SetStartingChanges, DoChanges (when nothing is pending)
    /// and OnAfterChanges clear it.
    /// </summary>
    private bool vrcSetFinished;

    /// <summary>
    /// Init the change parameters
    /// </summary>
    /// <param name="vrpTeam"> team </param>
    public void OnInit(TeamScript vrpTeam)
    {
        Pr_Team = vrpTeam;
        Pr_GameRules = Pr_Team.Pr_GameRules;
        Pr_ChangeInfo = Pr_Team.Pr_TeamInfo.Pr_ChangesInfo;

        // A loaded game whose match has already started keeps its stored change lists. Only a
        // fresh match gets the seeded starting history, and passing false leaves the playing array
        // untouched here.
        if (!Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted)
        {
            SetStartingChanges(false);
        }
    }

    /// <summary>
    /// We put here, in controller, event/action methods
    /// </summary>
    private void Start()
    {
        // Subscribes OnTeamScoredSet to the set-scored event; that handler reverts all swaps and
        // reseeds the history at each set end.
        Pr_EventsManager.Ev_TeamScoredSet += new EventsManager.OnEventTeamScoredSet(OnTeamScoredSet);
    }

    #region Automatic change
    /// <summary>
    /// Gets the automatic change info 
    /// </summary>
    /// <returns>Automatic change info</returns>
    public List<En_PositionInMatch> GetAutomaticChangesPositions()
    {
        // The result depends only on the current rotation, and the pattern repeats every three
        // rotations. P1 and P4 give FC and BC, P6 and P3 give FR and BL, and P5 and P2 give the FL
        // and BR pair (listed in the order added). Any other value gives an empty list.
        var vrlCurrentPositionInMatch = Pr_Team.Pr_Positions.Pr_PositionInfo.Pr_CurrentPosition;
        List<En_PositionInMatch> vrlResult = new List<En_PositionInMatch>();
        switch (vrlCurrentPositionInMatch)
        {
            case En_TeamPosition.POS_P1:
                vrlResult.Add(En_PositionInMatch.FC);
                vrlResult.Add(En_PositionInMatch.BC);
                break;
            case En_TeamPosition.POS_P6:
                vrlResult.Add(En_PositionInMatch.FR);
                vrlResult.Add(En_PositionInMatch.BL);
                break;
            case En_TeamPosition.POS_P5:
                vrlResult.Add(En_PositionInMatch.FL);
                vrlResult.Add(En_PositionInMatch.BR);
                break;
            case En_TeamPosition.POS_P4:
                vrlResult.Add(En_PositionInMatch.FC);
                vrlResult.Add(En_PositionInMatch.BC);
                break;
            case En_TeamPosition.POS_P3:
                vrlResult.Add(En_PositionInMatch.FR);
                vrlResult.Add(En_PositionInMatch.BL);
                break;
            case En_TeamPosition.POS_P2:
                vrlResult.Add(En_PositionInMatch.BR);
                vrlResult.Add(En_PositionInMatch.FL);
                break;
            default:
                break;
        }
        return vrlResult;
    }
    #endregion Automatic change



    #region Players info

    /// <summary>
    /// Gets the change data info of all players of the team
    /// </summary>
    /// <returns>change data info for each player</returns>
    public List<PlayerChangeDataInfo> GetPlayersChangesDataInfo()
    {
        // Builds one entry per player in Pr_Team.Players, holding the ids that player may swap
        // with now and, when there are none, the reason. Candidate pairs are judged against
        // vrlSimulatedTeam, that is, as if every pending swap were already done.
        List<PlayerChangeDataInfo> vrlListInfo = new List<PlayerChangeDataInfo>();
        PlayerScript[] vrlPlayers = Pr_Team.Players;

        // Built once and shared by every check in the loop, so it reflects the pending list as it
        // stood when this method started.
        TeamChangeAfterForthCommingChanges vrlSimulatedTeam = new TeamChangeAfterForthCommingChanges(Pr_Team, Pr_ChangeInfo.Pr_PlayersToChanges);

        foreach (PlayerScript vrlPlayer in vrlPlayers)
        {
            PlayerChangeDataInfo vrlInfo = new PlayerChangeDataInfo();
            vrlInfo.Pr_PlayerId = vrlPlayer.Pr_PlayerInfo.Pr_PlayerId;
            bool vrlPlayerIsCurrentlyPlaying = CheckIfPlayerIsCurrentlyPlaying(vrlInfo.Pr_PlayerId);

            // A player in a pending swap may only undo that swap, so the branch below offers just
            // the pending partner.
            if (IsPlayerWaitingForChange(vrlInfo.Pr_PlayerId))
            {
                vrlInfo.Pr_IsWaitingForChange = true;
            }

            // True when the player is in a pending swap or has an odd number of history entries.
            // An odd count means an earlier swap left them out of place, and the only allowed move
            // is back with that partner.
            vrlInfo.Pr_HasReverseChange = (HasWaitingReversChange(vrlInfo.Pr_PlayerId) || vrlInfo.Pr_IsWaitingForChange);
            if (vrlInfo.Pr_HasReverseChange)
            {
                TeamChangePlayerInfoNew vrlChange = null;
                if (vrlInfo.Pr_IsWaitingForChange)
                {
                    vrlChange = FindReverseChangePlayerWaiting(vrlInfo.Pr_PlayerId);
                    if (vrlChange != null)
                    {
                        // The pending pair is passed as (out, in). CheckIfChangeIsAvailable tests
                        // IsCancelChange in both directions, so a pending pair always takes its
                        // cancel path and is OK unless it would put a second libero on the court.
                        vrlInfo.Pr_ChangeCancelReason = CheckIfChangeIsAvailable(vrlChange.Pr_PlayerOut, vrlChange.Pr_PlayerIn, vrlSimulatedTeam);
                        if (vrlInfo.Pr_ChangeCancelReason == En_ChangeCancelReason.OK)
                        {
                            // Picks whichever side of the swap is not this player, so the partner
                            // id is recorded whether this player was the outgoing or the incoming
                            // one.
                            long vrlId = vrlChange.Pr_PlayerIn != vrlInfo.Pr_PlayerId ? vrlChange.Pr_PlayerIn : vrlChange.Pr_PlayerOut;
                            vrlInfo.Pr_PossibleChangesWithPlayersId.Add(vrlId);
                        }

                    }
                }
                else
                {
                    // FindReverseChangePlayer returns null when the history count is even or the
                    // partner ids do not reduce to exactly one. In that case no partner is offered
                    // and no cancel reason is assigned here.
                    vrlChange = FindReverseChangePlayer(vrlInfo.Pr_PlayerId);
                    if (vrlChange != null)
                    {
                        // The arguments are the (in, out) of the history entry, which is the order
                        // IsReverseChange looks for. An undo that has not already been completed
                        // therefore returns OK.
                        vrlInfo.Pr_ChangeCancelReason = CheckIfChangeIsAvailable(vrlChange.Pr_PlayerIn, vrlChange.Pr_PlayerOut, vrlSimulatedTeam);
                        if (vrlInfo.Pr_ChangeCancelReason == En_ChangeCancelReason.OK)
                        {
                            long vrlId = vrlChange.Pr_PlayerIn != vrlInfo.Pr_PlayerId ? vrlChange.Pr_PlayerIn : vrlChange.Pr_PlayerOut;
                            vrlInfo.Pr_PossibleChangesWithPlayersId.Add(vrlId);
                        }
                    }
                }

            }
            else
            {
                // Tracks the weightiest refusal seen across all partners.
                // ReverseChangeTwoLiberoOnField and TwoLiberoOnField always replace it,
                // LiberoInFront replaces it only while it is still OK, and other reasons are
                // ignored.
                En_ChangeCancelReason vrlLastStatus = En_ChangeCancelReason.OK;
                foreach (PlayerScript vrlOtherPlayer in vrlPlayers)
                {
                    if (vrlOtherPlayer == vrlPlayer)
                    {
                        continue;
                    }
                    long vrlOtherPlayerId = vrlOtherPlayer.Pr_PlayerInfo.Pr_PlayerId;
                    bool vrlOPCIP = CheckIfPlayerIsCurrentlyPlaying(vrlOtherPlayerId);

                    // Two bench players can never swap with each other, so the pair is skipped
                    // without recording a reason.
                    if (!vrlPlayerIsCurrentlyPlaying && !vrlOPCIP)
                    {
                        continue;
                    }

                    //because change id needed to be done in form 'player out' to 'player in'
                    long vrlPOUT = !vrlPlayerIsCurrentlyPlaying ? vrlOtherPlayerId : vrlInfo.Pr_PlayerId;
                    // The playing player is always the outgoing side; if both players are playing,
                    // this player goes out and the other comes in. Example: bench player 12 paired
                    // with court player 7 gives out 7, in 12.
                    long vrlPIN = !vrlPlayerIsCurrentlyPlaying ? vrlInfo.Pr_PlayerId : vrlOtherPlayerId;
                    En_ChangeCancelReason vrlLastStatusCurrentPair = CheckIfChangeIsAvailable(vrlPOUT, vrlPIN, vrlSimulatedTeam);

                    // Any accepted pair marks the player OK, even if other pairs were refused
                    // earlier in the loop.
                    if (vrlLastStatusCurrentPair == En_ChangeCancelReason.OK)
                    {
                        vrlInfo.Pr_ChangeCancelReason = vrlLastStatusCurrentPair;
                        vrlInfo.Pr_PossibleChangesWithPlayersId.Add(vrlOtherPlayerId);
                    }
                    else if (vrlLastStatusCurrentPair == En_ChangeCancelReason.ReverseChangeTwoLiberoOnField)
                    {
                        vrlLastStatus = vrlLastStatusCurrentPair;
                    }
                    else if (vrlLastStatusCurrentPair == En_ChangeCancelReason.TwoLiberoOnField)
                    {
                        vrlLastStatus = vrlLastStatusCurrentPair;
                    }
                    else if (vrlLastStatusCurrentPair == En_ChangeCancelReason.LiberoInFront && vrlLastStatus == En_ChangeCancelReason.OK)
                    {
                        vrlLastStatus = vrlLastStatusCurrentPair;
                    }
                }

                // The stored refusal is used only when no partner is possible; otherwise the
                // reason stays OK from the accepted pair.
                if (vrlInfo.Pr_PossibleChangesWithPlayersId.Count == 0 && vrlLastStatus != En_ChangeCancelReason.OK)
                {
                    vrlInfo.Pr_ChangeCancelReason = vrlLastStatus;
                }
            }

            {
                // Whether the player appears in the simulated lineup decides which displayed slot
                // GetPlayerPositionInMatch returns for them.
                bool vrlPlayerActiveAfter = vrlSimulatedTeam.Pr_PlayingPlayers.Find((PlayerScript vrlPlayerSearch) => { return vrlPlayerSearch.Pr_PlayerInfo.Pr_PlayerId == vrlInfo.Pr_PlayerId; }) != null;
                vrlInfo.Pr_CurrentPosition = GetPlayerPositionInMatch(vrlInfo.Pr_PlayerId, vrlPlayer, vrlPlayerActiveAfter);
                vrlListInfo.Add(vrlInfo);
            }
        }
        return vrlListInfo;
    }


    /// <summary>
    /// Selects Initial Starting Position for each player to his Starting Position
    /// </summary>
    /// <param name="vrpStartingPosition">Starting positon</param>
    /// <returns>position in match</returns>
    public static En_PositionInMatch CreatePositionFromStartingPosition(En_StartingPosition vrpStartingPosition)
    {

        // Court positions map to themselves, while the reserve list shifts one place: BD becomes
        // R1, R1 becomes R2, and so on up to R5 becoming R6. Any other value falls to R6.
        switch (vrpStartingPosition)
        {
            case En_StartingPosition.FL:
                return En_PositionInMatch.FL;
            case En_StartingPosition.FC:
                return En_PositionInMatch.FC;
            case En_StartingPosition.FR:
                return En_PositionInMatch.FR;
            case En_StartingPosition.BR:
                return En_PositionInMatch.BR;
            case En_StartingPosition.BC:
                return En_PositionInMatch.BC;
            case En_StartingPosition.BL:
                return En_PositionInMatch.BL;
            case En_StartingPosition.BD:
                return En_PositionInMatch.R1;
            case En_StartingPosition.R1:
                return En_PositionInMatch.R2;
            case En_StartingPosition.R2:
                return En_PositionInMatch.R3;
            case En_StartingPosition.R3:
                return En_PositionInMatch.R4;
            case En_StartingPosition.R4:
                return En_PositionInMatch.R5;
            case En_StartingPosition.R5:
                return En_PositionInMatch.R6;
            default:
                return En_PositionInMatch.R6;
        }
    }

    /// <summary>
    /// Gets the position of player in match
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <param name="vrpPlayer">player</param>
    /// <param name="vrpWillBeOnField"></param>
    /// <returns>position in match</returns>
    private En_PositionInMatch GetPlayerPositionInMatch(long vrpPlayerId, PlayerScript vrpPlayer, bool vrpWillBeOnField)
    {
        // Chooses where a player is drawn in the change view. The newest pending swap decides
        // first, then the newest history swap, then plain state. Court slots come from the
        // position set using the index FindIndexOfPlayer gives; bench players use a slot derived
        // from starting positions.
        TeamPositionBase vrlPositionSet = Pr_Team.Pr_Positions.Pr_CurrentPositionSet;
        En_PositionInMatch vrlInitialStartingPosition = CreatePositionFromStartingPosition(vrpPlayer.Pr_PlayerInfo.Pr_StartingPosition);

        bool vrlPlayerIsCurrentlyPlaying = CheckIfPlayerIsCurrentlyPlaying(vrpPlayerId);

        // FindLast takes the newest pending swap involving the player, so when there are several,
        // the latest one decides.
        TeamChangePlayerInfoNew vrlLastChange = Pr_ChangeInfo.Pr_PlayersToChanges.FindLast((TeamChangePlayerInfoNew vrlChange) => { return vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId; });
        if (vrlLastChange != null)
        {
            long vrlIdOtherPlayer = vrlLastChange.Pr_PlayerIn != vrpPlayerId ? vrlLastChange.Pr_PlayerIn : vrlLastChange.Pr_PlayerOut;

            // The player is on the court now but off it after the pending swaps. They take the
            // incoming partner's slot when that partner started in a reserve slot, and otherwise
            // their own starting slot.
            if (vrlPlayerIsCurrentlyPlaying && vrpWillBeOnField == false)
            {
                PlayerScript vrlPlayerAfterChange = Pr_Team.GetPlayerById(vrlIdOtherPlayer);

                var vrlStarting = CreatePositionFromStartingPosition(vrlPlayerAfterChange.Pr_PlayerInfo.Pr_StartingPosition);

                if (!IsMatchPositionOnFiled(vrlStarting))
                {
                    return vrlStarting;
                }
                else
                {
                    return vrlInitialStartingPosition;
                }

            }
            else
            {
                // Otherwise the player is shown in the court slot that belongs to the partner's
                // index, which for an incoming player is the slot they are about to fill.
                int vrlPlayerIndex = Pr_Team.FindIndexOfPlayer(Pr_Team.GetPlayerById(vrlIdOtherPlayer));
                return vrlPositionSet.GetPositionInMatchForPlayingPlayerIndex(vrlPlayerIndex);
            }

        }
        else
        {
            // With no pending swap, the newest applied swap in this set decides the bench slot of
            // a player who was swapped out.
            TeamChangePlayerInfoNew vrlLastChangeAfter = Pr_ChangeInfo.Pr_PlayersAfterChanges.FindLast((TeamChangePlayerInfoNew vrlChange) => { return vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId; });
            if (vrlLastChangeAfter != null)
            {
                long vrlIdOtherPlayer = vrlLastChangeAfter.Pr_PlayerIn != vrpPlayerId ? vrlLastChangeAfter.Pr_PlayerIn : vrlLastChangeAfter.Pr_PlayerOut;

                // A player who is on the court is shown at their own court slot, whatever the
                // history holds.
                if (vrlPlayerIsCurrentlyPlaying)
                {
                    int vrlPlayerIndex = Pr_Team.FindIndexOfPlayer(vrpPlayer);
                    return vrlPositionSet.GetPositionInMatchForPlayingPlayerIndex(vrlPlayerIndex);
                }
                else
                {
                    // A bench player who started on the court was swapped out, so they are drawn
                    // in the starting slot of the player who replaced them. For example, a BC
                    // starter swapped for the BD player shows at R1. A reserve starter keeps their
                    // own reserve slot.
                    if (IsMatchPositionOnFiled(vrlInitialStartingPosition))
                    {
                        PlayerScript vrlPlayerAfterChange = Pr_Team.GetPlayerById(vrlIdOtherPlayer);
                        return CreatePositionFromStartingPosition(vrlPlayerAfterChange.Pr_PlayerInfo.Pr_StartingPosition);
                    }
                    else
                    {
                        return vrlInitialStartingPosition;
                    }
                }
            }
            else
            {
                if (vrlPlayerIsCurrentlyPlaying)
                {
                    int vrlPlayerIndex = Pr_Team.FindIndexOfPlayer(vrpPlayer);
                    return vrlPositionSet.GetPositionInMatchForPlayingPlayerIndex(vrlPlayerIndex);
                }
                else
                {
                    return vrlInitialStartingPosition;
                }

            }

        }
    }

    /// <summary>
    /// Check if position of player is   with Position being FR,FL....
    /// </summary>
    /// <param name="vrpPositionInMatch">Position (FR,LR)</param>
    /// <returns>True- position of player is on the field Flase other</returns>
    private bool IsMatchPositionOnFiled(En_PositionInMatch vrpPositionInMatch)
    {

        // Only the six court slots count as on the field; R1 to R6 and every other value return
        // false.
        switch (vrpPositionInMatch)
        {
            case En_PositionInMatch.FL:
            case En_PositionInMatch.FC:
            case En_PositionInMatch.FR:
            case En_PositionInMatch.BL:
            case En_PositionInMatch.BC:
            case En_PositionInMatch.BR:
                return true;
            default:
                return false;
        }
    }

    #endregion Players info




    #region Reverting changes tryig to set json


    /// <summary>
    /// Runs at every set end. It undoes all on-court swaps and then, unless the match ends, reseeds
    /// the history and recommits the starting lineup via SetStartingChanges(true).
    /// </summary>
    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        // always when set score - revert staff
        // our stadium is coliculated only for one set
        RevertAllChanges();

        // Pending swaps at set end set the flag so OnAfterChanges will not charge or record them.
        // SetStartingChanges clears the flag again, so it stays set only when the match ends.
        if (Pr_ChangeInfo.Pr_PlayersToChanges.Count > 0)
        {
            vrcSetFinished = true;
        }

        if (!vrpPoints.CheckMatchShouldEnd())
        {
            SetStartingChanges(true);
        }

    }

    private void RevertAllChanges()
    {
        // At match end nothing is restored, and players stay where they are.
        if (Pr_GameRules.Pr_PointsRules.CheckMatchShouldEnd())
        {
            return;
        }

        // Sized for six playing slots. The arrays keep each slot's current position and its move
        // target, if any, so the restored player can resume that move.
        Vector3[] vrlPositions = new Vector3[6];
        Vector3?[] vrlEndPos = new Vector3?[6];

        for (int i = 0; i < Pr_Team.Pr_CurrentlyPlayingPlayers.Length; i++)
        {
            vrlPositions[i] = Pr_Team.Pr_CurrentlyPlayingPlayers[i].transform.position;
            vrlEndPos[i] = null;
            Vector3? vrlEnd = Pr_Team.Pr_CurrentlyPlayingPlayers[i].Pr_Movement.Pr_EndPos;
            // A moving player is snapped to its target and its arrival event is raised first, so
            // any handlers waiting on that arrival run before the lineup is rebuilt.
            if (vrlEnd != null)
            {
                Pr_Team.Pr_CurrentlyPlayingPlayers[i].Pr_Movement.TeleportToFinalPositionAndInvokeEvent();
                vrlEndPos[i] = vrlEnd;
            }
        }

        // Treats the first six entries of Players as the starters. Each is activated and placed in
        // the matching playing slot at the captured position; every later player is deactivated
        // and marked as not playing.
        for (int i = 0; i < Pr_Team.Players.Length; i++)
        {
            PlayerScript vrlPL = Pr_Team.Players[i];

            if (i < 6)
            {
                vrlPL.gameObject.SetActive(true);
                Pr_Team.Pr_CurrentlyPlayingPlayers[i] = vrlPL;
                vrlPL.transform.position = vrlPositions[i];
                if (vrlEndPos[i] != null)
                {
                    // The restored player continues toward the captured target with a normal move.
                    vrlPL.Pr_Movement.MovePlayerToPosition(vrlEndPos[i].Value, En_PlayerMovementType.NORMAL);
                }
                vrlPL.Pr_Stats.SetWasPlaying(true);
            }
            else
            {
                vrlPL.Pr_Stats.SetWasPlaying(false);
                vrlPL.gameObject.SetActive(false);
            }

        }
    }

    #endregion Reverting changes tryig to set json


    #region Do changes

    /// <summary>
    /// Removes incorrect changes if case is needed due to simplify of team info
    /// </summary>
    /// <returns>Is there some cahnges to perform</returns>
    public bool RemoveIncorrectChanges()
    {
        // Simulates the pending swaps. If a libero would end up in the front row, the first
        // pending swap involving that libero is removed. Only one swap is removed per call, and
        // the return value says whether one was.
        TeamChangeAfterForthCommingChanges vrlTeamAfterChanges = new TeamChangeAfterForthCommingChanges(Pr_Team, Pr_ChangeInfo.Pr_PlayersToChanges);
        TeamChangePlayerInfoNew vrlChange = null;
        PlayerScript vrlNewLibero = vrlTeamAfterChanges.Pr_LiberoWillBeOnField;
        if (vrlNewLibero != null && vrlTeamAfterChanges.Pr_FrontPlayers.Contains(vrlNewLibero))
        {
            foreach (TeamChangePlayerInfoNew vrlChangeChecked in Pr_ChangeInfo.Pr_PlayersToChanges)
            {
                if (vrlChangeChecked.Pr_PlayerIn == vrlNewLibero.Pr_PlayerInfo.Pr_PlayerId || vrlChangeChecked.Pr_PlayerOut == vrlNewLibero.Pr_PlayerInfo.Pr_PlayerId)
                {
                    vrlChange = vrlChangeChecked;
                    break;
                }
            }
        }
        if (vrlChange != null)
        {
            Pr_ChangeInfo.Pr_PlayersToChanges.Remove(vrlChange);
            return true;
        }
        return false;
    }

    /// <summary>
    /// After set of info we need to to this changes
    /// </summary>
    /// <returns></returns>
    public bool DoChanges()
    {
        // With nothing pending, the team is declared ready at once and no movement starts; the
        // set-finished flag is cleared just as OnAfterChanges would do.
        if (Pr_ChangeInfo.Pr_PlayersToChanges.Count == 0)
        {
            Pr_Team.Pr_TeamReadForNextPlayAfterChange = true;

            InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterChange, null, Pr_Team);
            vrcSetFinished = false;
            return false;
        }
        else
        {
            // The game enters the PlayerChange state and the bullpen phase begins. Completion is
            // signalled later by OnAfterChanges, not by this method.
            Pr_GameRules.Pr_GameState = En_GameState.PlayerChange;
            InvokeEvent(En_EventsNames.TeamChangedPlayersStarted, null, this);
            MovePlayersToBullpen();
            return true;
        }
    }

    public void GetPlayersNamesForSingleChange(out string vrpPlayerOutName, out string vrpPlayerInName)
    {
        // Reads only the first pending swap. With an empty list the indexer throws, so callers
        // need at least one pending change.
        TeamChangePlayerInfoNew l_LastChange = Pr_ChangeInfo.Pr_PlayersToChanges[0];
        var l_playerOut = Pr_Team.GetPlayerById(l_LastChange.Pr_PlayerOut);
        var l_playerIn = Pr_Team.GetPlayerById(l_LastChange.Pr_PlayerIn);
        vrpPlayerOutName = l_playerOut.TextUi.DisplayText;
        vrpPlayerInName = l_playerIn.TextUi.DisplayText;
    }
    #endregion Do changes


    #region Automatic change

    public TeamChangePlayerInfoNew CheckAndPrepareAutomaticChange()
    {

        // Stores the result, which may be null, on the change info before returning it, so a null
        // result replaces any older automatic change.
        Pr_ChangeInfo.Pr_AutomaticChange = GetAutomaticChange();

        return Pr_ChangeInfo.Pr_AutomaticChange;
    }

    private TeamChangePlayerInfoNew GetAutomaticChange()
    {
        // No automatic change is prepared when the set is about to end.
        if (!Pr_GameRules.Pr_PointsRules.CheckSetShouldEnd())
        {
            //Important. Needs to be checked each time because scoring team can lose point and automatic change point
            if (Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamIdLastScoredPoint != Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamScoredPointBeforeCurrent)
            {
                // True when this team won the last point. It is passed to
                // TeamAutomaticChangeController, which builds the swap.
                bool vrlWeKeepServe = Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID;
                TeamPositionBase vrlPositionSet = Pr_Team.Pr_Positions.Pr_CurrentPositionSet;

                return TeamAutomaticChangeController.PrepareAutomaticChange(Pr_Team, this, vrlWeKeepServe);
            }
        }
        return null;
    }

    #endregion Automatic change



    #region After changes

    /// <summary>
    /// Removes libero changes if both players are on single position in match
    /// </summary>
    private void RemoveLiberoChanges()
    {
        // Finds the first pending libero swap that undoes a swap already in the history. If
        // IsSimilarChange matches a history entry, both entries are dropped so the pair cancels
        // out before the history is extended. The break after each Remove stops enumeration of the
        // modified list, which would otherwise throw.
        TeamChangePlayerInfoNew vrlLastRemoved = null;
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            if (vrlChange.Pr_LiberoChange && IsReverseChange(vrlChange.Pr_PlayerOut, vrlChange.Pr_PlayerIn))
            {
                vrlLastRemoved = vrlChange;
                break;
            }
        }

        if (vrlLastRemoved != null)
        {
            foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
            {
                if (vrlChange.IsSimilarChange(vrlLastRemoved))
                {
                    Pr_ChangeInfo.Pr_PlayersAfterChanges.Remove(vrlChange);
                    Pr_ChangeInfo.Pr_PlayersToChanges.Remove(vrlLastRemoved);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// After player changes - we are activating all infos to this changes and reporting app
    /// </summary>
    private void OnAfterChanges()
    {
        // Runs after the last court arrival. Order matters here: the change count uses
        // IsReverseChange against the history before the pending swaps are added, and
        // RemoveLiberoChanges must also run before AddRange.
        if (!vrcSetFinished)
        {
            UpdateChangeCount();
        }

        RemoveLiberoChanges();

        if (!vrcSetFinished)
        {
            Pr_ChangeInfo.Pr_PlayersAfterChanges.AddRange(Pr_ChangeInfo.Pr_PlayersToChanges);
        }
        // Reports before Clear, so the pending list still holds the swaps to be counted.
        ReportPlayerChanges();

        Pr_ChangeInfo.Pr_PlayersToChanges.Clear();
        // The events fire after the pending list is cleared, so listeners see an empty pending
        // list and the updated history.
        InvokeEvent(En_EventsNames.TeamAfterChanging, null, this);
        Pr_Team.Pr_TeamReadForNextPlayAfterChange = true;
        InvokeEvent(En_EventsNames.TeamReadyForNextPlayAfterChange, null, Pr_Team);
        vrcSetFinished = false;
    }

    /// <summary>
    /// Updates the change count
    /// </summary>
    private void UpdateChangeCount()
    {
        // Starts from this side's remaining count and subtracts one per pending swap that counts.
        // Example: with 6 left, a normal swap, a libero swap and an undo of an earlier swap leave
        // 5.
        int vrlChangesNumber = GetAvailableChanges();
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            PlayerScript vrlPlayerOut = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerOut);
            PlayerScript vrlPlayerIn = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerIn);
            
            // The first test already excludes an incoming libero, so the second part reduces to an
            // outgoing libero. Any swap with a libero on either side is therefore skipped.
            if (vrlPlayerIn.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None
                || 
                (
                vrlPlayerOut.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None
                &&
                vrlPlayerIn.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition != vrlPlayerOut.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition
                )
            )
            {
                continue; // never count liber vs liber changes or libero changes into liber position to change limit
            }

            if (IsReverseChange(vrlChange.Pr_PlayerOut, vrlChange.Pr_PlayerIn))
            {
                continue; // never count reverse changes to change limit
            }

            if (vrlChange.Pr_AutomaticChange)
            {
                continue; //never count automatic change
            }

            vrlChangesNumber--;
        }

        // IsTeamUp picks which side's counter in the shared game rules receives the new value.
        if (Pr_Team.IsTeamUp)
        {
            Pr_GameRules.Pr_PlayerChanges.Pr_ChangesInfo.Pr_TeamUpChangesLeft = vrlChangesNumber;
        }
        else
        {
            Pr_GameRules.Pr_PlayerChanges.Pr_ChangesInfo.Pr_TeamDownChangesLeft = vrlChangesNumber;
        }
    }

    /// <summary>
    /// Sends the report about player changes - normal change for player
    /// let's say player change 4 times in match - not to change rules
    /// </summary>
    private void ReportPlayerChanges()
    {
        // Counts only swaps that were not automatic, and nothing is sent when that count is zero.
        int vrlCount = 0;

        foreach (TeamChangePlayerInfoNew vrlChanges in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            if (!vrlChanges.Pr_AutomaticChange)
            {
                vrlCount++;
            }
        }

        if (vrlCount != 0)
        {
            GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionPlayerChanges, string.Empty, vrlCount);
        }
    }

    /// <summary>
    /// Gets the available changes 
    /// </summary>
    /// <returns>available changes</returns>
    public int GetAvailableChanges()
    {
        // Reads the same per-side counter that UpdateChangeCount writes.
        bool vrlIsTeamUp = Pr_Team.IsTeamUp;

        return !vrlIsTeamUp ? Pr_GameRules.Pr_PlayerChanges.Pr_ChangesInfo.Pr_TeamDownChangesLeft : Pr_GameRules.Pr_PlayerChanges.Pr_ChangesInfo.Pr_TeamUpChangesLeft;
    }

    public int GetChangesCount()
    {
        // Counts pending swaps only; applied swaps are not included.
        return Pr_ChangeInfo.Pr_PlayersToChanges.Count;
    }

    #endregion After changes




    #region Support methods

    /// <summary>
    /// Changes the players visibility
    /// </summary>
    private void ChangePlayers()
    {
        // Pending swaps are applied in the order CompareChanges gives. Each swap looks up the
        // outgoing player's slot at the moment it is applied, so the incoming player takes exactly
        // that slot in the playing array.
        Pr_ChangeInfo.Pr_PlayersToChanges.Sort((x, y) => { return x.CompareChanges(y); });
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            PlayerScript vrlPlayerFrom = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerOut);
            PlayerScript vrlPlayerTo = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerIn);
            int vrlPlayerIndex = Pr_Team.FindIndexOfPlayer(vrlPlayerFrom);

            // The outgoing player loses the motivated flag and is hidden. The incoming player is
            // shown, marked as having played, and has collisions enabled.
            vrlPlayerFrom.Pr_Strength.Pr_IsMotivated = false;
            vrlPlayerFrom.gameObject.SetActive(false);
            vrlPlayerTo.gameObject.SetActive(true);

            vrlPlayerTo.Pr_Stats.SetWasPlaying(true);

            vrlPlayerTo.Pr_ColliderActions.Pr_IgnoreAll = false;
            Pr_Team.Pr_CurrentlyPlayingPlayers[vrlPlayerIndex] = vrlPlayerTo;

        }

        // Starts the second movement phase; OnPlayerGotToStadiumPosition calls OnAfterChanges
        // after the last arrival.
        MovePlayersToRandomPositionOnStadium();
    }

    /// <summary>
    /// Moves the players to random position on stadium
    /// </summary>
    private void MovePlayersToRandomPositionOnStadium()
    {
        // Defaults to the receiving layout. If this team won the last point, it uses a serving
        // layout instead: the current one when the team also served last or its positions were
        // already changed, and otherwise the next rotation's from GetNextPosition.
        Vector3[] vrlCurrentSetPosition = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionsForTeamDefendServe();
        GameRulesPoints vrlPoints = Pr_Team.Pr_GameRules.Pr_PointsRules;
        if (vrlPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint == Pr_Team.TeamID)
        {
            if (Pr_Team.Pr_GameRules.Pr_PointsRules.Pr_PointsInfo.Pr_LastServingTeamId == Pr_Team.TeamID
                || Pr_Team.Pr_Positions.Pr_PositionInfo.Pr_AlreadyChangedPositions
                )
            {
                vrlCurrentSetPosition = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionForServingTeam();
            }
            else
            {
                vrlCurrentSetPosition = Pr_Team.Pr_Positions.GetNextPosition().GetPositionForServingTeam();
            }
        }
        // Both counters restart here because the bullpen phase used the same fields.
        vrcPlayersCountToTargetPoint = 0;
        vrcPlayersGotToTargetPoint = 0;

        List<int> vrlIndexes = new List<int>();
        //Finds players we are moving
        for (int i = 0; i < 6; i++)
        {
            // Only slots 0 to 5 that exist and hold a player are counted and moved, so the count
            // matches the number of arrival events expected.
            if (Pr_Team.Pr_CurrentlyPlayingPlayers != null && Pr_Team.Pr_CurrentlyPlayingPlayers.Length - 1 >= i)
            {
                PlayerScript vrlPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers[i];
                if (vrlPlayer != null)
                {
                    vrcPlayersCountToTargetPoint++;
                    vrlIndexes.Add(i);
                }
            }
        }

        for (int i = 0; i < vrlIndexes.Count; i++)
        {
            //Looking for players currently playing
            PlayerScript vrlPlayerFrom = Pr_Team.Pr_CurrentlyPlayingPlayers[vrlIndexes[i]];
            // The handler is added per move and removed on arrival. The i-th player found goes to
            // the i-th point of the chosen layout.
            vrlPlayerFrom.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerGotToStadiumPosition;
            vrlPlayerFrom.Pr_Movement.MovePlayerToPosition(vrlCurrentSetPosition[i], En_PlayerMovementType.PLAYER_CHANGE);
        }
    }

    /// <summary>
    /// Gets the position where player should go - not to cross the player who needs to raplace
    /// </summary>
    /// <param name="vrpReservePlayer">player which needs to be spawn on the stadium</param>
    /// <returns>position of bullpen</returns>
    private Vector3 GetBullpenPositionForPlayerReserve(PlayerScript vrpReservePlayer)
    {
        // Example with BULLPEN_POSITION_X at 10.3: a reserve at x 4.0 is sent to (10.3, y, z). A
        // reserve at x 10.2 or beyond stays where it is, because the test compares against 10.1.
        Vector3 vrlCurrentPosition = vrpReservePlayer.transform.position;
        if (vrlCurrentPosition.x < BULLPEN_POSITION_X - 0.2f)
        {
            return new Vector3(BULLPEN_POSITION_X, vrpReservePlayer.transform.position.y, vrpReservePlayer.transform.position.z);
        }

        return vrpReservePlayer.transform.position;
    }

    /// <summary>
    /// Moving players to bullpen
    /// </summary>
    private void MovePlayersToBullpen()
    {
        // Starts the first phase. Only swaps whose outgoing player is active in the hierarchy are
        // counted and moved; the others add nothing to the count.
        vrcPlayersGotToTargetPoint = 0;
        vrcPlayersCountToTargetPoint = 0;

        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            PlayerScript vrlPlayerFrom = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerOut);
            PlayerScript vrlPlayerTo = Pr_Team.GetPlayerById(vrlChange.Pr_PlayerIn);
            
            if (vrlPlayerFrom.gameObject.activeInHierarchy)
            {
                vrcPlayersCountToTargetPoint++;

                vrlPlayerFrom.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerGotToBullpenPosition;

                Vector3 vrlPosition = GetBullpenPositionForPlayerReserve(vrlPlayerTo);

                // The outgoing player walks to the bullpen point while the incoming player is
                // placed there at once, so both end up at the same spot before ChangePlayers swaps
                // their visibility.
                vrlPlayerFrom.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.PLAYER_CHANGE);

                vrlPlayerTo.transform.position = vrlPosition;
            }


        }

    }

    /// <summary>
    /// On player got to stadium position
    /// </summary>
    /// <param name="vrpPlayer">player</param>
    /// <param name="vrpPosition">position</param>
    /// <param name="vrpCanceled">has been canceled</param>
    private void OnPlayerGotToStadiumPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        // Unsubscribes first so the handler fires once per move, even if the player moves again
        // later.
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerGotToStadiumPosition;
        vrcPlayersGotToTargetPoint++;
        // Only the last arrival proceeds, and resetting the counter keeps a later phase from
        // starting at a stale value.
        if (vrcPlayersGotToTargetPoint == vrcPlayersCountToTargetPoint)
        {
            vrcPlayersGotToTargetPoint = 0;
            OnAfterChanges();
        }
    }

    /// <summary>
    /// On player got to bullpen position
    /// </summary>
    /// <param name="vrpPlayer">player</param>
    /// <param name="vrpPosition">position</param>
    /// <param name="vrpCanceled">has been canceled</param>
    private void OnPlayerGotToBullpenPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled)
    {
        // Works like the stadium handler, but the last bullpen arrival triggers ChangePlayers,
        // which starts the court phase.
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnPlayerGotToBullpenPosition;
        vrcPlayersGotToTargetPoint++;
        if (vrcPlayersGotToTargetPoint == vrcPlayersCountToTargetPoint)
        {
            vrcPlayersGotToTargetPoint = 0; //must be setted here because other change can have effect ealier because this is the same instance.

            ChangePlayers();
        }
    }

    /// <summary>
    /// Gets the players id who should start the match
    /// </summary>
    /// <param name="vrpUseChanges"></param>
    /// <returns></returns>
    public long[] GetPlayersIdStartingMatch(bool vrpUseChanges)
    {
        // Slots are filled in the order FL, BR, FC, FR, then BC or BD, then BL.
        long[] vrlResult = new long[6];

        vrlResult[0] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.FL).Pr_PlayerId;
        vrlResult[1] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BR).Pr_PlayerId;
        vrlResult[2] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.FC).Pr_PlayerId;
        vrlResult[3] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.FR).Pr_PlayerId;

        if (vrpUseChanges)
        {
            vrlResult[4] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BC).Pr_PlayerId;
        }
        else
        {
            // Without history, the fifth slot holds the BD player instead of BC. This matches the
            // seeded swap in SetStartingChanges that takes BC out and brings BD in.
            vrlResult[4] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BD).Pr_PlayerId;
        }
        vrlResult[5] = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BL).Pr_PlayerId;

        if (vrpUseChanges)
        {
            // With history, the BC-based lineup is passed to
            // GetStartingPlayersUsingChangesHistory, and the array it returns is used.
            vrlResult = Pr_ChangeInfo.GetStartingPlayersUsingChangesHistory(vrlResult);
        }

        return vrlResult;
    }

    /// <summary>
    /// Sets the starting changes
    /// </summary>
    public void SetStartingChanges(bool vrpCommitPlayersToTeam)
    {
        // we should clear the changes if we are viually reseting the changes view
        Pr_ChangeInfo.Pr_PlayersToChanges.Clear();
        // Both lists are emptied so the new set starts with no pending or applied swaps, apart
        // from the one seeded below.
        Pr_ChangeInfo.Pr_PlayersAfterChanges.Clear();
        vrcSetFinished = false;

        // here we are not using changes ! starting position is very important
        var vrlIdsStartingPlayers = GetPlayersIdStartingMatch(false);

        // The BC and BD starters form the seeded history entry: BC out, BD in, flagged as a libero
        // swap. Because it sits in the history, HasReverseChangeWithLibero and
        // HasWaitingReversChange report both players as already swapped with each other.
        long vrlLiberoBReserveId = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BD).Pr_PlayerId;
        long vrlLiberoBDefId = Pr_Team.Pr_TeamInfo.FindPlayerWithStartingPositionInList(En_StartingPosition.BC).Pr_PlayerId;

        PlayerScript vrlLiberoBPlayer = Pr_Team.GetPlayerById(vrlLiberoBReserveId);

        TeamChangePlayerInfoNew vrlLiberoBChange = new TeamChangePlayerInfoNew();
        vrlLiberoBChange.Pr_PlayerOut = vrlLiberoBDefId;
        vrlLiberoBChange.Pr_PlayerIn = vrlLiberoBReserveId;
        vrlLiberoBChange.Pr_LiberoChange = true;
        Pr_ChangeInfo.Pr_PlayersAfterChanges.Add(vrlLiberoBChange);

        foreach (long vrlPlayerId in vrlIdsStartingPlayers)
        {
            PlayerScript vrlPlayer = Pr_Team.GetPlayerById(vrlPlayerId);
            // All six starters are marked as having played, whether or not the lineup is
            // committed.
            vrlPlayer.Pr_Stats.SetWasPlaying(true);
        }

        if (vrpCommitPlayersToTeam)
        {
            // Committing replaces the team's playing players with these ids. OnInit skips this
            // step, while set ends use it.
            Pr_Team.SetCurrentlyPlayingPlayersViaId(vrlIdsStartingPlayers);
        }

    }
    public bool CheckIfPlayerIsCurrentlyPlaying(long vrpPlayerId)
    {
        // Linear search of the playing array, comparing player ids rather than object references.
        PlayerScript vrlPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers.FirstOrDefault((PlayerScript x) => { return x.Pr_PlayerInfo.Pr_PlayerId == vrpPlayerId; });

        return vrlPlayer != null;
    }
    /// <summary>
    /// Input from ui to add player to change 
    /// </summary>
    /// <param name="vrpPlayerId">id of player in the stadium</param>
    /// <param name="vrpPlayerReserveId">id of player in the booth</param>
    public void AddPlayersToChange(long vrpPlayerId, long vrpPlayerReserveId)
    {
        // Pairing a player with themselves is ignored.
        if (vrpPlayerId == vrpPlayerReserveId)
        {
            return;
        }

        // Choosing a pair acts as a toggle. If a pending swap already brings vrpPlayerId in for
        // vrpPlayerReserveId, choosing the pair again removes it; otherwise a new swap with
        // vrpPlayerId out and the reserve in is added.
        if (!CancelChange(vrpPlayerId, vrpPlayerReserveId))
        {
            TeamChangePlayerInfoNew vrlChange = new TeamChangePlayerInfoNew();
            vrlChange.Pr_PlayerIn = vrpPlayerReserveId;
            vrlChange.Pr_PlayerOut = vrpPlayerId;

            PlayerScript vrlPlayerOut = Pr_Team.GetPlayerById(vrpPlayerId);
            PlayerScript vrlPlayerIn = Pr_Team.GetPlayerById(vrpPlayerReserveId);

            // A swap is flagged as a libero swap when either player has nominal position None, the
            // marker this file treats as a libero throughout.
            if (vrlPlayerOut.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None
                || vrlPlayerIn.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None)
            {
                vrlChange.Pr_LiberoChange = true;
            }

            Pr_ChangeInfo.Pr_PlayersToChanges.Add(vrlChange);
        }
    }

    /// <summary>
    /// Checks if change is available. So checks the rules for changes
    /// </summary>
    /// <param name="vrpPlayerFromId">player from</param>
    /// <param name="vrpPlayerToId">player to</param>
    /// <param name="vrpChangedTeam">reflection of changes</param>
    /// <returns>change reason</returns>
    private En_ChangeCancelReason CheckIfChangeIsAvailable(long vrpPlayerFromId, long vrpPlayerToId, TeamChangeAfterForthCommingChanges vrpChangedTeam)
    {
        PlayerScript vrlPlayerFrom = Pr_Team.GetPlayerById(vrpPlayerFromId);
        PlayerScript vrlPlayerTo = Pr_Team.GetPlayerById(vrpPlayerToId);

        // The checks run in a fixed order, and the first one that fails decides the reason. First,
        // a pair already pending in either direction is a cancel. A cancel is always allowed
        // unless it involves a libero and the simulation shows a different libero on the court.
        if (IsCancelChange(vrpPlayerFromId, vrpPlayerToId) || IsCancelChange(vrpPlayerToId, vrpPlayerFromId))
        {
            if (vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None || vrlPlayerTo.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None)
            {
                PlayerScript vrlLibero = vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition != En_BaseField.None ? vrlPlayerTo : vrlPlayerFrom;
                if (vrpChangedTeam.Pr_LiberoWillBeOnField != null
                    && vrpChangedTeam.Pr_LiberoWillBeOnField.Pr_PlayerInfo.Pr_PlayerId != vrlLibero.Pr_PlayerInfo.Pr_PlayerId)
                {
                    return En_ChangeCancelReason.ReverseChangeTwoLiberoOnField;
                }
            }
            return En_ChangeCancelReason.OK;
        }


        // Second, undoing an earlier swap is allowed while the pair has fewer than two history
        // entries between them. After a swap and its undo, which make two entries, this path is
        // closed.
        if (IsReverseChange(vrpPlayerFromId, vrpPlayerToId) && !IsReverseChangeCompleted(vrpPlayerFromId, vrpPlayerToId))
        {
            //here we are letting people to change no matter if the changing Libero is playing 
            return En_ChangeCancelReason.OK;
        }
        else
        {
            // Third, an incoming player with any libero swap in the history is refused, even
            // before the libero rules below are checked.
            if (HasReverseChangeWithLibero(vrpPlayerToId)
                )
            {
                return En_ChangeCancelReason.HasReverseChange;
            }

            if (IsPlayerWaitingForChange(vrpPlayerFromId))
            {
                return En_ChangeCancelReason.PlayerIsWaitingForChange;
            }

            // Libero rules: never libero for libero, no second libero on the court, and the
            // non-libero may not be in the simulated front row. The libero may be neither in the
            // simulated lineup nor in a pending swap. What remains is OK only when the non-libero
            // is in the simulated lineup with an even history count.
            if (vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None || vrlPlayerTo.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_BaseField.None)
            {
                //libero might change only to a "wing" player a player who already played 2 times with libero
                //or to a new libero
                if (vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == vrlPlayerTo.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition)
                {
                    return En_ChangeCancelReason.LiberoForLibero;
                }
                else
                {
                    PlayerScript vrlLibero = vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition != En_BaseField.None ? vrlPlayerTo : vrlPlayerFrom;
                    PlayerScript vrlWingChanging = vrlPlayerFrom.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition != En_BaseField.None ? vrlPlayerFrom : vrlPlayerTo;

                    if (
                        vrpChangedTeam.Pr_LiberoWillBeOnField != null
                        && vrpChangedTeam.Pr_LiberoWillBeOnField.Pr_PlayerInfo.Pr_PlayerId != vrlLibero.Pr_PlayerInfo.Pr_PlayerId
                    )
                    {
                        return En_ChangeCancelReason.TwoLiberoOnField;
                    }
                    if (vrpChangedTeam.Pr_FrontPlayers.Contains(vrlWingChanging))
                    {
                        return En_ChangeCancelReason.LiberoInFront;
                    }
                    if (vrpChangedTeam.Pr_PlayingPlayers.Contains(vrlLibero))
                    {
                        return En_ChangeCancelReason.InvalidChange;
                    }
                    if (IsPlayerWaitingForChange(vrlLibero.Pr_PlayerInfo.Pr_PlayerId))
                    {
                        return En_ChangeCancelReason.InvalidChange;//player already changed within libero back spot where there was jus-t a libero,player who need to be changed is waiting
                    }
                    if (vrpChangedTeam.Pr_PlayingPlayers.Contains(vrlWingChanging))
                    {
                        //waiting for left only case
                        if (!HasWaitingReversChange(vrlWingChanging.Pr_PlayerInfo.Pr_PlayerId))
                        {
                            return En_ChangeCancelReason.OK;
                        }
                        return En_ChangeCancelReason.InvalidChange;
                    }
                    return En_ChangeCancelReason.InvalidChange;
                }
            }
            else
            {
                // Non-libero rules: each player may take part in at most one non-libero swap in
                // the history. Neither player may be pending, and the incoming player may not
                // already be in the simulated lineup.
                if (WasPlayerChangedNotWithLibero(vrpPlayerFromId) || WasPlayerChangedNotWithLibero(vrpPlayerToId))
                {
                    //player already replaced other player which has already replaced other player
                    return En_ChangeCancelReason.PlayerLimitChanges;
                }
                if (
                    IsPlayerWaitingForChange(vrpPlayerFromId) ||
                    IsPlayerWaitingForChange(vrpPlayerToId) ||
                    vrpChangedTeam.Pr_PlayingPlayers.Contains(vrlPlayerTo)
                )
                {
                    return En_ChangeCancelReason.InvalidChange;
                }
            }
            return En_ChangeCancelReason.OK;
        }

    }

    /// <summary>
    /// Check if player is waiting for change/cancelling change
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <returns>Is player waiting</returns>
    public bool IsPlayerWaitingForChange(long vrpPlayerId)
    {
        // Linear scan of the pending list; returns true if the player is on either side of any
        // entry.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// If it's cancel change - we don't take it into any considiration, because we can cancel it whenever we want - it's a job of changes to sort it out for us.
    /// </summary>
    /// <param name="vrpPlayerFromId">player from id</param>
    /// <param name="vrpPlayerToId">player to id</param>
    /// <returns>Status of change</returns>
    private bool IsCancelChange(long vrpPlayerFromId, long vrpPlayerToId)
    {
        // Matches only an entry whose in is vrpPlayerFromId and whose out is vrpPlayerToId, the
        // reverse of the given pair. Callers test both argument orders to catch either direction.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerFromId && vrlChange.Pr_PlayerOut == vrpPlayerToId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cancels the change
    /// </summary>
    /// <param name="vrpPlayerFromId">player from</param>
    /// <param name="vrpPlayerToId">player to</param>
    /// <returns>Has canceled</returns>
    private bool CancelChange(long vrpPlayerFromId, long vrpPlayerToId)
    {
        // Uses the same match as IsCancelChange but removes the entry. The return right after
        // Remove stops the foreach from continuing over the modified list, which would throw.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersToChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerFromId && vrlChange.Pr_PlayerOut == vrpPlayerToId)
            {
                Pr_ChangeInfo.Pr_PlayersToChanges.Remove(vrlChange);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Check for rule two by player 
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <returns>player has already before changed? (we need him to be out for radom time)</returns>
    public bool HasWaitingReversChange(long vrpPlayerId)
    {
        // Counts history entries with the player on either side; an odd count means the player is
        // out of their pre-swap state. Example: A out for B gives 1 (true), and B out for A
        // afterwards gives 2 (false).
        int vrlCounter = 0;
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId)
            {
                vrlCounter++;
            }
        }
        return vrlCounter % 2 == 1;
    }

    /// <summary>
    /// Check if change is backward change - meanign invsersing the change made earlier
    /// </summary>
    /// <param name="vrpPlayerFromId">player from</param>
    /// <param name="vrpPlayerToId">player to</param>
    /// <returns>change is reverse</returns>
    private bool IsReverseChange(long vrpPlayerFromId, long vrpPlayerToId)
    {
        // True if a history swap brought vrpPlayerFromId in for vrpPlayerToId, so the requested
        // swap would undo it.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerFromId && vrlChange.Pr_PlayerOut == vrpPlayerToId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Check the reverse change is after normal change - never before nore never older then current one change
    /// </summary>
    /// <param name="vrpPlayerFromId">player from</param>
    /// <param name="vrpPlayerToId">player to</param>
    /// <returns>is reverse  change completed?</returns>
    private bool IsReverseChangeCompleted(long vrpPlayerFromId, long vrpPlayerToId)
    {
        // Counts history entries between the two players in both directions. Two or more means the
        // pair has already swapped and swapped back.
        int vrlCounter = 0;
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerFromId && vrlChange.Pr_PlayerOut == vrpPlayerToId)
            {
                vrlCounter++;
            }
            else
            {
                if (vrlChange.Pr_PlayerOut == vrpPlayerFromId && vrlChange.Pr_PlayerIn == vrpPlayerToId)
                {
                    vrlCounter++;
                }
            }

        }
        return vrlCounter >= 2;
    }

    /// <summary>
    /// Find Reverse (before) change of player by player in
    /// </summary>
    /// <param name="vrpPlayerIn">player id</param>
    /// <returns>Reverse change</returns>
    public TeamChangePlayerInfoNew FindReverseChangePlayerIn(long vrpPlayerIn)
    {
        // Returns the oldest history entry in which this player came in, or null.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (vrlChange.Pr_PlayerIn == vrpPlayerIn)
            {
                return vrlChange;
            }
        }
        return null;
    }

    /// <summary>
    /// Find Reverse (before) change of player by player id
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <returns>Reverse change</returns>
    public TeamChangePlayerInfoNew FindReverseChangePlayer(long vrpPlayerId)
    {
        //find last changes
        List<TeamChangePlayerInfoNew> vrlCurrentChanges = Pr_ChangeInfo.Pr_PlayersAfterChanges.FindAll((TeamChangePlayerInfoNew vrlChange) => { return vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId; });
        // An even count means the player is back in their original state, so there is nothing to
        // undo.
        if (vrlCurrentChanges == null)
        {
            return null;
        }
        else if (vrlCurrentChanges.Count % 2 == 0)
        {
            return null;
        }

        // Partner ids are toggled in the set, so a partner seen an even number of times cancels
        // out. Example: swaps with B, with B again, then with C leave {C}, and the first history
        // entry involving C is returned. Any result other than exactly one id gives null.
        HashSet<long> vrlIdsOutPlayersFromChange = new HashSet<long>();
        foreach (TeamChangePlayerInfoNew vrlCurrentChange in vrlCurrentChanges)
        {
            long vrlCPID = vrlCurrentChange.Pr_PlayerIn != vrpPlayerId ? vrlCurrentChange.Pr_PlayerIn : vrlCurrentChange.Pr_PlayerOut;
            if (!vrlIdsOutPlayersFromChange.Contains(vrlCPID))
            {
                vrlIdsOutPlayersFromChange.Add(vrlCPID);
            }
            else
            {
                vrlIdsOutPlayersFromChange.Remove(vrlCPID);
            }
        }

        if (vrlIdsOutPlayersFromChange.Count != 1)
        {
            return null;
        }
        long vrlId = vrlIdsOutPlayersFromChange.First();
        return vrlCurrentChanges.Find((TeamChangePlayerInfoNew vrlChange) => { return vrlChange.Pr_PlayerIn == vrlId || vrlChange.Pr_PlayerOut == vrlId; });
    }

    /// <summary>
    /// Find change players in waiting changes
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <returns>Reverse change</returns>
    private TeamChangePlayerInfoNew FindReverseChangePlayerWaiting(long vrpPlayerId)
    {

        // Returns the first pending swap with the player on either side, or null.
        return Pr_ChangeInfo.Pr_PlayersToChanges.Find((TeamChangePlayerInfoNew vrlChange) => { return vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId; });
    }

    /// <summary>
    /// Helping to know if player who changed for non liebro can change for a player (who already changed)
    /// </summary>
    /// <param name="vrpPlayerId">player id</param>
    /// <returns>Was player changed with situation when first change wasn't with libero?(so he can't change cause we don't know if it's for 2 tiem per set or 4 time per set)</returns>
    public bool WasPlayerChangedNotWithLibero(long vrpPlayerId)
    {
        // True if the player took part in any history swap not flagged as a libero swap.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (!vrlChange.Pr_LiberoChange)
            {
                if (vrlChange.Pr_PlayerIn == vrpPlayerId || vrlChange.Pr_PlayerOut == vrpPlayerId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// To check if player has reverse change with libero
    /// </summary>
    /// <param name="vrpPlayerToId">player id</param>
    /// <returns>has reverse change</returns>
    private bool HasReverseChangeWithLibero(long vrpPlayerToId)
    {
        // True if the player took part in any history swap flagged as a libero swap, including the
        // one seeded by SetStartingChanges.
        foreach (TeamChangePlayerInfoNew vrlChange in Pr_ChangeInfo.Pr_PlayersAfterChanges)
        {
            if (vrlChange.Pr_LiberoChange)
            {
                if (vrlChange.Pr_PlayerIn == vrpPlayerToId || vrlChange.Pr_PlayerOut == vrpPlayerToId)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion Support methods


}
