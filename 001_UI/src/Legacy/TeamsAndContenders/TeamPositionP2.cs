/*
 * Holds the fixed court layout for one rotation of a six-player team. Each phase (serving,
 * receiving the serve, after the opponent's serve, attack, defence) gets six Rect zones, which the
 * base class turns into a Vector3 array. That array is stored in an inherited field, so later
 * calls return the same array. Slot 4 is the server, both in the serve zones and in
 * GetServingContender. Indices 1, 2, 3 form the front line and 0, 4, 5 the second line, and the
 * PositionInMatch lookup follows that split.
 */
using UnityEngine;
using Legacy.TeamsAndContenders;
using TeamsAndContenders;

namespace Legacy.TeamsAndContenders {
    public class TeamPositionP2 : TeamPositionBase {
        /// <summary>
        /// Builds the layout on the first call and keeps it in PositionsServe. While that field
        /// stays non-null, the server's point chosen below does not change.
        /// </summary>
        public override Vector3[] GetPositionForServingTeam() {
            if (PositionsServe != null) return PositionsServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: -3, cy: 6.5F, width: 3, height: 3);
            // Front-line zones 1, 2 and 3 all sit at cy 1, the lowest cy here. Second-line zones
            // 0, 5 and 4 sit at cy 6.5, 7 and 10.5.
            zones[1] = CreateCenterOfZoneInPosition(cx: 3, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -3, cy: 1, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            // This is the only 3 by 1 zone, a strip at cy 10.5 that belongs to server index 4.
            zones[4] = CreateCenterOfZoneInPosition(cx: 3, cy: 10.5F, width: 3, height: 1);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 7, width: 3, height: 3);

            PositionsServe = CreatePositionsFromZones(zones);
            // Replaces the server's entry with the value CreateServingPositionRandom gives for the
            // same strip. This must run after CreatePositionsFromZones, which fills the whole
            // array.
            PositionsServe[4] = CreateServingPositionRandom(zones[4]);
            return PositionsServe;
        }

        /// <summary>
        /// Cached in PositionsAfterOpponentServe. Unlike the serve layout, no slot is overwritten
        /// afterwards.
        /// </summary>
        public override Vector3[] GetPositionsAfterOpponentServe() {
            if (PositionsAfterOpponentServe != null) return PositionsAfterOpponentServe;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4, cy: 5, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 0, cy: 3.2F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -4.2F, cy: 3.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 7F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -1.5F, cy: 4.1F, width: 3, height: 3);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(zones);
        }

        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe() {
            // Returns a new six-entry array on every call; unlike the position arrays, it is not
            // cached.
            return new[] {ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToTop, ArrowDrawType.ToBottom, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft};
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe() {
            return new[] {ArrowDrawType.ToBottom, ArrowDrawType.ToBottom, ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToRight, ArrowDrawType.ToTop};
        }

        public override Vector3[] GetPositionsAttack() {
            if (PositionsAttack != null) return PositionsAttack;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 4, cy: 4.1F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 1, cy: 1.5F, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 0, cy: 3.3F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -4.2F, cy: 3.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 3, cy: 7, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: -1, cy: 4.1F, width: 3, height: 3);

            return PositionsAttack = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsDefend() {
            if (PositionsDefend != null) return PositionsDefend;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: 3.5F, cy: 6.1F, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 3, cy: 1, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: 0, cy: 1, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 1, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: -3.5F, cy: 6.2F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 6, width: 3, height: 3);

            return PositionsDefend = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsForTeamDefendServe() {
            if (PositionsDefendServe != null) return PositionsDefendServe;
            // The flag is set only when the layout is first built. A cached return skips this
            // line, so clearing WasReceivedServe alone will not make this method set it again.
            WasReceivedServe = true;

            Rect[] zones = new Rect[6];
            zones[0] = CreateCenterOfZoneInPosition(cx: -4, cy: 7, width: 3, height: 3);
            zones[1] = CreateCenterOfZoneInPosition(cx: 3, cy: 2, width: 3, height: 3);
            zones[2] = CreateCenterOfZoneInPosition(cx: -4, cy: 3.5F, width: 3, height: 3);
            zones[3] = CreateCenterOfZoneInPosition(cx: -2.75F, cy: 5.5F, width: 3, height: 3);
            zones[4] = CreateCenterOfZoneInPosition(cx: 3.25F, cy: 6.25F, width: 3, height: 3);
            zones[5] = CreateCenterOfZoneInPosition(cx: 0, cy: 6, width: 3, height: 3);


            return PositionsDefendServe = CreatePositionsFromZones(zones);
        }

        public override ContenderScript GetServingContender() {
            // Uses the same index 4 as the serving strip, so CurrentlyPlayingPlayers needs at
            // least five entries.
            return Team.CurrentlyPlayingPlayers[4];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet() {
            return global::TeamsAndContenders.TeamPosition.Pos2;
        }

        public override bool IsPlayerFromSecondLine(ContenderScript contender) {
            // Checks the same set that GetPositionIndexSecondLinePlayers returns, {0, 4, 5}. Any
            // other index, including one outside 0 to 5, gives false.
            int index = Team.FindIndexOfPlayer(contender);
            return index switch {
                0 => true,
                4 => true,
                5 => true,
                _ => false
            };
        }

        public override int[] GetPositionIndexFrontPlayers() {
            return new[] {1, 2, 3};
        }

        public override int[] GetPositionIndexSecondLinePlayers() {
            return new[] {0, 4, 5};
        }

        public override int GetPositionLiberoShouldBe() {
            // Index 4 is a second-line slot, and in this rotation it is also the BR and serving
            // index.
            return 4;
        }

        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position) {
            // Back-row names map into {0, 4, 5} and front names into {1, 2, 3}. FL gives 2, whose
            // serve zone lies at cx -3. Any other value returns -1, so callers must check the
            // result before indexing.
            return position switch {
                PositionInMatch.FL => 2,
                PositionInMatch.FC => 3,
                PositionInMatch.FR => 1,
                PositionInMatch.BR => 4,
                PositionInMatch.BC => 5,
                PositionInMatch.BL => 0,
                _ => -1
            };
        }
    }
}
