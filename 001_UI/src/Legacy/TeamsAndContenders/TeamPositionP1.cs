/*
 * Gives one rotation's court layout for a team, indexed by currently playing player (0–5). Each
 * layout getter fills six Rects by player index, converts them through the base class, and caches
 * the result in a base field, so later calls return the same array. Arrow-direction getters return
 * new arrays each call. Index 1 is both the server and a back-row player. Front indices are 2, 3
 * and 0; back-row indices are 1, 4 and 5.
 */
using TeamsAndContenders;
using Legacy.TeamsAndContenders;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamPositionP1 : TeamPositionBase
    {
        /// <summary>
        /// Cached after the first call. Player 1 gets a deep 3×1 zone at depth 10.5, and its point
        /// is replaced by a random spot inside that zone. The random spot is drawn only once and
        /// then reused from the cache.
        /// </summary>
        public override Vector3[] GetPositionForServingTeam()
        {
            if (PositionsServe != null)
            {
                return PositionsServe;
            }

            var rects = new Rect[6];

            // Rects are assigned by player index rather than in array order, so the gaps between
            // assignments are deliberate.
            rects[0] = CreateCenterOfZoneInPosition(new Vector2(-3f, 1.5f), 3.0f, 3.0f);
            rects[2] = CreateCenterOfZoneInPosition(new Vector2(0f, 1.5f), 3.0f, 3.0f);
            rects[1] = CreateCenterOfZoneInPosition(new Vector2(3f, 10.5f), 3.0f, 1.0f);
            rects[3] = CreateCenterOfZoneInPosition(new Vector2(3f, 1.5f), 3.0f, 3.0f);
            rects[4] = CreateCenterOfZoneInPosition(new Vector2(0f, 4.5f), 3.0f, 3.0f);
            rects[5] = CreateCenterOfZoneInPosition(new Vector2(-3f, 4.5f), 3.0f, 3.0f);

            PositionsServe = CreatePositionsFromZones(rects);
            PositionsServe[1] = CreateServingPositionRandom(rects[1]);

            return PositionsServe;
        }

        /// <summary>
        /// Reception layout, built once and kept in PositionsAfterOpponentServe by the combined
        /// assign-and-return.
        /// </summary>
        public override Vector3[] GetPositionsAfterOpponentServe()
        {
            if (PositionsAfterOpponentServe != null)
            {
                return PositionsAfterOpponentServe;
            }

            var rects = new Rect[6];
            rects[0] = CreateCenterOfZoneInPosition(new Vector2(-4.5f, 4.5f), 3.0f, 3.0f);
            rects[1] = CreateCenterOfZoneInPosition(new Vector2(1f, 1.5f), 3.0f, 3.0f);
            rects[2] = CreateCenterOfZoneInPosition(new Vector2(-1.5f, 3.4f), 3.0f, 3.0f);
            rects[3] = CreateCenterOfZoneInPosition(new Vector2(4.25f, 3.7f), 3.0f, 3.0f);
            rects[4] = CreateCenterOfZoneInPosition(new Vector2(0f, 8f), 3.0f, 3.0f);
            rects[5] = CreateCenterOfZoneInPosition(new Vector2(0f, 3.9f), 3.0f, 3.0f);

            return PositionsAfterOpponentServe = CreatePositionsFromZones(rects);
        }

        /// <summary>
        /// Six direction entries are built fresh on every call; unlike the position arrays, nothing
        /// here is cached.
        /// </summary>
        public override ArrowDrawType[] GetDrawTypeForTeamDefendServe()
        {
            return new ArrowDrawType[] { ArrowDrawType.ToBottom, ArrowDrawType.ToRight, ArrowDrawType.ToLeft,
                                         ArrowDrawType.ToTop, ArrowDrawType.ToTop, ArrowDrawType.ToTop};
        }

        public override ArrowDrawType[] GetDrawTypeAfterOpponentServe()
        {
            return new ArrowDrawType[] { ArrowDrawType.ToTop, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft,
                                         ArrowDrawType.ToRight, ArrowDrawType.ToLeft, ArrowDrawType.ToLeft};
        }

        /// <summary>
        /// Attack layout: front players 0 and 3 stand wide at ±4 and back-row players 4 and 5 stand
        /// deeper. Built once, then cached.
        /// </summary>
        public override Vector3[] GetPositionsAttack()
        {
            if (PositionsAttack != null)
            {
                return PositionsAttack;
            }

            var rects = new Rect[6];
            rects[0] = CreateCenterOfZoneInPosition(new Vector2(4f, 3.5f), 3.0f, 3.0f);
            rects[1] = CreateCenterOfZoneInPosition(new Vector2(1f, 1.5f), 3.0f, 3.0f);
            rects[2] = CreateCenterOfZoneInPosition(new Vector2(-1f, 3.6f), 3.0f, 3.0f);
            rects[3] = CreateCenterOfZoneInPosition(new Vector2(-4f, 3.5f), 3.0f, 3.0f);
            rects[5] = CreateCenterOfZoneInPosition(new Vector2(0f, 5.5f), 3.0f, 3.0f);
            rects[4] = CreateCenterOfZoneInPosition(new Vector2(-2.75f, 6.5f), 3.0f, 3.0f);

            return PositionsAttack = CreatePositionsFromZones(rects);
        }

        /// <summary>
        /// Defence layout: players 0, 2 and 3 stand at depth 1 and the back row at 6.5–7.5. Built
        /// once, then cached.
        /// </summary>
        public override Vector3[] GetPositionsDefend()
        {
            if (PositionsDefend != null)
            {
                return PositionsDefend;
            }

            var rects = new Rect[6];
            rects[0] = CreateCenterOfZoneInPosition(new Vector2(4f, 1f), 3.0f, 3.0f);
            rects[1] = CreateCenterOfZoneInPosition(new Vector2(3f, 6.5f), 3.0f, 3.0f);
            rects[2] = CreateCenterOfZoneInPosition(new Vector2(-1f, 1f), 3.0f, 3.0f);
            rects[3] = CreateCenterOfZoneInPosition(new Vector2(-4f, 1f), 3.0f, 3.0f);
            rects[5] = CreateCenterOfZoneInPosition(new Vector2(0f, 6.5f), 3.0f, 3.0f);
            rects[4] = CreateCenterOfZoneInPosition(new Vector2(-3f, 7.5f), 3.0f, 3.0f);

            return PositionsDefend = CreatePositionsFromZones(rects);
        }

        /// <summary>
        /// WasReceivedServe is set only when this layout is first built. Calls served from the
        /// cache leave it alone.
        /// </summary>
        public override Vector3[] GetPositionsForTeamDefendServe()
        {
            if (PositionsDefendServe != null)
            {
                return PositionsDefendServe;
            }

            WasReceivedServe = true;

            var rects = new Rect[6];
            rects[0] = CreateCenterOfZoneInPosition(new Vector2(-4f, 5f), 3.0f, 3.0f);
            rects[1] = CreateCenterOfZoneInPosition(new Vector2(4f, 7.5f), 3.0f, 3.0f);
            rects[2] = CreateCenterOfZoneInPosition(new Vector2(-1.5f, 3.5f), 3.0f, 3.0f);
            rects[3] = CreateCenterOfZoneInPosition(new Vector2(2.5f, 5.25f), 3.0f, 3.0f);
            rects[4] = CreateCenterOfZoneInPosition(new Vector2(0f, 7.5f), 3.0f, 3.0f);
            rects[5] = CreateCenterOfZoneInPosition(new Vector2(-3f, 6.5f), 3.0f, 3.0f);

            return PositionsDefendServe = CreatePositionsFromZones(rects);
        }

        /// <summary>
        /// Index 1 matches the deep serving zone built in GetPositionForServingTeam.
        /// </summary>
        public override ContenderScript GetServingContender()
        {
            return Team.CurrentlyPlayingPlayers[1];
        }

        public override global::TeamsAndContenders.TeamPosition GetTeamPositionSet()
        {
            return global::TeamsAndContenders.TeamPosition.Pos1;
        }

        /// <summary>
        /// Back-row status follows the player's index in the team. Any other index, including one
        /// FindIndexOfPlayer cannot match, counts as front row.
        /// </summary>
        public override bool IsPlayerFromSecondLine(ContenderScript contender)
        {
            var indexOfContender = Team.FindIndexOfPlayer(contender);

            switch (indexOfContender)
            {
                case 1:
                case 4:
                case 5:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Front-row indices, with 0 last.
        /// </summary>
        public override int[] GetPositionIndexFrontPlayers()
        {
            return new int[] { 2, 3, 0 };
        }

        public override int[] GetPositionIndexSecondLinePlayers()
        {
            return new int[] { 1, 4, 5 };
        }

        /// <summary>
        /// The libero is expected at player index 4, one of the back-row indices.
        /// </summary>
        public override int GetPositionLiberoShouldBe()
        {
            return 4;
        }

        /// <summary>
        /// Maps a court spot to a player index for this rotation; for example, FC gives 2 and BL
        /// gives 5. Any value not listed returns −1.
        /// </summary>
        public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(PositionInMatch position)
        {
            switch (position)
            {

                case PositionInMatch.FL:
                    return 0;
                case PositionInMatch.FC:
                    return 2;
                case PositionInMatch.FR:
                    return 3;

                case PositionInMatch.BR:
                    return 1;
                case PositionInMatch.BC:
                    return 4;
                case PositionInMatch.BL:
                    return 5;
            }

            return -1;
        }
    }
}
