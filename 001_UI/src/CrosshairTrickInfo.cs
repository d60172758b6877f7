/*
 * Holds a trick's result: base crosshair data plus accuracy and force info. The default
 * constructor turns on overflow and bounce, and the copy constructor runs Copy and wraps the
 * source's accuracy and force info in new objects.
 */
using UnityEngine;

public class CrosshairTrickInfo : CrosshairDataBase
{
    public CrosshairTrickInfo()
    {
        Pr_OverflowPossible = true;
        Pr_Bounce = true;
    }

    public CrosshairTrickInfo(CrosshairTrickInfo vrpInfo)
    {
        Copy(vrpInfo);
        Pr_AccuracyInfo = new CrosshairAccuracyInfo(vrpInfo.Pr_AccuracyInfo);
        Pr_ForceInfo = new CrosshairForceInfo(vrpInfo.Pr_ForceInfo);
    }

    public CrosshairAccuracyInfo Pr_AccuracyInfo { get; set; }
    public CrosshairForceInfo Pr_ForceInfo { get; set; }
}
