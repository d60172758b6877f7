/*
 * Gives the team's layout for the rotation in which slot 5 serves, slots 5, 0 and 2 form the
 * second line and slots 1, 3 and 4 the front. Each position getter fills six hard-coded zones,
 * converts them once through CreatePositionsFromZones, caches the result in an inherited field and
 * hands back that cached array afterwards. The arrow getters instead build a new array on every
 * call. The serving player, the second-line test, the front and back slot lists, the libero slot
 * and the match-position mapping all use the same slot split.
 */
using UnityEngine;


public class TeamPositionP3 : TeamPositionBase {
    public override Vector3[] GetPositionForServingTeam () {
        // The zones and the random serve spot are built only on the first call. Every later call
        // returns the same cached array instance.
        if ( Pr_PositionsServe != null ) {
            return Pr_PositionsServe;
        }
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 0f,    5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.75f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3.75f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3f,    10.5f,    3f,   1f ),
        };
        
        Pr_PositionsServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        // Slot 5 is overwritten with a random position from zone 5, the only zone in this file
        // with a second argument of 10.5 and last arguments of 3 and 1. It is the same slot
        // GetServingPlayer reads.
        Pr_PositionsServe [ 5 ] = CreateServingPositionRandom ( zones [ 5 ] );

        return Pr_PositionsServe;
    }


    public override Vector3[] GetPositionsAfterOpponentServe () {
        // After the first call the cached array is returned as is. No slot is replaced here, so
        // all six positions come from CreatePositionsFromZones.
        if ( Pr_PositionsAfterOpponentServe != null ) {
            return Pr_PositionsAfterOpponentServe;
        }
        

        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.75f,    4.1f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( 1f,    1.5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -0.75f,    5.5f,      3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.25f,    3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    3.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -2.75f,    4.1f,    3f,   3f ),
        };
        
        Pr_PositionsAfterOpponentServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsAfterOpponentServe;
    }


    /// <summary>
    /// Returns a new six-entry array per call, so callers may change it without affecting other
    /// callers.
    /// </summary>
    public override En_ArrowDrawType [] GetDrawTypeForTeamDefendServe () {
        return new [] {
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToTop,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToLeft,
        };
    }


    public override En_ArrowDrawType [] GetDrawTypeAfterOpponentServe () {
        return new [] {
            En_ArrowDrawType.ToRight,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToLeft,
            En_ArrowDrawType.ToBottom,
            En_ArrowDrawType.ToBottom,
        };
    }


    public override Vector3[] GetPositionsAttack () {
        // Cached like the other layouts, and every slot is left as CreatePositionsFromZones
        // produced it.
        if ( Pr_PositionsAttack != null ) {
            return Pr_PositionsAttack;
        }
        

        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.75f,   4.2f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 1f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.75f,    7f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -4.25f,    3.4f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    3.8f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    7f,    3f,   3f ),
        };
        
        Pr_PositionsAttack = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        
        
        return Pr_PositionsAttack;
    }


    public override Vector3[] GetPositionsDefend () {
        if ( Pr_PositionsDefend != null ) {
            return Pr_PositionsDefend;
        }
        

        Rect[] zones = {
            CreateCenterOfZoneInPosition ( 3.5f,    5.7f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 3f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    5.75f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( -3.5f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    1f,    3f,   3f ),
            CreateCenterOfZoneInPosition ( 0f,    6.25f,    3f,   3f ),
        };
        
        Pr_PositionsDefend = CreatePositionsFromZones ( zones, 0.1f, 0.1f );

        return Pr_PositionsDefend;
    }


    public override Vector3[] GetPositionsForTeamDefendServe () {
        if ( Pr_PositionsDefendServe != null ) {
            return Pr_PositionsDefendServe;
        }

        // The flag is only set while this layout is first computed. Cached calls return before
        // reaching it.
        Pr_WasReceivingServe = true;
        
        Rect[] zones = {
            CreateCenterOfZoneInPosition (  0.75f,    6.75f,    3f,   3f ),
            CreateCenterOfZoneInPosition (   1f,    1.5f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -1,    5.4f,    3f,   3f ),
            CreateCenterOfZoneInPosition (  -3.5f,    5.4f,    3f,   3f ),
            CreateCenterOfZoneInPosition (   4.25f,    2.8f,    3f,   3f ),
            CreateCenterOfZoneInPosition (   2.5f,    5.4f,    3f,   3f ),
        };
        
        Pr_PositionsDefendServe = CreatePositionsFromZones ( zones, 0.1f, 0.1f );
        
        return Pr_PositionsDefendServe;
    }


    public override PlayerScript GetServingPlayer () {
        // Reads index 5, so Pr_CurrentlyPlayingPlayers needs all six entries filled.
        return Pr_Team.Pr_CurrentlyPlayingPlayers [ 5 ];
    }


    public override En_TeamPosition GetTeamPositionSet () {
        return En_TeamPosition.POS_P3;
    }


    public override bool IsPlayerFromSecondLine ( PlayerScript vrpPlayer ) {
        int viIndexPlayer = Pr_Team.FindIndexOfPlayer( vrpPlayer );

        // These three slots are the same ones GetPositionIndexSecondLinePlayers lists. Any other
        // index returns false.
        if ( viIndexPlayer == 5 || viIndexPlayer == 0 || viIndexPlayer == 2 ) {
            return true;
        }

        return false;
    }


    public override int [] GetPositionIndexFrontPlayers () {
        return new [] { 1, 3, 4 };
    }


    public override int [] GetPositionIndexSecondLinePlayers () {
        // The serving slot 5 comes first, so a caller that reads this list in order sees 5, 0, 2
        // rather than sorted indices.
        return new [] { 5, 0, 2 };
    }


    public override int GetPositionLiberoShouldBe () {
        // Slot 2 is the one the mapping below assigns to BL, not the serving slot 5.
        return 2;
    }


    public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch ( En_PositionInMatch vrpPosition ) {
        // For example, FC maps to slot 1 and BL to slot 2. Together the six cases cover slots 0 to
        // 5 once each.
        switch ( vrpPosition ) {
            case En_PositionInMatch.FL:
                return 3;
            case En_PositionInMatch.FC:
                return 1;
            case En_PositionInMatch.FR:
                return 4;
            case En_PositionInMatch.BR:
                return 5;
            case En_PositionInMatch.BC:
                return 0;
            case En_PositionInMatch.BL:
                return 2;
        }

        // An unhandled value gives -1, which is not a valid array index.
        return -1;
    }
}
