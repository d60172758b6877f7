/*
 * Runs one trick between StartTrick and Stop. Starting stores the init data, creates a
 * CrosshairTrickInfo timed with the init's min-to-max time, and raises Ev_StateChanged with true.
 * Stopping stops that info, fills it with the init's accuracy info and best force value, and
 * raises Ev_StateChanged with false.
 */
using UnityEngine;

public class CrosshairTrickFunction
{
    #region public delegates functions

    public delegate void OnTrickFunctionStateChanged(CrosshairTrickFunction vrpScript, bool vrpStarted);
    #endregion

    #region public variables

    public CrosshairTrickInitData Pr_InitData { get; internal set; }
    public bool Pr_Working { get; internal set; }
    public CrosshairTrickInfo Pr_TrickInfo { get; internal set; }

    #endregion

    #region public events
    public event OnTrickFunctionStateChanged Ev_StateChanged;
    #endregion

    #region public functions
    /// <summary>
    /// A null init only clears Pr_Working; no event fires, and any earlier init and trick info
    /// stay.
    /// </summary>
    public void StartTrick(CrosshairTrickInitData vrpInit)
    {
        if (vrpInit == null)
        {
            Pr_Working = false;
            return;
        }
        Pr_InitData = vrpInit;
        StartTrick();
    }

    public void OnPositionChanged(Vector3 vrpPosition)
    {

    }

    #endregion

    #region private functions

    #region events

    private void InvokeEventStateChanged(bool vrpStarted)
    {
        if (Ev_StateChanged != null)
        {
            Ev_StateChanged(this, vrpStarted);
        }
    }

    #endregion

    private void StartTrick()
    {
        Pr_Working = true;
        Pr_TrickInfo = new CrosshairTrickInfo();
        Pr_TrickInfo.Pr_TimeFromMinToMax = Pr_InitData.Pr_TimeFromMinToMax;
        Pr_TrickInfo.Start();

        InvokeEventStateChanged(true);
    }

    /// <summary>
    /// Stop before any start skips the trick info but still raises the stopped event.
    /// </summary>
    public void Stop()
    {
        Pr_Working = false;
        StopAndCaluclateForceValue();

        InvokeEventStateChanged(false);
    }

    /// <summary>
    /// Returns 0 until a trick has started.
    /// </summary>
    public float GetTimeCalculations()
    {
        if (Pr_TrickInfo == null)
        {
            return 0;
        }

        return Pr_TrickInfo.GetTimeCalculations();

    }

    private void StopAndCaluclateForceValue()
    {
        if (Pr_TrickInfo == null)
        {
            return;
        }

        Pr_TrickInfo.Stop();
        GetCurrentValues();
    }

    /// <summary>
    /// Pr_TrickInfo exists only after a start, so Pr_InitData is set whenever this reads it. It
    /// returns the live info, not a copy, and overwrites its accuracy and force on each call.
    /// </summary>
    public CrosshairTrickInfo GetCurrentValues()
    {
        if (Pr_TrickInfo == null)
        {
            return null;
        }

        Pr_TrickInfo.Pr_AccuracyInfo = new CrosshairAccuracyInfo(false);
        Pr_TrickInfo.Pr_AccuracyInfo = Pr_InitData.Pr_AccuracyInfo;
        Pr_TrickInfo.Pr_ForceInfo = new CrosshairForceInfo();
        Pr_TrickInfo.Pr_ForceInfo.Pr_Value = Pr_InitData.Pr_BestValue;

        return Pr_TrickInfo;
    }

    private Vector3 CalculateValueFromTime(float vrpTime)
    {
        float minX = Mathf.Min(Pr_InitData.Pr_StartingPos.x, Pr_InitData.Pr_EndingPos.x);
        float maxX = Mathf.Max(Pr_InitData.Pr_StartingPos.x, Pr_InitData.Pr_EndingPos.x);
        float x = (maxX - minX) * vrpTime + minX;

        float minZ = Mathf.Min(Pr_InitData.Pr_StartingPos.z, Pr_InitData.Pr_EndingPos.z);
        float maxZ = Mathf.Max(Pr_InitData.Pr_StartingPos.z, Pr_InitData.Pr_EndingPos.z);
        float z = (maxZ - minZ) * Random.Range(0f, 1f) + minZ;

        return new Vector3(x, 0f, z);
    }
    #endregion
}
