/*
 * Holds one sampled point of a ball's predicted flight: a position, the time to reach it counted
 * from when it was calculated, and whether the ball is on the ground there. Static searches pick
 * points from a list of these samples. FindBestTrajectoryForPosition returns the airborne point
 * nearest a given position and falls back to a grounded point. FindTrajectoryGround returns the
 * first grounded point, and FindTrajectoryNearNet returns the point closest to the net plane at z
 * = 0.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace Ball
{
    public class BallTrajectoryInfo
    {
        public bool         IsGrounded;
        public float        Time;
        public float        TimeCalculated;
        public float3       Position;

        public BallTrajectoryInfo(float time, float3 position, float currentTime = 0)
        {
            Time                = time;
            Position            = position;
            TimeCalculated      = currentTime;
        }

        public float GetLeftTimeToPosition()
        {
            // Remaining time is the planned Time minus the time elapsed since TimeCalculated. For
            // example, Time 2, calculated at 10 and read at 11.5, gives 0.5. The result goes
            // negative once that moment has passed, and with the default TimeCalculated of 0 all
            // game time since startup counts as elapsed.
            return Time - (UnityEngine.Time.time - TimeCalculated);
        }

        public static BallTrajectoryInfo FindBestTrajectoryForPosition(List<BallTrajectoryInfo> trajectories, float3 position)
        {
            float minDistance               = float.MaxValue;
            BallTrajectoryInfo betterPosition = null;
            BallTrajectoryInfo calculatePosition = null;

            // The list is copied before reversing, so the caller's list keeps its order. Because
            // only a strictly smaller distance replaces the best point, a tie goes to the later
            // point in the original list, and the grounded fallback ends up as the earliest
            // grounded point.
            List<BallTrajectoryInfo> reversedConsideration = new List<BallTrajectoryInfo>(trajectories);
            reversedConsideration.Reverse();

            foreach (var trajectoryInfo in reversedConsideration)
            {
                if (trajectoryInfo == null)
                    continue;

                // if trajectory was calculated for grounded ball, mark it as trajectory to better ground to reach
                if (trajectoryInfo.IsGrounded)
                {
                    calculatePosition = trajectoryInfo;
                    continue;
                }

                // otherwise use calculation to find close point at the trajectory, to position
                float calculatePositionDistance     = math.distance(trajectoryInfo.Position, position);

                if (calculatePositionDistance < minDistance)
                {
                    betterPosition                  = trajectoryInfo;
                    minDistance                     = calculatePositionDistance;
                }
            }

            // When no airborne point was found, the grounded fallback is returned, or null for an
            // empty or all-null list.
            if (betterPosition == null)
                return calculatePosition;

            return  betterPosition;
        }

        public static BallTrajectoryInfo FindTrajectoryGround(List<BallTrajectoryInfo> trajectories)
        {
            if (trajectories == null || trajectories.Count == 0)
                return null;

            return trajectories.Find(t => t.IsGrounded);
        }

        public static BallTrajectoryInfo FindTrajectoryNearNet(List<BallTrajectoryInfo> trajectories)
        {
            if (trajectories == null || trajectories.Count == 0)
                return null;

            List<BallTrajectoryInfo> trajectoriesNearNet = trajectories
                .FindAll(trajectory => Mathf.Abs(trajectory.Position.z) < 0.1f);

            if (trajectoriesNearNet.Count == 0)
                return null;

            if (trajectoriesNearNet.Count == 1)
                return trajectoriesNearNet[0];

            trajectoriesNearNet.Sort(CompareTrajectoriesDistanceToNet);
            return trajectoriesNearNet[0];
        }

        private static int CompareTrajectoriesDistanceToNet(BallTrajectoryInfo trajectory1, BallTrajectoryInfo trajectory2)
        {
            // The distance to the same point with z set to 0 equals |z|, so candidates are ranked
            // by closeness to the net plane; for example, z = -0.02 sorts before z = 0.05.
            float distance1 = math.distance(trajectory1.Position, new float3(trajectory1.Position.x, trajectory1.Position.y, 0));
            float distance2 = math.distance(trajectory2.Position, new float3(trajectory2.Position.x, trajectory2.Position.y, 0));
            return distance1.CompareTo(distance2);
        }
    }
}
