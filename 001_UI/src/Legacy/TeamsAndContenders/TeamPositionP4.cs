/*
 * Provides the court layout for the rotation where index 0 serves. Each phase getter builds six
 * Rect zones and converts them into a Vector3 array. It then caches that array in an inherited
 * field, so the zones are built once and every later call gets the same array. Indices 1, 4, 5 are
 * the front line and 0, 2, 3 the second line. The PositionInMatch lookup, IsPlayerFromSecondLine
 * and the libero index follow that split.
 */
using UnityEngine;
using Legacy.TeamsAndContenders;
using TeamsAndContenders;

namespace Legacy.TeamsAndContenders {
    public class TeamPositionP4 : TeamPositionBase {
        /// <summary>
        /// A cached PositionsServe is returned without rebuilding, which keeps the server's point
        /// stable between calls.
        /// </summary>
        public override Vector3[] GetPositionForServingTeam() {
            if (PositionsServe != null) return PositionsServe;

            Rect[] zones = new Rect[6];
            // Index 0 gets the 3 by 1 strip at cy 10.5, and GetServingContender also returns index
            // 0.
            zones[0] = CreateCenterOfZoneInPosition(cx: 3, cy: 10.5F, width: 3, height: 1);
            // Front zones 1, 4 and 5 share cy 1, at cx -3.5, 0 and 3.5. Second-line zones 2 and 3
            // sit at cy 5.5 and 5.
            zones[1] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 0, cy: 5.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -3, cy: 5, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 1, width: 3, height: 3);

            PositionsServe = CreatePositionsFromZones(zones);
            // Overrides slot 0 with the point CreateServingPositionRandom gives for the strip. It
            // has to follow CreatePositionsFromZones, which writes every slot.
            PositionsServe[0] = CreateServingPositionRandom(zones[0]);
            return PositionsServe;
        }

        /// <summary>
        /// Cached in PositionsAfterOpponentServe, with no slot replaced afterwards.
        /// </summary>
        public override Vector3[] GetPositionsAfterOpponentServe() {
            if (PositionsAfterOpponentServe != null) return PositionsAfterOpponentServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4.2F, cy: 4.1F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 3.25F, cy: 5.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 4.1F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -1, cy: 3.3F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -4.2F, cy: 3.5F, width: 3, height: 3);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(zones);
        }

        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe() {
            // A new array on each call, six entries long like the position arrays.
            return new[] {ArrowDrawType.ToRight, ArrowDrawType.ToTop, ArrowDrawType.ToTop, ArrowDrawType.ToBottom, ArrowDrawType.ToLeft, ArrowDrawType.ToBottom};
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe() {
            return new[] {ArrowDrawType.ToRight, ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft, ArrowDrawType.ToBottom, ArrowDrawType.ToBottom};
        }

        public override Vector3[] GetPositionsAttack() {
            if (PositionsAttack != null) return PositionsAttack;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4, cy: 4.1F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 0.5f, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 5, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 5.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 3.5F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.75F, cy: 3.5F, width: 3, height: 3);

            return PositionsAttack = CreatePositionsFromZones(zones);
        }

        /// <summary>
        /// Cached in PositionsDefend. Front indices 1, 4 and 5 return to cy 1, and the second line
        /// sits near cy 5.3 to 6.
        /// </summary>
        public override Vector3[] GetPositionsDefend() {
            if (PositionsDefend != null) return PositionsDefend;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 5.3F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 2.5F, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 5.8F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 6, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 1, width: 3, height: 3);

            return PositionsDefend = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsForTeamDefendServe() {
            if (PositionsDefendServe != null) return PositionsDefendServe;
            // Set only while building. A second call that returns the cached array does not set it
            // again.
            WasReceivedServe = true;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.75F, cy: 6.2F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: -4.2F, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 2.8F, cy: 5.6F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 6, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -3.3F, cy: 3, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -3.25F, cy: 5.25F, width: 3, height: 3);

            return PositionsDefendServe = CreatePositionsFromZones(zones);
        }

        public override ContenderScript GetServingContender() {
            // Index 0 matches the serving strip, so CurrentlyPlayingPlayers must have at least one
            // entry.
            return Team.CurrentlyPlayingPlayers[0];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet() {
            return global::TeamsAndContenders.TeamPosition.Pos4;
        }

        public override bool IsPlayerFromSecondLine(ContenderScript contender) {
            // True only for 0, 2 or 3, the same set as GetPositionIndexSecondLinePlayers. An index
            // outside 0 to 5 gives false.
            int index = Team.FindIndexOfPlayer(contender);
            return index switch {
                0 => true,
                2 => true,
                3 => true,
                _ => false
            };
        }

        public override int[] GetPositionIndexFrontPlayers() {
            return new[] {1, 4, 5};
        }

        public override int[] GetPositionIndexSecondLinePlayers() {
            return new[] {0, 2, 3};
        }

        public override int GetPositionLiberoShouldBe() {
            // Index 2 is a second-line slot and maps to BC below.
            return 2;
        }

        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position) {
            // Back names map into {0, 2, 3} and front names into {1, 4, 5}. BR gives 0, the
            // server. FL gives 1, whose serve zone is at cx -3.5. Any other value returns -1,
            // which callers must check before using it as an index.
            return position switch {
                PositionInMatch.FL => 1,
                PositionInMatch.FC => 4,
                PositionInMatch.FR => 5,
                PositionInMatch.BR => 0,
                PositionInMatch.BC => 2,
                PositionInMatch.BL => 3,
                _ => -1
            };
        }
    }
}
