/*
 * Holds the settings for one crosshair trick: best and worst values, a timing, accuracy info, a
 * motivation flag, and a start and end position built from where the crosshair passed the net. The
 * constructor sets every property, and only the timing and the motivation flag can be changed
 * afterwards from outside the assembly.
 */
using UnityEngine;

public class CrosshairTrickInitData
{
    public CrosshairAccuracyInfo Pr_AccuracyInfo { get; internal set; }
    public float Pr_TimeFromMinToMax { get; set; }
    public bool Pr_IsPlayerMotivated { get; set; }

    public float Pr_BestValue { get; internal set; }
    public float Pr_WorstValue { get; internal set; }
    public Vector3 Pr_StartingPos { get; internal set; }
    public Vector3 Pr_EndingPos { get; internal set; }

    public CrosshairTrickInitData(float vrpBestValue, float vrpWorstValue, float vrpTimeFromMaxToMin, CrosshairAccuracyInfo vrpAccuracyInfo, bool vrpPlayerIsMotivated, Vector3 vrpCrosshairPassedNetPosition) {
        this.Pr_AccuracyInfo = vrpAccuracyInfo;
        this.Pr_TimeFromMinToMax = vrpTimeFromMaxToMin;

        this.Pr_BestValue = vrpBestValue;
        this.Pr_WorstValue = vrpWorstValue;

        this.Pr_IsPlayerMotivated = vrpPlayerIsMotivated;

        // The start is shifted 2.5 left on x with z forced to 0, and the end is shifted 2.5 right
        // with z pushed 3 further; for a net position (1, 2, 4) this gives a start of (-1.5, 2, 0)
        // and an end of (3.5, 2, 7).
        this.Pr_StartingPos = new Vector3(vrpCrosshairPassedNetPosition.x - 2.5f, vrpCrosshairPassedNetPosition.y, 0f);
        this.Pr_EndingPos = new Vector3(vrpCrosshairPassedNetPosition.x + 2.5f, vrpCrosshairPassedNetPosition.y, vrpCrosshairPassedNetPosition.z + 3f);
    }
}
