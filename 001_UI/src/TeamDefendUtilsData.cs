using UnityEngine;

/// <summary>
/// Result holder for a closest-player search. Both minimums start at float.MaxValue so the first
/// candidate checked always replaces them.
/// </summary>
public class TeamDefendUtilsData {

    public TeamDefendUtilsData() {
        Pr_MinTime = float.MaxValue;
        Pr_MinDistance = float.MaxValue;
    }

    //player closest to given pos
    public PlayerScript Pr_ClosestPlayer { get; set; }

    //time needed for closest player to get to given pos
    public float Pr_MinTime { get; set; }

    //distance needed for the closest player to get to given pos
    public float Pr_MinDistance { get; set; }

    //closest ball trajectory pos to CLOSEST PLAYER (which is calculated differently than the system defines)
    public BallTrajectoryInfo Pr_ClosestTrajectoryBallInfo { get; set; }
}
