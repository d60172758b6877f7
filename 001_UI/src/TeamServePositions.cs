/*
 * Moves the active players to serving or receiving positions each time
 * Ev_GameServingPreparePositions fires, and counts their arrivals. The team whose TeamID matches
 * the serving id becomes the serving team. Its target positions and serving player come from the
 * current position set. Each moved player is subscribed to its arrival event. When confirmed
 * arrivals reach the expected count, TeamPlayersServingOnPositions fires after 0.3 seconds. Awake
 * subscribes before OnInit sets Pr_Team, so the first prepare event must come after OnInit.
 */
using UnityEngine;

public class TeamServePositions : EventsBase, I_Team {
    public TeamScript Pr_Team { get; internal set; }

    private int Pr_PlayersCountEvents { get; set; }

    private int Pr_PlayersEventsConfirmed { get; set; }

    public bool Pr_IsServingTeam { get; internal set; }

    /// <summary>
    /// Also true before any move, while both counters are still 0.
    /// </summary>
    public bool Pr_IsTeamOnServingPositions {
        get { return Pr_PlayersCountEvents == Pr_PlayersEventsConfirmed; }
    }

    public PlayerScript Pr_ServingPlayer { get; internal set; }

    public void OnInit(TeamScript vrpTeam) {
        Pr_Team = vrpTeam;
    }


    private void Awake() {
        Pr_EventsManager.Ev_GameServingPreparePositions += OnTeamServingPositions;
    }

    private void OnTeamServingPositions(int vrpServingTeam, GameRules vrpGameRules) {
        if (vrpServingTeam == Pr_Team.TeamID) {
            Pr_IsServingTeam = true;
            PositionPlayersToServe();
        }
        else {
            Pr_IsServingTeam = false;
            PositionPlayersToReceiveServe();
        }
    }

    private void PositionPlayersToServe() {
        var lrcPositions = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionForServingTeam();
        Pr_ServingPlayer = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetServingPlayer();
        MovePlayersToPositions(lrcPositions);
    }

    public void PositionPlayersToReceiveServe() {
        var lrcPositions = Pr_Team.Pr_Positions.Pr_CurrentPositionSet.GetPositionsForTeamDefendServe();
        MovePlayersToPositions(lrcPositions);
    }

    /// <summary>
    /// The expected count is the number of filled slots among the first 6. The arrival handler is
    /// removed before being added, so a player is never subscribed twice.
    /// </summary>
    private void MovePlayersToPositions(Vector3[] vrpPositions) {
        Pr_PlayersCountEvents = CountPlayersInTeam();
        Pr_PlayersEventsConfirmed = 0;
        for (int i = 0; i < 6; i++) {
            if (Pr_Team.Pr_CurrentlyPlayingPlayers != null && Pr_Team.Pr_CurrentlyPlayingPlayers.Length - 1 >= i) {
                var liPlayer = Pr_Team.Pr_CurrentlyPlayingPlayers[i];

                if (liPlayer != null) {
                    liPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerGotToPosition;
                    liPlayer.Pr_Movement.StopMovement();
                    liPlayer.Pr_Movement.Pr_CantMove = false;
                    liPlayer.Pr_Movement.Ev_OnPlayerGotToPosition += OnEventPlayerGotToPosition;
                    var lrcMovementType = En_PlayerMovementType.NORMAL;

                    // Players standing beyond x = 7 move with the PLAYER_CHANGE type instead of
                    // NORMAL.
                    if (liPlayer.transform.position.x > 7) {
                        lrcMovementType = En_PlayerMovementType.PLAYER_CHANGE;
                    }

                    // vrpPositions needs an entry at every filled slot index.
                    liPlayer.Pr_Movement.MovePlayerToPosition(vrpPositions[i], lrcMovementType, true, false);


                }
            }
        }
    }

    /// <summary>
    /// Counts non-null entries among the first six slots, the same test that MovePlayersToPositions
    /// uses, so the expected and confirmed counts line up.
    /// </summary>
    private int CountPlayersInTeam() {
        var count = 0;
        for (int i = 0; i < 6; i++) {
            if (Pr_Team.Pr_CurrentlyPlayingPlayers != null && Pr_Team.Pr_CurrentlyPlayingPlayers.Length - 1 >= i && Pr_Team.Pr_CurrentlyPlayingPlayers[i] != null) {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Unsubscribes itself so each move confirms once; the serving-positions event fires after all
    /// moved players are confirmed.
    /// </summary>
    private void OnEventPlayerGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled) {
        // vrpCanceled is not checked, so a cancelled move still counts as a confirmation.
        vrpPlayer.Pr_Movement.Ev_OnPlayerGotToPosition -= OnEventPlayerGotToPosition;
        Pr_PlayersEventsConfirmed++;

        vrpPlayer.Pr_ArrowDrawer.DrawArrowNextPosition(Pr_IsServingTeam);

        if (Pr_IsTeamOnServingPositions) {
            //its more pleasing to hear serving call after players are moved, not when they are stil moving
            InvokeEventDelayed(En_EventsNames.TeamPlayersServingOnPositions, Pr_Team, this, .3f);
        }
    }
}
