/*
 * Describes the rotation in which slot 0 serves, slots 0, 2 and 3 form the second line and slots
 * 1, 4 and 5 the front. Position getters turn six hard-coded zones into positions through
 * CreatePositionsFromZones on their first call, keep them in inherited fields and return the
 * cached arrays from then on. Arrow getters build new six-entry arrays per call. The serving
 * player, the second-line check, the slot lists, the libero slot and the match-position mapping
 * all follow the same slot split.
 */
using UnityEngine;


public class TeamPositionP4 : TeamPositionBase {
    public override Vector3[] GetPositionForServingTeam () {
        // The serve layout is computed once. Later calls skip the zone list and return the cached
        // array.
        if ( Pr_PositionsServe != null ) {
            return Pr_PositionsServe;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3f,     10.5f,   3f,   1f ),
            CreateCenterOfZoneInPosition (  -3.5f,    1f,   3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3f,    5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.5f,    1f,    3f,   3f ),
        };
        
        Pr_PositionsServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        // Zone 0, listed first here, is the serve zone: second argument 10.5, last arguments 3 and
        // 1. Slot 0 of the result is replaced by a random point from it, matching
        // GetServingPlayer's index 0.
        Pr_PositionsServe [ 0 ] = CreateServingPositionRandom ( zones [ 0 ] );
        
        return Pr_PositionsServe;
    }


    public override Vector3[] GetPositionsAfterOpponentServe () {
        // Returns the cached array when present. Otherwise all six slots come from
        // CreatePositionsFromZones with nothing overwritten.
        if ( Pr_PositionsAfterOpponentServe != null ) {
            return Pr_PositionsAfterOpponentServe;
        }


        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4.2f,   4.1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 1f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.25f,    5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,   4.1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -1f,   3.3f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.2f,    3.5f,    3f,   3f ),
        };
        
        Pr_PositionsAfterOpponentServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAfterOpponentServe;
    }


    public override Vector3[] GetPositionsAttack () {
        if ( Pr_PositionsAttack != null ) {
            return Pr_PositionsAttack;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4f,   4.1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0.5f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,   5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,   5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,   3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.75f,    3.5f,    3f,   3f ),
        };
        
        Pr_PositionsAttack = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAttack;
    }


    public override Vector3[] GetPositionsDefend () {
        if ( Pr_PositionsDefend != null ) {
            return Pr_PositionsDefend;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.5f,   5.3f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 2.5f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,   5.8f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,   6f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,   1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    1f,    3f,   3f ),
        };
        
        Pr_PositionsDefend = CreatePositionsFromZones ( zones, 0.1f, 0.1f );

        return Pr_PositionsDefend;
    }


    /// <summary>
    /// Creates a new array each call with six entries. The blank line inside the initializer does
    /// not change that count.
    /// </summary>
    public override En_ArrowDrawType [] GetDrawTypeForTeamDefendServe () {
        return new [] {
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToBottom,
            
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToBottom,
        };
    }


    public override En_ArrowDrawType [] GetDrawTypeAfterOpponentServe () {
        return new [] {
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
            
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToBottom,
        };
    }


    public override Vector3[] GetPositionsForTeamDefendServe () {
        if ( Pr_PositionsDefendServe != null ) {
            return Pr_PositionsDefendServe;
        }

        // Set only on the first, uncached call. Once Pr_PositionsDefendServe exists, the method
        // returns before this line.
        Pr_WasReceivingServe = true;
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.75f,    6.2f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.2f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 2.8f,    5.6f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    6f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.3f,    3f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.25f,    5.25f,    3f,   3f ),
        };
        
        Pr_PositionsDefendServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsDefendServe;
    }


    public override PlayerScript GetServingPlayer () {
        // Index 0 is the same slot whose serve position was randomized above.
        return Pr_Team.Pr_CurrentlyPlayingPlayers [ 0 ];
    }


    public override En_TeamPosition GetTeamPositionSet () {
        return En_TeamPosition.POS_P4;
    }


    public override bool IsPlayerFromSecondLine ( PlayerScript vrpPlayer ) {
        var viIndexPlayer = Pr_Team.FindIndexOfPlayer( vrpPlayer );

        // The stacked case labels share one return, so slots 0, 2 and 3 give true, matching
        // GetPositionIndexSecondLinePlayers. Every other index falls through to false.
        switch( viIndexPlayer ) {
            case 0:
            case 2:
            case 3:
                return true;
        }

        return false;
    }


    public override int [] GetPositionIndexFrontPlayers () {
        // The front slots are the three not in the second-line list, so each of the six slots is
        // in exactly one list.
        return new [] { 1, 4, 5 };
    }


    public override int [] GetPositionIndexSecondLinePlayers () {
        return new [] { 0, 2, 3 };
    }


    public override int GetPositionLiberoShouldBe () {
        // Slot 2 is the one mapped to BC below, not the serving slot 0.
        return 2;
    }


    public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch ( En_PositionInMatch vrpPosition ) {
        // FL, FC and FR go to front slots 1, 4 and 5. BR, BC and BL go to second-line slots 0, 2
        // and 3.
        switch ( vrpPosition ) {
            case En_PositionInMatch.FL:
                return 1;
            case En_PositionInMatch.FC:
                return 4;
            case En_PositionInMatch.FR:
                return 5;
            case En_PositionInMatch.BR:
                return 0;
            case En_PositionInMatch.BC:
                return 2;
            case En_PositionInMatch.BL:
                return 3;
        }

        // Values outside the six cases return -1, so callers must check before indexing with it.
        return -1;
    }
}
