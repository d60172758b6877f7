/*
 * Holds this rotation's court layout. Each phase builds six Rect zones, converts them into a
 * Vector3 array and keeps that array in an inherited field, so repeated calls share one array.
 * Slot 5 is the server, both in the serve zones and in GetServingContender. Indices 1, 3, 4 form
 * the front line and 0, 2, 5 the second line. The PositionInMatch lookup and
 * IsPlayerFromSecondLine follow that split.
 */
using UnityEngine;
using Legacy.TeamsAndContenders;
using TeamsAndContenders;

namespace Legacy.TeamsAndContenders {
    public class TeamPositionP3 : TeamPositionBase {
        /// <summary>
        /// Built once and kept in PositionsServe. A non-null field returns at once, so the serving
        /// point stays fixed until the field is cleared.
        /// </summary>
        public override Vector3[] GetPositionForServingTeam() {
            if (PositionsServe != null) return PositionsServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 0, cy: 5, width: 3, height: 3);
            // Front zones 1, 3 and 4 share cy 1, at cx 0, -3.75 and 3.75. Second-line zones 0 and
            // 2 sit at cy 5.
            zones[1] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 5, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -3.75F, cy: 1, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 3.75F, cy: 1, width: 3, height: 3);
            // The 3 by 1 strip at cy 10.5 is the server's area, and here that is index 5.
            zones[5] = CreateCenterOfZoneInPosition(cx: 3, cy: 10.5F, width: 3, height: 1);

            PositionsServe = CreatePositionsFromZones(zones);
            // Swaps slot 5 for the point CreateServingPositionRandom derives from the strip.
            // Running it before CreatePositionsFromZones would lose it.
            PositionsServe[5] = CreateServingPositionRandom(zones[5]);
            return PositionsServe;
        }

        /// <summary>
        /// Cached in PositionsAfterOpponentServe. All six entries come straight from their zones.
        /// </summary>
        public override Vector3[] GetPositionsAfterOpponentServe() {
            if (PositionsAfterOpponentServe != null) return PositionsAfterOpponentServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.75F, cy: 4.1F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -0.75F, cy: 5.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -4.25F, cy: 3.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 3.5F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -2.75F, cy: 4.1F, width: 3, height: 3);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(zones);
        }

        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe() {
            // Returns a fresh six-entry array on each call, with no caching.
            return new[] {ArrowDrawType.ToBottom, ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToBottom, ArrowDrawType.ToLeft};
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe() {
            return new[] {ArrowDrawType.ToRight, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToBottom, ArrowDrawType.ToBottom};
        }

        /// <summary>
        /// Attack layout, cached in PositionsAttack. Index 1 stays near the low cy values at 1.5,
        /// while indices 2 and 5 go up to cy 7.
        /// </summary>
        public override Vector3[] GetPositionsAttack() {
            if (PositionsAttack != null) return PositionsAttack;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.75F, cy: 4.2F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.75F, cy: 7, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -4.25F, cy: 3.4F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 3.8F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 7, width: 3, height: 3);

            return PositionsAttack = CreatePositionsFromZones(zones);
        }

        /// <summary>
        /// Defence layout, cached in PositionsDefend. Front zones 1, 3 and 4 return to cy 1.
        /// </summary>
        public override Vector3[] GetPositionsDefend() {
            if (PositionsDefend != null) return PositionsDefend;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 5.7F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 3, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 5.75F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 1, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 6.25F, width: 3, height: 3);

            return PositionsDefend = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsForTeamDefendServe() {
            if (PositionsDefendServe != null) return PositionsDefendServe;
            // Only a first build reaches this line. Later cached calls leave WasReceivedServe as
            // it is.
            WasReceivedServe = true;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 0.75F, cy: 6.75F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -1, cy: 5.4F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 5.4F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 4.25F, cy: 2.8F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 2.5F, cy: 5.4F, width: 3, height: 3);

            return PositionsDefendServe = CreatePositionsFromZones(zones);
        }

        public override ContenderScript GetServingContender() {
            // Index 5 is the same slot as the serving strip.
            return Team.CurrentlyPlayingPlayers[5];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet() {
            return global::TeamsAndContenders.TeamPosition.Pos3;
        }

        public override bool IsPlayerFromSecondLine(ContenderScript contender) {
            // Gives true for 0, 2 or 5, the set GetPositionIndexSecondLinePlayers returns. Any
            // other result of FindIndexOfPlayer gives false.
            int index = Team.FindIndexOfPlayer(contender);
            return index switch {
                0 => true,
                2 => true,
                5 => true,
                _ => false
            };
        }

        public override int[] GetPositionIndexFrontPlayers() {
            return new[] {1, 3, 4};
        }

        public override int[] GetPositionIndexSecondLinePlayers() {
            return new[] {0, 2, 5};
        }

        public override int GetPositionLiberoShouldBe() {
            // Index 2 is in the second line and maps to BL in the lookup below.
            return 2;
        }

        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position) {
            // Back names map into {0, 2, 5} and front names into {1, 3, 4}. BR gives 5, the
            // server. FL gives 3, whose serve zone is at cx -3.75. Any other value returns -1.
            return position switch {
                PositionInMatch.FL => 3,
                PositionInMatch.FC => 1,
                PositionInMatch.FR => 4,
                PositionInMatch.BR => 5,
                PositionInMatch.BC => 0,
                PositionInMatch.BL => 2,
                _ => -1
            };
        }
    }
}
