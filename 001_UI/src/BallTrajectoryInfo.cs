using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object charactersitics for ball trajectory
/// </summary>
public class BallTrajectoryInfo
{
    #region Constructor
    public BallTrajectoryInfo(float vrpTime, Vector3 vrpPosition)
    {
        Pr_Time = vrpTime;
        Pr_Position = vrpPosition;
    }

    #endregion

    #region Properties

    // [float] Time in seconds in which ball will reach target and try catch reach it's position
    public float Pr_Time { get; set; }

    // [Vector3] Position in 3D space
    public Vector3 Pr_Position { get; set; }

    // [bool] Is ball on the opposite side of the net
    public bool Pr_IsBallOnOppositeSideOfNet { get; set; }

    // [bool] Is ball on the ground
    public bool Pr_IsOnGround { get; set; }

    // [float] Time in time.time this position was calculated
    public float Pr_TimeCalculated { get; set; }

    #endregion

    #region Public methods

    public float GetLeftTimeToPosition()
    {
        // Remaining time equals the predicted time minus the time elapsed since the calculation,
        // and can go negative.
        return Pr_Time - (Time.time - Pr_TimeCalculated);
    }

    #endregion

    #region Static methods
    public static BallTrajectoryInfo FindBestTrajectoryForPosition(List<BallTrajectoryInfo> vrpTrajectories, Vector3 vrpPosition)
    {
        float minDistance = float.MaxValue;
        BallTrajectoryInfo best = null;
        BallTrajectoryInfo ground = null;
        // Works on a reversed copy so the caller's list keeps its order. With equal distances the
        // strict comparison keeps the later original entry.
        var descTrajectories = new List<BallTrajectoryInfo>(vrpTrajectories);
        descTrajectories.Reverse();
        foreach (var trajectory in descTrajectories)
        {
            if (trajectory == null)
                continue;

            // Ground points are skipped for the distance test and are only a fallback. After the
            // reversal, the fallback is the earliest ground entry in the original order.
            if (trajectory.Pr_IsOnGround) 
            {
                ground = trajectory;
                continue;
            }
            float distance = Vector3.Distance(trajectory.Pr_Position, vrpPosition);
            if (distance < minDistance)
            {
                best = trajectory;
                minDistance = distance;
            }
        }

        // Returns null if the list holds only null entries or is empty.
        if (best == null)
            return ground;

        return best;
    }

    // Find first trajectory that touches the ground
    public static BallTrajectoryInfo FindTrajectoryGround(List<BallTrajectoryInfo> vrpTrajectories)
    {
        if (vrpTrajectories == null || vrpTrajectories.Count == 0)
            return null;

        // Entries must not be null here, unlike in FindBestTrajectoryForPosition.
        return vrpTrajectories.Find((vrlTrajectory) =>
        {
            bool isOnGround = vrlTrajectory.Pr_IsOnGround;
            return isOnGround;
        });
    }

    public static BallTrajectoryInfo FindTrajectoryNearNet(List<BallTrajectoryInfo> vrpTrajectories)
    {
        if (vrpTrajectories == null || vrpTrajectories.Count == 0)
            return null;

        var result = vrpTrajectories.FindAll((vrlTrajectory) =>
        {
            // The net is taken to lie on the z = 0 plane, within 0.1 units either side.
            bool isCloseToNet = Mathf.Abs(vrlTrajectory.Pr_Position.z) < 0.1f;
            return isCloseToNet;
        });

        if (result == null || result.Count == 0)
            return null;
        else if (result.Count == 1)
            return result[0];
        
        result.Sort(CompareTrajectoriesDistanceToNet);
        return result[0];
    }

    private static int CompareTrajectoriesDistanceToNet(BallTrajectoryInfo vrpTrajectory1, BallTrajectoryInfo vrpTrajectory2)
    {
        // We are calculating distance from x/y plane. 
        // We dont want to consider the height of the positions
        Vector3 firstPos = new Vector3(vrpTrajectory1.Pr_Position.x, vrpTrajectory1.Pr_Position.y, 0f);
        // This distance equals |z|, because only z differs from the projected point.
        float firstDistanceToNet = Vector3.Distance(vrpTrajectory1.Pr_Position, firstPos);

        Vector3 secondPos = new Vector3(vrpTrajectory2.Pr_Position.x, vrpTrajectory2.Pr_Position.y, 0f);
        float secondDistancetToNet = Vector3.Distance(vrpTrajectory2.Pr_Position, secondPos);

        return firstDistanceToNet.CompareTo(secondDistancetToNet);
    }
    #endregion
}
