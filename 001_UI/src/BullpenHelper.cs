/*
 * Computes ground positions on the bullpen beside the court. One method spreads a given number of
 * players in evenly spaced slots along z around one team's bullpen point and shuffles them; the
 * others return fixed anchor points with y left at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using ListExt;

public class BullpenHelper
{
    public static List<Vector3> GetRandomPlayersPositionOnBullpen(bool vrpTeamUp, int vrpCurrentlyPlayingPlayersCount)
    {
        List<Vector3> lrlWorldList = new List<Vector3>(20);

        Vector3 lrlPosition = new Vector3();

        // Slot spacing: with a bullpen height of 10 and 4 players each slot is 2.5 apart.
        float lrlPlayerDistance = MatchConstants.BULLPEN_HEIGHT / vrpCurrentlyPlayingPlayersCount;

        for (int liIt = 0; liIt < vrpCurrentlyPlayingPlayersCount; liIt++)
        {
            lrlPosition.x = Random.Range(MatchConstants.BULLPEN_POINT_X - 0.5f, MatchConstants.BULLPEN_POINT_X);

            float lvlLocationZ = vrpTeamUp ? MatchConstants.BULLPEN_TEAM_UP_POINT_Z : MatchConstants.BULLPEN_TEAM_DOWN_POINT_Z;

            // Slots start half a height before the team's z point, so with height 10 and 4 players
            // the offsets are -5, -2.5, 0 and 2.5. The last slot never reaches the far edge.
            // Reusing one Vector3 is fine because it is a struct and Add stores a copy.
            float lvlLocation = (lvlLocationZ - (MatchConstants.BULLPEN_HEIGHT / 2f) + (liIt * lrlPlayerDistance));
            lrlPosition.z = lvlLocation;

            lrlWorldList.Add(lrlPosition);
        }

        // Shuffle the world list...
        lrlWorldList.Shuffle();

        return lrlWorldList;
    }

    public static Vector3 GetBullpenPosition()
    {
        Vector3 lrlResult = new Vector3();

        lrlResult.x = MatchConstants.BULLPEN_POINT_X;
        lrlResult.z = 0f;

        return lrlResult;
    }

    public static Vector3 GetBullpenTeamUpPosition()
    {
        Vector3 lrlResult = new Vector3();

        lrlResult.x = MatchConstants.BULLPEN_POINT_X;
        lrlResult.z = MatchConstants.BULLPEN_TEAM_UP_POINT_Z;

        return lrlResult;
    }

    public static Vector3 GetBullpenTeamDownPosition()
    {
        Vector3 lrlResult = new Vector3();

        lrlResult.x = MatchConstants.BULLPEN_POINT_X;
        lrlResult.z = MatchConstants.BULLPEN_TEAM_DOWN_POINT_Z;

        return lrlResult;
    }
}
