/*
 * Holds the details of one ball touch in settable properties. It also provides two static helpers:
 * one maps a pass time to a 0..1 strength, and the other decides whether a touch differs from the
 * previous one for judging.
 */
using UnityEngine;

/// <summary>
/// Player touched ball info.
/// </summary>
public class PlayerTouchedBallInfo {

    public PlayerTouchedBallInfo()
    {
    }

    public En_PlayerTouchType Pr_TouchType
    {
        get;
        set;
    }


    public bool Pr_IsTrickStrike
    {
        get;
        set;
    }

    public Vector3 Pr_TargetPostion
    {
        get;
        set;
    }

    public PlayerScript Pr_PlayerTouched
    {
        get;
        set;
    }

    public float Pr_TargetTime
    {
        get;
        set;
    }

    public bool Pr_WasForceOverflow
    {
        get;
        set;
    }

    public Vector3 Pr_BallVelocity
    {
        get;
        set;
    }

    public int Pr_TeamTouchCount
    {
        get;
        set;
    }

    public Vector3 Pr_SupposedTarget
    {
        get;
        set;
    }

    public float Pr_SupposedTargetTime
    {
        get;
        set;
    }

    public bool Pr_ShoudnotGoToBall
    {
        get;
        set;
    }

    public bool Pr_ForceShoudnotGoToBall
    {
        get;
        set;
    }

    public float Pr_PercentAccuracy
    {
        get;
        set;
    }

    public float Pr_PercentPassStrenght
    {
        get;
        set;
    }

    public float Pr_TimeActionWorstValue
    {
        get;
        set;
    }

    public static float CalculatePercentOfPassStrenght(float vrpTime, TeamPassValues vrpPassValues)
    {
        float vrlTime = vrpTime;
        // O melhor tempo aqui, eh o tempo que a bola SUBIU antes de ficar muito perto do teto
        // Isso pra decidir a porcentagem do "pulo do passe"
        float best = vrpPassValues.GetShortestTimeValue();
        float worst = vrpPassValues.GetLongestTimeValue();
        // Clamping keeps the result within 0..1. The line through the two end points gives (t -
        // worst) / (best - worst), so the shortest time maps to 1 and the longest to 0. Example:
        // shortest 0.5, longest 1.5 and time 0.75 give -0.75 / -1 = 0.75.
        vrlTime = Mathf.Clamp(vrlTime, vrpPassValues.GetShortestTimeValue(), vrpPassValues.GetLongestTimeValue());
        float a = 1 / (best - worst);
        float b = a * vrlTime - (worst * a);
        if (!vrpPassValues.BestTimeIsMin)
        {
            // When the best time is not the minimum, the scale is flipped, so the example above
            // yields 0.25.
            b = 1 - b;
        }
        return b;
    }

    public static bool IsDistinctForJudge(PlayerTouchedBallInfo vrpLast, PlayerTouchedBallInfo vrpCurrent)
    {
        if (vrpLast == null)
        {
            return true;
        }
        else if (vrpCurrent != null)
        {
            // With both touches present, a touch counts as new when the touch type or the touching
            // player's team changes. Both touches must have a touching player.
            return (vrpLast.Pr_TouchType != vrpCurrent.Pr_TouchType || vrpLast.Pr_PlayerTouched.Pr_TeamId != vrpCurrent.Pr_PlayerTouched.Pr_TeamId);
        }
        else
        {
            // A missing current touch is never distinct.
            return false;
        }
    }
}
