/*
 * Computes a crosshair scale and an accuracy value from elapsed time. StartAccuracy stores the
 * init data, creates a CrosshairAccuracyInfo timer, starts it and raises Ev_StateChanged(true).
 * Each read of the current values maps the timer's time value linearly from starting to ending
 * scale, clamped, and maps that scale to 0 at the starting scale and 1 at the ending scale. Stop,
 * and a position change when configured, freeze the timer and store the final values.
 */
using UnityEngine;

public class CrosshairAccuracyFunction
{
    public delegate void OnAccuracyFunctionStateChanged(CrosshairAccuracyFunction vrpScript, bool vrpStarted);
    public event OnAccuracyFunctionStateChanged Ev_StateChanged;

    public CrosshairAccuracyInitData Pr_InitData { get; internal set; }
    public bool Pr_Working { get; internal set; }
    public CrosshairAccuracyInfo Pr_AccuracyInfo { get; internal set; }

    public void StartAccuracy(CrosshairAccuracyInitData vrpInitData)
    {
        // Null init data only clears Pr_Working; any earlier init data and info are kept, and no
        // event is raised.
        if (vrpInitData == null)
        {
            Pr_Working = false;
            return;
        }

        Pr_InitData = vrpInitData;
        StartAccuracy();
    }

    void StartAccuracy()
    {
        Pr_Working = true;
        Pr_AccuracyInfo = new CrosshairAccuracyInfo(Pr_InitData.Pr_BouncePossible);
        // Motivated players use a third of the configured time, for example 1.5 becomes 0.5.
        Pr_AccuracyInfo.Pr_TimeFromMinToMax = Pr_InitData.Pr_IsPlayerMotivated ? (Pr_InitData.Pr_TimeFromMinToMax / 3f) : Pr_InitData.Pr_TimeFromMinToMax;
        Pr_AccuracyInfo.Start();

        InvokeEventStateChanged(true);
    }

    public void Stop()
    {
        Pr_Working = false;
        // The info is frozen and its final values stored before listeners hear false.
        StopAndCalculateCurrentValue();


        InvokeEventStateChanged(false);
    }

    private void InvokeEventStateChanged(bool vrpStarted)
    {
        if (Ev_StateChanged != null)
        {
            Ev_StateChanged.Invoke(this, vrpStarted);
        }
    }

    public void OnPositionChanged(Vector3 vrpPosition)
    {
        if (!Pr_Working || Pr_InitData == null)
            return;

        // Freezes the timer and stores values, but Pr_Working stays true and no event is raised.
        if(Pr_InitData.Pr_StopAccuracyOnPositionChanged)
            StopAndCalculateCurrentValue();
    }

    public CrosshairAccuracyInfo GetCurrentValues()
    {
        if (Pr_AccuracyInfo == null)
            return null;

        CalculateCurrentValues();
        return Pr_AccuracyInfo;
    }

    public float GetTimeCalculations()
    {
        if (Pr_AccuracyInfo == null)
            return 0f;

        return Pr_AccuracyInfo.GetTimeCalculations();
    }

    private void StopAndCalculateCurrentValue()
    {
        Pr_AccuracyInfo.Stop();
        CalculateCurrentValues();
    }

    /// <summary>
    /// Once the info has stopped, its stored time is not overwritten, while scale and accuracy are
    /// still recomputed. For example, with start 1, end 3 and time 0.5, the scale is 2 and the
    /// accuracy is (2−1)/(3−1) = 0.5.
    /// </summary>
    private void CalculateCurrentValues()
    {
        float vrlCurrentTime = GetTimeCalculations();
        float vrlCurrentValueScale = CalculateCurrentScale(vrlCurrentTime);
        float vrlCurrentValueAccuracy = CalculateCurrentPercentRadius(vrlCurrentValueScale);

        if (Pr_AccuracyInfo == null)
            return;

        if (Pr_AccuracyInfo.IsWorking())
        {
            Pr_AccuracyInfo.Pr_TimeCalculations = vrlCurrentTime;
        }
        Pr_AccuracyInfo.Pr_ValueScale = vrlCurrentValueScale;
        Pr_AccuracyInfo.Pr_ValueAccuracy = CalculateCurrentPercentRadius(vrlCurrentValueScale);
    }

    public bool IsCurrentScaleNearValueWithEpsilonDelta(float vrpWantedScale, float vrpEpsilonDelta)
    {
        var vrlCurrentValues = GetCurrentValues();
        if (vrlCurrentValues == null)
            return false;

        // The tolerance is relative to the wanted scale: wanted 2 with delta 0.1 gives ±0.2, so
        // the check passes for current scales from 1.8 to 2.2.
        float vrlEpsilonDelta = vrpEpsilonDelta * vrpWantedScale;
        return vrlCurrentValues.Pr_ValueScale - vrlEpsilonDelta <= vrpWantedScale && vrpWantedScale <= vrlCurrentValues.Pr_ValueScale + vrlEpsilonDelta;
    }

    private float CalculateCurrentScale(float vrpCurrentTime)
    {
        if (Pr_InitData == null)
            return 0f;

        // Time above 1 is held by the clamp: start 1, end 3 and time 1.5 give 4, which is clamped
        // to 3. GetMin and GetMax keep the clamp valid when the scale shrinks.
        float vrlCurrentScale = (Pr_InitData.Pr_EndingScale - Pr_InitData.Pr_StartingScale) * vrpCurrentTime + Pr_InitData.Pr_StartingScale;
        return Mathf.Clamp(vrlCurrentScale, Pr_InitData.GetMinScale(), Pr_InitData.GetMaxScale());
    }

    private float CalculateCurrentPercentRadius(float vrpCurrentScale)
    {
        // Equal scales would divide by zero, so full accuracy (1) is returned.
        if (Mathf.Approximately(Pr_InitData.Pr_StartingScale, Pr_InitData.Pr_EndingScale))
            return 1;

        // a = 1/(end − start) and b = −a·start, so start maps to 0 and end to 1. This also holds
        // when the scale shrinks: with start 3 and end 1, a scale of 2 gives 0.5.
        float vrlScaleCoef = 1f / (Pr_InitData.Pr_EndingScale - Pr_InitData.Pr_StartingScale);
        float vrlOriginCoef = -vrlScaleCoef * Pr_InitData.Pr_StartingScale;

        //f(x) = ax + b
        return vrlScaleCoef * vrpCurrentScale + vrlOriginCoef;
    }
}
