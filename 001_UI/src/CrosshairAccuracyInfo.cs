/*
 * CrosshairAccuracyInfo adds the current scale and accuracy results to the timing state of
 * CrosshairDataBase. CrosshairAccuracyInitData holds the fixed parameters of one accuracy run.
 */
using UnityEngine;

public class CrosshairAccuracyInfo : CrosshairDataBase
{
    public CrosshairAccuracyInfo(bool vrpBouncePossible)
    {
        // Bounce turns on both the overflow and bounce flags of the base; without it, both are
        // left at their defaults.
        if (vrpBouncePossible)
        {
            Pr_OverflowPossible = true;
            Pr_Bounce = true;
        }
    }

    public CrosshairAccuracyInfo(CrosshairAccuracyInfo vrpInfo)
    {
        // Copies the base state, then the two result values that belong to this class.
        Copy(vrpInfo);
        Pr_ValueAccuracy = vrpInfo.Pr_ValueAccuracy;
        Pr_ValueScale = vrpInfo.Pr_ValueScale;
    }

    public float Pr_ValueRadius
    {
        get
        {
            // The scale is a diameter, so for example a scale of 3 gives a radius of 1.5.
            return Pr_ValueScale / 2f;
        }
    }

    public float Pr_ValueScale { get; set; }
    public float Pr_ValueAccuracy { get; set; }
}

public class CrosshairAccuracyInitData
{
    public CrosshairAccuracyInitData(float vrpStartingScale, float vrpEndingScale, float vrpTimeFromMinToMax,
        bool vrpStopAccuracyOnPositionChnaged, bool vrpPlayerMotivated = false)
    {
        Pr_StartingScale = vrpStartingScale;
        Pr_EndingScale = vrpEndingScale;
        Pr_TimeFromMinToMax = vrpTimeFromMinToMax;
        Pr_StopAccuracyOnPositionChanged = vrpStopAccuracyOnPositionChnaged;
        Pr_IsPlayerMotivated = vrpPlayerMotivated;
    }

    public float Pr_StartingScale { get; set; }
    public float Pr_EndingScale { get; set; }
    public float Pr_TimeFromMinToMax { get; set; }
    /// <summary>
    /// The constructor does not set this flag, so it stays false unless the property is assigned
    /// afterwards.
    /// </summary>
    public bool Pr_BouncePossible { get; set; }
    public bool Pr_IsPlayerMotivated { get; set; }
    public bool Pr_StopAccuracyOnPositionChanged { get; set; }

    /// <summary>
    /// Min and max do not assume an order, so the clamp also works when the ending scale is smaller
    /// than the starting scale.
    /// </summary>
    public float GetMinScale()
    {
        return Pr_StartingScale < Pr_EndingScale ? Pr_StartingScale : Pr_EndingScale;
    }

    public float GetMaxScale()
    {
        return Pr_StartingScale < Pr_EndingScale ? Pr_EndingScale : Pr_StartingScale;
    }
}
