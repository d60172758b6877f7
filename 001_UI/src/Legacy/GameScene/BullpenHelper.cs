/*
 * Computes standing spots for one team's players in the bullpen, a strip at x = 8.7 centred on z =
 * 5.35 for the up team or -5.35 for the down team.
 */
using System.Collections.Generic;
using Core.Collections;
using UnityEngine;
using Random = Core.Collections.CollectionsExtension.Random;

namespace Legacy.GameScene
{
    public static class BullpenHelper
    {
        public const float BULLPEN_HEIGHT = 5.5f;
        public const float BULLPEN_POINT_X = 8.7f;
        public const float BULLPEN_TEAM_UP_POINT_Z = 5.35f;
        public const float BULLPEN_TEAM_DOWN_POINT_Z = -5.35f;

        public static readonly Vector3 BullpenPosition = new Vector3(BULLPEN_POINT_X, 0, 0);
        public static readonly Vector3 BullpenTeamUpPosition = new Vector3(BULLPEN_POINT_X, 0, BULLPEN_TEAM_UP_POINT_Z);
        public static readonly Vector3 BullpenTeamDownPosition = new Vector3(BULLPEN_POINT_X, 0, BULLPEN_TEAM_DOWN_POINT_Z);

        /// <summary>
        /// Spots are spaced evenly over a 5.5-unit span around the team's z, with x drawn between
        /// 8.2 and 8.7. E.g. 5 up-team players: step 1.1, z = 2.6, 3.7, 4.8, 5.9, 7.0, stopping one
        /// step short of the span's end. A count of 0 gives an empty list.
        /// </summary>
        public static List<Vector3> GetRandomPlayersPositionOnBullpen(bool teamUp, int currentlyPlayingPlayersCount)
        {
            List<Vector3> positions = new List<Vector3>(20);
            Vector3 currentPosition = new Vector3();
            float heightDelta = BULLPEN_HEIGHT / currentlyPlayingPlayersCount;

            for (var i = 0; i < currentlyPlayingPlayersCount; i++)
            {
                currentPosition.x = Random.Range(BULLPEN_POINT_X - 0.5f, BULLPEN_POINT_X);
                var z = teamUp ? BULLPEN_TEAM_UP_POINT_Z : BULLPEN_TEAM_DOWN_POINT_Z;
                currentPosition.z = (z - BULLPEN_HEIGHT / 2) + i * heightDelta;
                // Vector3 is a struct, so each Add stores a copy and reusing currentPosition
                // leaves earlier entries unchanged.
                positions.Add(currentPosition);
            }

            return positions.Shuffle();
        }
    }
}
