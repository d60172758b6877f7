/*
 * Holds the layout for the rotation in which slot 2 serves, slots 1, 2 and 3 form the second line
 * and slots 4, 5 and 0 the front. On first use each position getter converts six hard-coded zones
 * through CreatePositionsFromZones and caches the array in an inherited field, and every later
 * call returns that same instance. The arrow getters are not cached. The index methods all agree
 * on the same serving slot and line split.
 */
using UnityEngine;


public class TeamPositionP5 : TeamPositionBase {
    public override Vector3[] GetPositionForServingTeam () {
        // The zones and the random serve spot are created only on the first call. The cached array
        // is shared by all later callers.
        if ( Pr_PositionsServe != null ) {
            return Pr_PositionsServe;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3f,    1f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -2f,    6.5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 3f,    10.5f,      3f,   1f ),
            CreateCenterOfZoneInPosition ( 0f,    5.5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    1f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    1f,      3f,   3f ),
        };
        
        Pr_PositionsServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        // Slot 2 gets a random position from zone 2, the one zone here with 10.5 as its second
        // argument and 3 and 1 as its last two. It lines up with GetServingPlayer's index 2.
        Pr_PositionsServe [ 2 ] = CreateServingPositionRandom ( zones [ 2 ] );
        
        return Pr_PositionsServe;
    }


    public override Vector3[] GetPositionsAfterOpponentServe () {
        // Cached after the first build. All six slots are used exactly as CreatePositionsFromZones
        // returned them.
        if ( Pr_PositionsAfterOpponentServe != null ) {
            return Pr_PositionsAfterOpponentServe;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4f,   3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0.5f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.25f,   5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0.5f,   4.1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -1f,   3.4f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.75f,    3.4f,    3f,   3f ),
        };
        
        Pr_PositionsAfterOpponentServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAfterOpponentServe;
    }


    public override Vector3[] GetPositionsAttack () {
        if ( Pr_PositionsAttack != null ) {
            return Pr_PositionsAttack;
        }
        
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.5f,   3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0.5f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3f,   5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0.5f,   5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -1f,   3.4f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    3.5f,    3f,   3f ),
        };
        
        Pr_PositionsAttack = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAttack;
    }


    public override Vector3[] GetPositionsDefend () {
        if ( Pr_PositionsDefend != null ) {
            return Pr_PositionsDefend;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.25f,    5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.25f,    5.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    5.9f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.25f,    1f,    3f,   3f ),
        };
        
        Pr_PositionsDefend = CreatePositionsFromZones ( zones, 0.1f, 0.1f );

        return Pr_PositionsDefend;
    }


    /// <summary>
    /// Returns a new six-entry array on every call rather than a cached one.
    /// </summary>
    public override En_ArrowDrawType [] GetDrawTypeForTeamDefendServe () {
        return new [] {
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToBottom,
        };
    }


    public override En_ArrowDrawType [] GetDrawTypeAfterOpponentServe () {
        // The blank line in the initializer is spacing only, and the array still holds six
        // entries.
        return new [] {
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToLeft,
            
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
        };
    }


    public override Vector3[] GetPositionsForTeamDefendServe () {
        if ( Pr_PositionsDefendServe != null ) {
            return Pr_PositionsDefendServe;
        }

        // The flag is set only on the first build. Cached calls return before this line and leave
        // the flag unchanged.
        Pr_WasReceivingServe = true;
        

        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 4f,   4.2f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -2.75f,    4.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.5f,    5.7f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    6.3f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    3f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -2.75f,    5.6f,    3f,   3f ),
        };
        
        Pr_PositionsDefendServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsDefendServe;
    }


    public override PlayerScript GetServingPlayer () {
        // Index 2 is the same slot whose serve position was randomized in
        // GetPositionForServingTeam.
        return Pr_Team.Pr_CurrentlyPlayingPlayers [ 2 ];
    }


    public override En_TeamPosition GetTeamPositionSet () {
        return En_TeamPosition.POS_P5;
    }


    public override bool IsPlayerFromSecondLine ( PlayerScript vrpPlayer ) {
        var viIndexPlayer = Pr_Team.FindIndexOfPlayer( vrpPlayer );

        // Slots 1, 2 and 3 share the single return through stacked case labels, and they match
        // GetPositionIndexSecondLinePlayers. Other indices give false.
        switch( viIndexPlayer ) {
            case 1:
            case 2:
            case 3:
                return true;
        }
            

        return false;
    }


    public override int [] GetPositionIndexFrontPlayers () {
        // The order is 4, 5, 0, not sorted, so callers relying on order get slot 0 last.
        return new [] { 4, 5, 0 };
    }


    public override int [] GetPositionIndexSecondLinePlayers () {
        return new [] { 1, 2, 3 };
    }


    public override int GetPositionLiberoShouldBe () {
        // Slot 2 is both the serving slot and the BR slot in the mapping below.
        return 2;
    }


    public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch ( En_PositionInMatch vrpPosition ) {
        // Front positions use slots 4, 5 and 0 and back positions use 2, 3 and 1, so all six slots
        // are covered once.
        switch ( vrpPosition ) {
            case En_PositionInMatch.FL:
                return 4;
            case En_PositionInMatch.FC:
                return 5;
            case En_PositionInMatch.FR:
                return 0;
            case En_PositionInMatch.BR:
                return 2;
            case En_PositionInMatch.BC:
                return 3;
            case En_PositionInMatch.BL:
                return 1;
        }
        

        // Any other value returns -1, which would throw if used as an array index.
        return -1;
    }
}
