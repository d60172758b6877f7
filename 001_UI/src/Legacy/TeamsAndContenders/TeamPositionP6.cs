/*
 * Supplies the court layout for one rotation of a six-player team, reported as TeamPosition.Pos6.
 * It gives target positions for serving, receiving serve, after the opponent's serve, attack and
 * defence, each built from six zones. Index i of every array belongs to slot i of the team's
 * CurrentlyPlayingPlayers. Slot 3 is the server, slots 0, 2 and 5 are the front line, and slots 1,
 * 3 and 4 are the second line. Each position getter builds its array on the first call and stores
 * it in a field. Later calls return that same instance, so anything a caller writes into it is
 * seen by every other caller.
 */
using UnityEngine;
using TeamsAndContenders.Single;

namespace Legacy.TeamsAndContenders
{
    public class TeamPositionP6 : TeamPositionBase
    {
        public override Vector3[] GetPositionForServingTeam()
        {
            // Because the array is cached, the random serving point chosen for slot 3 on the first
            // call is reused by every later call.
            if (PositionsServe != null) return PositionsServe;

            var zones = new Rect[6];

            // Zones are filled out of index order. The array index, not the statement order,
            // decides which player slot receives each zone.
            zones[0] = CreateCenterOfZoneInPosition(new Vector2(0f, 1f), 3f, 3f);
            zones[2] = CreateCenterOfZoneInPosition(new Vector2(3f, 1f), 3f, 3f);

            zones[1] = CreateCenterOfZoneInPosition(new Vector2(0.5f, 5.5f), 3f, 3f);
            // Zone 3 is 3 wide and 1 deep, unlike the 3 by 3 zones used for the other slots. It is
            // the zone the random serving position is drawn from below.
            zones[3] = CreateCenterOfZoneInPosition(new Vector2(3f, 10.5f), 3f, 1f);
            zones[4] = CreateCenterOfZoneInPosition(new Vector2(-3f, 5.5f), 3f, 3f);

            zones[5] = CreateCenterOfZoneInPosition(new Vector2(-3f, 1f), 3f, 3f);

            PositionsServe = CreatePositionsFromZones(zones);
            // This replaces the slot-3 entry that CreatePositionsFromZones produced with a random
            // point inside zone 3. Slot 3 is the contender that GetServingContender returns.
            PositionsServe[3] = CreateServingPositionRandom(zones[3]);

            return PositionsServe;
        }

        public override Vector3[] GetPositionsAfterOpponentServe()
        {
            if (PositionsAfterOpponentServe != null) return PositionsAfterOpponentServe;

            var zones = new Rect[6];

            // This overload takes the centre as two floats rather than a Vector2. The last two
            // arguments are still the zone width and height.
            zones[0] = CreateCenterOfZoneInPosition(4f, 4f, 3f, 3f);
            zones[1] = CreateCenterOfZoneInPosition(1.5f, 1.5f, 3f, 3f);

            zones[4] = CreateCenterOfZoneInPosition(0f, 5f, 3f, 3f);

            zones[2] = CreateCenterOfZoneInPosition(0f, 3.4f, 3f, 3f);
            zones[3] = CreateCenterOfZoneInPosition(-2f, 3.6f, 3f, 3f);
            zones[5] = CreateCenterOfZoneInPosition(-4f, 3.4f, 3f, 3f);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(zones);
        }

        /// <summary>
        /// Each of the six entries belongs to the player slot with the same index. Unlike the
        /// position arrays, this array is rebuilt on every call.
        /// </summary>
        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe()
        {
            return new[]
            {
                ArrowDrawType.ToTop, ArrowDrawType.ToTop, ArrowDrawType.ToBottom,
                ArrowDrawType.ToLeft, ArrowDrawType.ToTop, ArrowDrawType.ToLeft
            };
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe()
        {
            return new[]
            {
                ArrowDrawType.ToRight, ArrowDrawType.ToLeft, ArrowDrawType.ToBottom, ArrowDrawType.ToBottom,
                ArrowDrawType.ToLeft, ArrowDrawType.ToLeft
            };
        }

        public override Vector3[] GetPositionsAttack()
        {
            if (PositionsAttack != null) return PositionsAttack;

            var zones = new Rect[6];

            zones[0] = CreateCenterOfZoneInPosition(new Vector2(3.5f, 3.4f), 3f, 3f);
            zones[2] = CreateCenterOfZoneInPosition(new Vector2(-1f, 3.4f), 3f, 3f);

            zones[1] = CreateCenterOfZoneInPosition(new Vector2(1f, 1f), 3f, 3f);
            zones[3] = CreateCenterOfZoneInPosition(new Vector2(0f, 5f), 3f, 3f);
            zones[4] = CreateCenterOfZoneInPosition(new Vector2(-3.25f, 5.5f), 3f, 3f);
            zones[5] = CreateCenterOfZoneInPosition(new Vector2(-3.5f, 3.6f), 3f, 3f);

            return PositionsAttack = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsDefend()
        {
            if (PositionsDefend != null) return PositionsDefend;

            var zones = new Rect[6];

            zones[0] = CreateCenterOfZoneInPosition(new Vector2(3f, 1f), 3f, 3f);
            zones[2] = CreateCenterOfZoneInPosition(new Vector2(0f, 1f), 3f, 3f);

            zones[1] = CreateCenterOfZoneInPosition(new Vector2(3.25f, 5.5f), 3f, 3f);
            zones[3] = CreateCenterOfZoneInPosition(new Vector2(0f, 5.9f), 3f, 3f);
            zones[4] = CreateCenterOfZoneInPosition(new Vector2(-3.25f, 5.5f), 3f, 3f);


            zones[5] = CreateCenterOfZoneInPosition(new Vector2(-3f, 1f), 3f, 3f);

            return PositionsDefend = CreatePositionsFromZones(zones);
        }

        public override Vector3[] GetPositionsForTeamDefendServe()
        {
            if (PositionsDefendServe != null) return PositionsDefendServe;

            // The flag is set only while the layout is being built. Once the array is cached,
            // later calls return above this line and do not set it again.
            WasReceivedServe = true;

            var zones = new Rect[6];

            zones[0] = CreateCenterOfZoneInPosition(2f, 1.7f, 3f, 3f);
            zones[1] = CreateCenterOfZoneInPosition(0f, 4.2f, 3f, 3f);
            zones[2] = CreateCenterOfZoneInPosition(4f, 3.2f, 3f, 3f);
            zones[3] = CreateCenterOfZoneInPosition(3.2f, 5.75f, 3f, 3f);
            zones[4] = CreateCenterOfZoneInPosition(-0.5f, 6f, 3f, 3f);
            zones[5] = CreateCenterOfZoneInPosition(-3.25f, 5.5f, 3f, 3f);

            return PositionsDefendServe = CreatePositionsFromZones(zones);
        }

        public override ContenderScript GetServingContender()
        {
            // The server is whichever contender sits in slot 3. This matches the randomised
            // serving zone in GetPositionForServingTeam and the BR mapping below.
            return Team.CurrentlyPlayingPlayers[3];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet()
        {
            return global::TeamsAndContenders.TeamPosition.Pos6;
        }

        public override bool IsPlayerFromSecondLine(ContenderScript contender)
        {
            // FindIndexOfPlayer returns -1 for a contender that is not on court. That value
            // matches no case, so such a contender is reported as not second line.
            var index = Team.FindIndexOfPlayer(contender);
            switch (index)
            {
                case 1:
                case 3:
                case 4:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Together with the second-line indexes {3, 1, 4}, these cover all six slots once. That
        /// split agrees with IsPlayerFromSecondLine.
        /// </summary>
        public override int[] GetPositionIndexFrontPlayers()
        {
            return new int[] { 0, 2, 5 };
        }

        public override int[] GetPositionIndexSecondLinePlayers()
        {
            // The order follows BR, BC, BL in GetIndexCurrentlyPlayingPlayerForPositionInMatch:
            // slot 3, then 1, then 4.
            return new int[] { 3, 1, 4 };
        }

        public override int GetPositionLiberoShouldBe()
        {
            // Slot 4 is the BL slot in the mapping below.
            return 4;
        }

        /// <summary>
        /// Maps a court position to its slot in CurrentlyPlayingPlayers. For example, FL gives 5.
        /// Any value outside the six listed positions gives -1.
        /// </summary>
        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position)
        {
            switch (position)
            {
                case PositionInMatch.FL:
                    return 5;
                case PositionInMatch.FC:
                    return 0;
                case PositionInMatch.FR:
                    return 2;
                case PositionInMatch.BR:
                    return 3;
                case PositionInMatch.BC:
                    return 1;
                case PositionInMatch.BL:
                    return 4;
                default:
                    return -1;
            }
        }
    }
}
