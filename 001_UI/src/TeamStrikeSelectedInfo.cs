/*
 * Holds one selected strike: the striking player, the supposed target, the pass strength
 * percentage and an optional imitated target and time. Team and second-line status are worked out
 * from the player whenever they are read.
 */
using UnityEngine;

public class TeamStrikeSelectedInfo
{
    public TeamStrikeSelectedInfo(PlayerScript vrpPlayerToStrike, Vector3 vrpSupposedTarget, float vrpPercentPassStrength)
    {
        Pr_SupposedTarget = vrpSupposedTarget;
        Pr_PercentPassStrength = vrpPercentPassStrength;
        Pr_PlayerToStrike = vrpPlayerToStrike;
    }

    /// <summary>
    /// Recomputed on each read from the team's current position set, so it follows position
    /// changes.
    /// </summary>
    public bool Pr_IsFromSecondLine
    {
        get
        {
            return Pr_Team.Pr_Positions.Pr_CurrentPositionSet.IsPlayerFromSecondLine(Pr_PlayerToStrike);
        }
    }

    public PlayerScript Pr_PlayerToStrike { get; set; }

    public Vector3 Pr_SupposedTarget { get; set; }

    public float Pr_PercentPassStrength { get; set; }

    /// <summary>
    /// Nullable, so having no imitated target is distinct from a zero vector.
    /// </summary>
    public Vector3? Pr_ImitatedTarget { get; set; }

    public float Pr_ImitatedTime { get; set; }

    /// <summary>
    /// Derived from Pr_PlayerToStrike, so it throws if no player is set.
    /// </summary>
    public TeamScript Pr_Team
    {
        get { return Pr_PlayerToStrike.Pr_TeamScript; }
    }
}
