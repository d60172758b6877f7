/*
 * Supplies the layout for the rotation where index 2 serves. Each phase getter builds six Rect
 * zones and converts them through the base class into a Vector3 array. The array is stored in an
 * inherited field, so repeated calls return the same object. Indices 4, 5, 0 form the front line
 * and 1, 2, 3 the second line. The PositionInMatch lookup and IsPlayerFromSecondLine depend on
 * that split.
 */
using UnityEngine;
using Legacy.TeamsAndContenders;
using TeamsAndContenders;

namespace Legacy.TeamsAndContenders {
    public class TeamPositionP5 : TeamPositionBase {
        /// <summary>
        /// Returns the cached PositionsServe when present. Otherwise it builds the array once, so
        /// the server's point is chosen a single time per cache.
        /// </summary>
        public override Vector3[] GetPositionForServingTeam() {
            if (PositionsServe != null) return PositionsServe;

            Rect[] zones = new Rect[6];
            // Front zones 0, 4 and 5 sit at cy 1 with cx 3, -3.5 and 0. Second-line zones 1 and 3
            // sit at cy 6.5 and 5.5.
            zones[0] = CreateCenterOfZoneInPosition(cx: 3, cy: 1, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: -2, cy: 6.5F, width: 3, height: 3);
            // Slot 2 takes the 3 by 1 strip at cy 10.5, the server's area.
            zones[2] = CreateCenterOfZoneInPosition(cx: 3, cy: 10.5F, width: 3, height: 1);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 5.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 1, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);

            PositionsServe = CreatePositionsFromZones(zones);
            // Puts CreateServingPositionRandom's point for the strip into slot 2. It must follow
            // CreatePositionsFromZones, which fills all six slots.
            PositionsServe[2] = CreateServingPositionRandom(zones[2]);
            return PositionsServe;
        }

        /// <summary>
        /// Cached in PositionsAfterOpponentServe, and every entry comes from its own zone.
        /// </summary>
        public override Vector3[] GetPositionsAfterOpponentServe() {
            if (PositionsAfterOpponentServe != null) return PositionsAfterOpponentServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4, cy: 3.5F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 0.5F, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 3.25F, cy: 5, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0.5F, cy: 4.1F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -1, cy: 3.4F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.75F, cy: 3.4F, width: 3, height: 3);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(zones);
        }

        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe() {
            // A fresh six-entry array on every call; nothing caches it.
            return new[] {ArrowDrawType.ToRight, ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToTop, ArrowDrawType.ToBottom};
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe() {
            return new[] {ArrowDrawType.ToLeft, ArrowDrawType.ToRight, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToTop, ArrowDrawType.ToLeft};
        }

        public override Vector3[] GetPositionsAttack() {
            if (PositionsAttack != null) return PositionsAttack;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 3.5F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 0.5f, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3, cy: 5.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0.5F, cy: 5, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -1, cy: 3.4F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 3.5F, width: 3, height: 3);

            return PositionsAttack = CreatePositionsFromZones(zones);
        }

        /// <summary>
        /// Cached in PositionsDefend. Front indices 0, 4 and 5 sit at cy 1, and the second line
        /// sits between cy 5.5 and 5.9.
        /// </summary>
        public override Vector3[] GetPositionsDefend() {
            if (PositionsDefend != null) return PositionsDefend;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3, cy: 1, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 3.25f, cy: 5.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.25F, cy: 5.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 5.9F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.25F, cy: 1, width: 3, height: 3);

            return PositionsDefend = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsForTeamDefendServe() {
            if (PositionsDefendServe != null) return PositionsDefendServe;
            // Runs only on the build path, so later cached calls do not touch WasReceivedServe.
            WasReceivedServe = true;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4, cy: 4.2F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: -2.75F, cy: 4.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 5.7F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 6.3F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 3, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -2.75F, cy: 5.6F, width: 3, height: 3);

            return PositionsDefendServe = CreatePositionsFromZones(zones);
        }

        public override ContenderScript GetServingContender() {
            // Index 2 is the serving slot, the same as the strip in GetPositionForServingTeam.
            return Team.CurrentlyPlayingPlayers[2];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet() {
            return global::TeamsAndContenders.TeamPosition.Pos5;
        }

        public override bool IsPlayerFromSecondLine(ContenderScript contender) {
            int index = Team.FindIndexOfPlayer(contender);
            // The pattern is true only for 1, 2 or 3, the set GetPositionIndexSecondLinePlayers
            // returns.
            return index is 1 or 2 or 3;
        }

        public override int[] GetPositionIndexFrontPlayers() {
            // The listed order is 4, 5, 0, which are FL, FC and FR in the lookup below.
            return new[] {4, 5, 0};
        }

        public override int[] GetPositionIndexSecondLinePlayers() {
            return new[] {1, 2, 3};
        }

        public override int GetPositionLiberoShouldBe() {
            // Index 2 is in the second line and is also BR and the server in this rotation.
            return 2;
        }

        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position) {
            // Back names map into {1, 2, 3} and front names into {4, 5, 0}. FR gives 0, whose
            // serve zone lies at cx 3. Any other value returns -1, so callers must test for it.
            return position switch {
                PositionInMatch.FL => 4,
                PositionInMatch.FC => 5,
                PositionInMatch.FR => 0,
                PositionInMatch.BR => 2,
                PositionInMatch.BC => 3,
                PositionInMatch.BL => 1,
                _ => -1
            };
        }
    }
}
