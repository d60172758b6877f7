/*
 * Supplies one team's court layout for a single rotation: cached player positions for serving,
 * receiving a serve, play after the opponent's serve, attack and defence, plus arrow directions
 * and slot indices into Pr_Team.Pr_CurrentlyPlayingPlayers. Each position getter builds six
 * hard-coded zones, turns them into positions once through CreatePositionsFromZones, stores the
 * result in an inherited field and returns that same array on every later call. Here slot 4
 * serves, slots 0, 4 and 5 form the second line and slots 1, 2 and 3 the front, and every index
 * method below keeps to that split.
 */
using UnityEngine;


public class TeamPositionP2 : TeamPositionBase {
    public override Vector3[] GetPositionForServingTeam () {
        // The null check means the zones and the random serve spot are computed only on the first
        // call. Later calls return the same array instance, so a caller that edits its elements
        // changes what every later caller sees.
        if ( Pr_PositionsServe != null ) {
            return Pr_PositionsServe;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( -3f,    6.5f,   3f,   3f ),
            CreateCenterOfZoneInPosition (  3f,    1f,     3f,   3f ),
            CreateCenterOfZoneInPosition ( -3f,    1f,     3f,   3f ),
            CreateCenterOfZoneInPosition (  0f,    1f,     3f,   3f ),
            CreateCenterOfZoneInPosition (  3f,    10.5f,  3f,   1f ),
            CreateCenterOfZoneInPosition (  0f,    7f,     3f,   3f ),
        };
        
        Pr_PositionsServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        // Slot 4 is overwritten with a position from CreateServingPositionRandom on zone 4. That
        // is the one zone whose last two arguments are 3 and 1 rather than 3 and 3, and its second
        // argument, 10.5, is the largest in the file. The slot matches the player GetServingPlayer
        // returns.
        Pr_PositionsServe [ 4 ] = CreateServingPositionRandom ( zones [ 4 ] );
        
        return Pr_PositionsServe;
    }


    public override Vector3[] GetPositionsAfterOpponentServe () {
        // Uses the same one-time caching as the serve layout, but no slot is replaced afterwards,
        // so all six positions come straight from CreatePositionsFromZones.
        if ( Pr_PositionsAfterOpponentServe != null ) {
            return Pr_PositionsAfterOpponentServe;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4f,    5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 1f,    1f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    3.2f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.2f,    3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.5f,    7f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -1.5f,    4.1f,    3f,   3f ),
        };
        
        Pr_PositionsAfterOpponentServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAfterOpponentServe;
    }


    public override Vector3[] GetPositionsAttack () {
        if ( Pr_PositionsAttack != null ) {
            return Pr_PositionsAttack;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4f,    4.1f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 1f,    1.5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    3.3f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.2f,    3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3f,    7f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -1f,    4.1f,    3f,   3f ),
        };
        
        Pr_PositionsAttack = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAttack;
    }


    public override Vector3[] GetPositionsDefend () {
        if ( Pr_PositionsDefend != null ) {
            return Pr_PositionsDefend;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition (  3.5f,    6.1f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  3f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  0f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -3.5f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -3.5f,    6.2f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  0f,    6f,    3f,   3f ),
        };
        
        Pr_PositionsDefend = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsDefend;
    }


    /// <summary>
    /// Builds a new array on each call rather than caching it. It has six entries, the same count
    /// as the position arrays.
    /// </summary>
    public override En_ArrowDrawType[] GetDrawTypeForTeamDefendServe () {
        return new [] {
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToBottom,
            
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
        };
    }


    public override En_ArrowDrawType[] GetDrawTypeAfterOpponentServe () {
        return new [] {
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
            
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToTop,
        };
    }


    public override Vector3[] GetPositionsForTeamDefendServe () {
        if ( Pr_PositionsDefendServe != null ) {
            return Pr_PositionsDefendServe;
        }

        // The flag is set only when this layout is first built. Once Pr_PositionsDefendServe is
        // cached, the early return skips this line, so later calls leave the flag as it is.
        Pr_WasReceivingServe = true;
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( -4f,    7f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  3f,    2f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -4f,    3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -2.75f,    5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  3.25f,    6.25f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  0f,    6f,    3f,   3f ),
        };
        
        Pr_PositionsDefendServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsDefendServe;
    }


    public override PlayerScript GetServingPlayer () {
        // Reads index 4, the same slot whose serve position was randomized, so
        // Pr_CurrentlyPlayingPlayers must hold at least five entries.
        return Pr_Team.Pr_CurrentlyPlayingPlayers [ 4 ];
    }


    public override En_TeamPosition GetTeamPositionSet () {
        return En_TeamPosition.POS_P2;
    }


    public override bool IsPlayerFromSecondLine ( PlayerScript vrpPlayer ) {
        int viIndexPlayer = Pr_Team.FindIndexOfPlayer( vrpPlayer );

        // Membership is decided by slot index alone. Slots 0, 4 and 5 match
        // GetPositionIndexSecondLinePlayers, and any other index returns false.
        if ( viIndexPlayer == 4 || viIndexPlayer == 0 || viIndexPlayer == 5 ) {
            return true;
        }

        return false;
    }


    public override int [] GetPositionIndexFrontPlayers () {
        return new [] { 1, 2, 3 };
    }


    public override int [] GetPositionIndexSecondLinePlayers () {
        return new [] { 0, 4, 5 };
    }


    /// <summary>
    /// Slot 4 is also the serving slot and the one the mapping below gives for BR.
    /// </summary>
    public override int GetPositionLiberoShouldBe () {
        return 4;
    }


    public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch ( En_PositionInMatch vrpPosition ) {
        // Front positions map to slots 2, 3 and 1 and back positions to 4, 5 and 0, so each of the
        // six slots is used exactly once.
        switch ( vrpPosition ) {
            case En_PositionInMatch.FL:
                return 2;
            case En_PositionInMatch.FC:
                return 3;
            case En_PositionInMatch.FR:
                return 1;
            case En_PositionInMatch.BR:
                return 4;
            case En_PositionInMatch.BC:
                return 5;
            case En_PositionInMatch.BL:
                return 0;
        }

        // Any value outside the six handled cases yields -1, and indexing an array with it would
        // throw.
        return -1;
    }
}
