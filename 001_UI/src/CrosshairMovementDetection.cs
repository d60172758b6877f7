/*
 * Tracks a crosshair path as a list of timed points between Start and Stop, and looks for the
 * point where the swipe turns. Start clears old state and stores the first point. Each
 * AddNewPosition builds a point whose dot product, direction, sign-change flag and run count
 * depend on the previous point. Unless real-time analysis is switched off, it then tests that
 * point and raises Ev_DirectionChange at most once per run. The parameterless
 * CheckForDirectionChange instead scans the whole list afterwards against a ladder of distance
 * thresholds, and GetBestData reduces the hits to the recorded point nearest where two fitted
 * lines cross.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrosshairMovementDetection
{
    #region Properties

    /// <summary>
    /// True between Start and Stop or Reset; AddNewPosition ignores positions while it is false.
    /// </summary>
    public bool Pr_Working { get; internal set; }

    /// <summary>
    /// The point the real-time check accepted; while it is set, the real-time check is skipped, and
    /// only Reset or Start clears it.
    /// </summary>
    public CrosshairMovementData Pr_LastDirectionChange { get; internal set; }

    /// <summary>
    /// When true, AddNewPosition only records points and leaves detection to the batch
    /// CheckForDirectionChange.
    /// </summary>
    public bool Pr_DontAnalizeDirectionChangeInRealTime { get; set; }
    /// <summary>
    /// Reverses the batch scan and lowers the minimum point count from 4 to 3; the real-time check
    /// also reads the lowered count through GetMinDataCount.
    /// </summary>
    public bool Pr_Reverse { get; set; }

    /// <summary>
    /// Returns the live internal list, not a copy, so callers see later additions and Reset empties
    /// it.
    /// </summary>
    public List<CrosshairMovementData> Pr_Data { get { return vrcData; } }

    /// <summary>
    /// The most recent point, or null before Start or after Reset; CreateDataForPosition reads it
    /// before the new point is appended.
    /// </summary>
    public CrosshairMovementData Pr_LastDataItem
    {
        get
        {
            if (vrcData == null || vrcData.Count == 0)
            {
                return null;
            }
            return vrcData[vrcData.Count - 1];
        }
    }

    #endregion

    #region Events

    public delegate void OnMovementDetectionDetectedStateChanged(CrosshairMovementDetection vrpScript, bool vrpWorking);
    public event OnMovementDetectionDetectedStateChanged Ev_StateChanged;

    public delegate void OnMovementDetectionDetectedChange(CrosshairMovementDetection vrpScript, CrosshairMovementData vrpPosition);
    public event OnMovementDetectionDetectedChange Ev_DirectionChange;
    #endregion

    #region Variables

    /// <summary>
    /// Analysis needs more than this many points, and the batch scan starts at this index.
    /// </summary>
    private const int MinDataCount = 4;
    /// <summary>
    /// Floor for the standard deviation, and the step between successive batch distance thresholds.
    /// </summary>
    private const float MinDeviation = 0.05f;
    /// <summary>
    /// A candidate's jump from the previous point must be shorter than this, or than a threshold
    /// built from it.
    /// </summary>
    private const float MinDistance = 0.2f;
    /// <summary>
    /// A point no more than this many samples after a sign change can count as a turn even when its
    /// dot product is not an outlier.
    /// </summary>
    private const int MaxPointsCountDirectionChanged = 6;
    private List<CrosshairMovementData> vrcData;

    #endregion

    #region Constructor

    public CrosshairMovementDetection()
    {
        // Capacity 4000 is reserved up front so long swipes seldom regrow the list.
        vrcData = new List<CrosshairMovementData>(4000);
    }

    #endregion

    #region public functions

    /// <summary>
    /// The state event fires before the points are cleared, so its handlers still see the old data.
    /// </summary>
    public void Reset(bool vrpInvokeEventStateChanged = true)
    {
        Pr_Working = false;
        if (vrpInvokeEventStateChanged)
        {
            InvokeEventStateChanged();
        }
        vrcData.Clear();
        Pr_LastDirectionChange = null;
    }

    public void AddNewPosition(Vector3 vrpPosition)
    {
        if (Pr_Working == false)
        {
            return;
        }

        // Duration is measured from the first point, so Start must have added it. The check runs
        // before Add, so the statistics cover only earlier points and the distance is measured to
        // the previous point.
        CrosshairMovementData newData = CreateDataForPosition(vrpPosition, vrcData[0].Pr_Time);

        CheckForDirectionChange(newData);

        vrcData.Add(newData);
    }

    private int GetMinDataCount()
    {
        // 4 normally, 3 with Pr_Reverse.
        return Pr_Reverse ? MinDataCount - 1 : MinDataCount;
    }

    private void CheckForDirectionChange(CrosshairMovementData vrpData)
    {
        if (Pr_LastDirectionChange != null || Pr_DontAnalizeDirectionChangeInRealTime)
        {
            return;
        }

        // With the default 4, five points must already be stored, so the sixth position is the
        // earliest one tested.
        if (vrcData.Count > GetMinDataCount())
        {
            // Mean and spread cover every stored point, all of which are earlier than vrpData.
            float average = GetAverage(vrcData.Count);
            float standardDeviation = GetStandardDeviation(average, vrcData.Count);
            // This is true when the dot product falls outside the usual band, as in the batch
            // check, so a true value means an outlier.
            bool directionChanged = !CheckIsSameDirectionDotProduct(average, standardDeviation, vrpData.Pr_DotProduct);
            float distance = Vector3.Distance(vrpData.Pr_Position, Pr_LastDataItem.Pr_Position);
            // Accepted when the point is an outlier, flips sign, or lies within six samples of a
            // sign change (a count of 0, meaning no change seen yet, also passes), and it moved
            // less than MinDistance.
            if (IsCorrectSwipePositionChange(directionChanged, vrpData, distance))
            {
                // Points whose z lies within 0.4 of zero are rejected, and the search goes on with
                // later points.
                if (Mathf.Abs(vrpData.Pr_Position.z) < 0.4f)
                {
                    return;
                }
                Pr_LastDirectionChange = vrpData;
                InvokeEventDirectionChanged();
            }
        }
    }

    /// <summary>
    /// Tests whether the dot product lies within average ± 1.95996 deviations, the two-sided 95%
    /// band of a normal distribution. For example, average 1.0 and deviation 0.05 give [0.902,
    /// 1.098]; the deviation is at least MinDeviation, so a is always below b.
    /// </summary>
    private bool CheckIsSameDirectionDotProduct(float vrpAverage, float vrpStandardDeviation, float vrpDotProduct)
    {
        float a = vrpAverage - 1.95996f * vrpStandardDeviation;
        float b = vrpAverage + 1.95996f * vrpStandardDeviation;
        float min = Mathf.Min(a, b);
        float max = Mathf.Max(a, b);
        return (min <= vrpDotProduct && vrpDotProduct <= max);
    }

    /// <summary>
    /// A null vrpMinDistance means MinDistance; the batch scan passes each threshold from its
    /// ladder here.
    /// </summary>
    private bool IsCorrectSwipePositionChange(bool vrpDirectionChanged, CrosshairMovementData vrpData, float vrpDistance, float? vrpMinDistance = null)
    {
        float minDistance = MinDistance;
        if (vrpMinDistance.HasValue)
        {
            minDistance = vrpMinDistance.Value;
        }
        return (vrpDirectionChanged || vrpData.Pr_DirectionChangedSign || vrpData.Pr_DirectionBeforeChangedCount <= MaxPointsCountDirectionChanged)
            && vrpDistance < minDistance;
    }

    /// <summary>
    /// Returns the points that pass IsCorrectSwipePositionChange, each tied to a threshold in
    /// Pr_MinDistance. Thresholds start at MinDistance and rise by MinDeviation per step, so 8
    /// steps give 0.2, 0.25 … 0.55, and the first point that passes a threshold claims it.
    /// </summary>
    public List<CrosshairMovementData> CheckForDirectionChange(int vrpSteps, List<CrosshairMovementData> vrpData = null, bool vrpDebug = false)
    {
        List<CrosshairMovementData> newData = GetDataFromParamOrDefault(vrpData);

        if (Pr_Reverse)
        {
            //Inverte a ordem e faz o calculo de cima para baixo ao inves de baixo para cima.
            newData = new List<CrosshairMovementData>(newData);
            newData.Reverse();
        }

        List<CrosshairMovementData> correctData = new List<CrosshairMovementData>();

        // At least one threshold is always built.
        vrpSteps = Mathf.Max(vrpSteps, 1);
        List<float> minDistance = new List<float>(vrpSteps);
        for (int step = 0; step < vrpSteps; ++step)
        {
            minDistance.Add(MinDistance + MinDeviation * step);
        }

        string debug = "Points: \n";

        if (newData.Count > GetMinDataCount())
        {
            int newDataCount = newData.Count;
            if (Pr_Reverse)
            {
                // In reverse, the last three indices of the reversed list, which are the earliest
                // recorded points, are not tested.
                newDataCount = Mathf.Max(0, newDataCount - 3);
            }

            int directionChangedIndex = 0;
            for (int i = GetMinDataCount(); i < newDataCount; ++i)
            {
                // Stops once every threshold has been claimed, unless debug output asks for the
                // rest.
                if (minDistance.Count == 0 && !vrpDebug)
                {
                    break;
                }

                if (Pr_Reverse)
                {
                    // Run counts are rebuilt for the reversed order and written back onto the
                    // shared point objects, so later reads of the internal list see these values.
                    CrosshairMovementData currentData = newData[i];
                    if (currentData.Pr_DirectionChangedSign)
                    {
                        directionChangedIndex = i;
                        currentData.Pr_DirectionBeforeChangedCount = 0;
                    }
                    else
                    {
                        currentData.Pr_DirectionBeforeChangedCount = (i - directionChangedIndex);
                    }
                }

                // Mean and deviation use only indices 0 to i-1, the points scanned before i.
                float average = GetAverage(i, newData);
                float standardDeviation = GetStandardDeviation(average, i, newData);
                bool directionChanged = !CheckIsSameDirectionDotProduct(average, standardDeviation, newData[i].Pr_DotProduct);
                // Both branches take the previous index, which after reversal is the later
                // recorded point.
                CrosshairMovementData lastData = Pr_Reverse ? newData[i - 1] : newData[i - 1];
                float distance = Vector3.Distance(newData[i].Pr_Position, lastData.Pr_Position);
                if (vrpDebug)
                {
                    debug += "[" + i + "] = " + newData[i].Pr_Position + "\n";
                }

                // After all thresholds are claimed, debug mode keeps testing against the base
                // MinDistance, and matches still go into the result.
                if (vrpDebug && minDistance.Count == 0)
                {
                    bool correctPos = IsCorrectSwipePositionChange(directionChanged, newData[i], distance, MinDistance);
                    if (correctPos)
                    {
                        newData[i].Pr_MinDistance = MinDistance;
                        correctData.Add(newData[i]);
                    }

                    if (vrpDebug)
                    {
                        debug += "[CorrectPos = " + correctPos + " DirectionChanged = " + directionChanged
                            + " Average = " + average + " Deviation = " + standardDeviation + " Distance " + distance + "\n";
                    }
                }
                else
                {
                    // Iterating a copy lets thresholds be removed inside the loop. The flags are
                    // the same for every threshold, so a point that passes one also passes all
                    // larger remaining ones: distance 0.22 fails 0.2 but claims 0.25 through 0.55,
                    // is added seven times, and ends with Pr_MinDistance 0.55.
                    List<float> copyMinDistanceItems = new List<float>(minDistance);
                    for (int item = 0; item < copyMinDistanceItems.Count; ++item)
                    {
                        float minTime = copyMinDistanceItems[item];
                        bool correctPos = IsCorrectSwipePositionChange(directionChanged, newData[i], distance, minTime);
                        if (correctPos)
                        {
                            newData[i].Pr_MinDistance = minTime;
                            correctData.Add(newData[i]);
                            minDistance.Remove(minTime);
                        }

                        if (vrpDebug)
                        {
                            debug += "[CorrectPos = " + correctPos + " forMinDistance " + minTime + "]\n";
                        }
                    }

                    if (vrpDebug)
                    {
                        debug += " DirectionChanged = " + directionChanged
                            + " Average = " + average + " Deviation = " + standardDeviation + " Distance " + distance;
                    }
                }

                if (vrpDebug)
                {
                    debug += " Dot = " + newData[i].Pr_DotProduct
                        + " Direction = " + newData[i].Pr_Direction
                        + " DirectionChangedSign = " + newData[i].Pr_DirectionChangedSign
                        + " BeforeChangedSign = " + newData[i].Pr_DirectionBeforeChangedCount;
                    debug += "\n";
                }
            }
        }

        if (vrpDebug)
        {
            Debug.Log(debug);
        }

        // Results follow scan order, so with Pr_Reverse the latest recorded point comes first.
        return correctData;
    }

    public CrosshairMovementData CheckForDirectionChange()
    {
        // Runs the batch scan with eight thresholds on the internal list and reduces the hits to
        // one point, or null when none qualify.
        List<CrosshairMovementData> directionChanged = CheckForDirectionChange(8);

        return GetBestData(Pr_Data, directionChanged);
    }

    /// <summary>
    /// With two or more candidates, fits one line in the XZ plane through the first recorded point
    /// and the earliest candidate, and another through the latest point and the last candidate,
    /// then returns the recorded point nearest where they cross.
    /// </summary>
    public CrosshairMovementData GetBestData(List<CrosshairMovementData> vrpListAllPoints, List<CrosshairMovementData> vrpChangeDirectionPoints)
    {
        if (vrpChangeDirectionPoints == null || vrpChangeDirectionPoints.Count == 0 || vrpListAllPoints == null || vrpListAllPoints.Count == 0)
        {
            return null;
        }
        if (vrpChangeDirectionPoints.Count == 1)
        {
            return vrpChangeDirectionPoints[0];
        }

        CrosshairMovementData first = vrpListAllPoints[0];
        CrosshairMovementData current = vrpListAllPoints[vrpListAllPoints.Count - 1];
        // Candidate order follows the scan, so with Pr_Reverse the earliest candidate is at the
        // end of the list.
        CrosshairMovementData firstChangeData = Pr_Reverse ? vrpChangeDirectionPoints[vrpChangeDirectionPoints.Count - 1] : vrpChangeDirectionPoints[0];
        CrosshairMovementData lastChangeData = Pr_Reverse ? vrpChangeDirectionPoints[0] : vrpChangeDirectionPoints[vrpChangeDirectionPoints.Count - 1];

        float a = 0f, b = 0f;
        float c = 0f, d = 0f;
        if (CalculateAAndB(out a, out b, first.Pr_Position, firstChangeData.Pr_Position)
            && CalculateAAndB(out c, out d, current.Pr_Position, lastChangeData.Pr_Position))
        {
            float newa = a - c;
            // Parallel lines have no crossing, so element 0 of the candidate list is returned, as
            // it also is when either line is vertical.
            if (Mathf.Approximately(newa, 0f))
            {
                return vrpChangeDirectionPoints[0];
            }

            float x = 0, y = 0;
            // Solves a·X + b = c·X + d for X (held in y), then gets Z (held in x). Example: first
            // (0,0) and earliest candidate (1,1) give a 1, b 0; latest (4,0) and last candidate
            // (3,1) give c -1, d 4; so X = 4/2 = 2 and Z = 2.
            y = (d - b) / newa;
            x = a * y + b;

            // Rebuilds the point as (X, 0.5, Z); the fixed height 0.5 also enters the distances
            // below.
            Vector3 vrlResultVector = new Vector3(y, .5f, x);

            // Sorting a copy leaves the caller's list in its order.
            List<CrosshairMovementData> copyPoints = new List<CrosshairMovementData>(vrpListAllPoints);
            copyPoints.Sort((CrosshairMovementData vrpFirst, CrosshairMovementData vrpSecond) =>
                {
                    return Vector3.Distance(vrpFirst.Pr_Position, vrlResultVector).CompareTo(Vector3.Distance(vrpSecond.Pr_Position, vrlResultVector));
                });

            return copyPoints[0];
        }

        return vrpChangeDirectionPoints[0];
    }

    /// <summary>
    /// Gets slope a and intercept b of z = a·x + b through two points, and returns false with zeros
    /// when their x values are about equal.
    /// </summary>
    private bool CalculateAAndB(out float vrpA, out float vrpB, Vector3 vrpStart, Vector3 vrpEnd)
    {
        vrpA = 0f;
        vrpB = 0f;
        if (Mathf.Approximately(vrpEnd.x - vrpStart.x, 0f))
        {
            return false;
        }

        vrpA = (vrpEnd.z - vrpStart.z) / (vrpEnd.x - vrpStart.x);
        vrpB = vrpStart.z - (vrpA * vrpStart.x);

        return true;
    }

    #endregion

    #region private functions

    #region Events

    private void InvokeEventDirectionChanged()
    {
        // Raises the event with the stored change only while tracking.
        if (Pr_LastDirectionChange != null && Pr_Working == true)
        {
            InvokeEventDirectionChanged(Pr_LastDirectionChange);
        }
    }

    private void InvokeEventDirectionChanged(CrosshairMovementData vrpData)
    {
        if (Ev_DirectionChange != null && vrpData != null)
        {
            Ev_DirectionChange(this, vrpData);
        }
    }

    #endregion

    #region calculation

    private List<CrosshairMovementData> GetDataFromParamOrDefault(List<CrosshairMovementData> vrpData)
    {
        List<CrosshairMovementData> newData = vrpData;
        if (newData == null)
        {
            newData = vrcData;
        }
        return newData;
    }

    /// <summary>
    /// Mean of the dot products of the first vrpItemsCount points, capped at the list size; every
    /// caller passes a count above zero.
    /// </summary>
    private float GetAverage(int vrpItemsCount, List<CrosshairMovementData> vrpData = null)
    {
        List<CrosshairMovementData> newData = GetDataFromParamOrDefault(vrpData);
        float outputAverage = 0f;
        int count = Mathf.Min(vrpItemsCount, newData.Count);
        for (int i = 0; i < count; ++i)
        {
            outputAverage += newData[i].Pr_DotProduct;
        }
        return outputAverage / count;
    }

    /// <summary>
    /// Population deviation, dividing by the count rather than count minus one, over the same first
    /// points. It never drops below MinDeviation, so the band cannot collapse when all dot products
    /// are equal.
    /// </summary>
    private float GetStandardDeviation(float vrpAverage, int vrpCount, List<CrosshairMovementData> vrpData = null)
    {
        List<CrosshairMovementData> newData = GetDataFromParamOrDefault(vrpData);
        float outputDeviation = 0f;
        int count = Mathf.Min(vrpCount, newData.Count);
        for (int i = 0; i < count; ++i)
        {
            float val = (newData[i].Pr_DotProduct - vrpAverage);
            outputDeviation += (val * val);
        }
        return Mathf.Max(MinDeviation, Mathf.Sqrt(outputDeviation / count));
    }

    #endregion

    #region Start And Stop

    public void Start(Vector3 vrpPosition)
    {
        // Reset(false) avoids firing a stopped event just before the started one.
        Reset(false);
        Pr_Working = true;
        InvokeEventStateChanged();
        // The first point is added after the event, with zero duration and no previous point, and
        // later points measure their time from it.
        CrosshairMovementData newData = CreateDataForPosition(vrpPosition);
        vrcData.Add(newData);
    }

    /// <summary>
    /// Ends tracking but keeps the points, so the batch CheckForDirectionChange can still run on
    /// them.
    /// </summary>
    public void Stop()
    {
        Pr_Working = false;
        InvokeEventStateChanged();
    }
    #endregion

    private void InvokeEventStateChanged()
    {
        if (Ev_StateChanged != null)
        {
            Ev_StateChanged(this, Pr_Working);
        }
    }

    #endregion

    #region ModelFunctions

    /// <summary>
    /// Builds a point from the previous one without storing it. Run count is 1 right after a
    /// sign-change point, 0 until the first sign change, and otherwise one more than before: a
    /// change at point 5 gives points 6, 7 and 8 the counts 1, 2 and 3.
    /// </summary>
    private CrosshairMovementData CreateDataForPosition(Vector3 vrpPosition, float vrpStartingTime = -1)
    {
        CrosshairMovementData newData = new CrosshairMovementData();
        newData.Pr_Position = vrpPosition;
        // Unscaled time keeps durations in real seconds even when the game's time scale changes.
        newData.Pr_Time = Time.unscaledTime;
        if (vrpStartingTime < 0)
        {
            newData.Pr_TimeDuration = 0f;
        }
        else
        {
            newData.Pr_TimeDuration = newData.Pr_Time - vrpStartingTime;
        }
        // The dot product with forward equals the position's z.
        newData.Pr_DotProduct = Vector3.Dot(Vector3.forward, vrpPosition);

        CrosshairMovementData lastData = Pr_LastDataItem;
        if (lastData != null)
        {
            newData.Pr_Direction = newData.Pr_Position - lastData.Pr_Position;

            Vector3 value = newData.Pr_Direction;
            value.Normalize();
            newData.Pr_DirectionChangedSign = CheckDirectionChangedSign(lastData.Pr_Direction, newData.Pr_Direction);
            int directionBeforeChangedCount = (lastData.Pr_DirectionBeforeChangedCount == 0) ? 0 : (lastData.Pr_DirectionBeforeChangedCount + 1);
            newData.Pr_DirectionBeforeChangedCount = (lastData.Pr_DirectionChangedSign) ? 1 : directionBeforeChangedCount;
        }

        return newData;
    }

    /// <summary>
    /// A turn on either the x or the z axis counts; y is ignored.
    /// </summary>
    private bool CheckDirectionChangedSign(Vector3 vrpLast, Vector3 vrpCurrent)
    {
        int lastXSign = GetSignFromValue(vrpLast.x);
        int currXSign = GetSignFromValue(vrpCurrent.x);

        int lastZSign = GetSignFromValue(vrpLast.z);
        int currZSign = GetSignFromValue(vrpCurrent.z);

        bool equalsX = Mathf.Approximately(vrpLast.x, vrpCurrent.x);
        bool equalsZ = Mathf.Approximately(vrpLast.z, vrpCurrent.z);

        if (CheckDirectionChangedSign(lastXSign, currXSign, equalsX))
        {
            return true;
        }

        return CheckDirectionChangedSign(lastZSign, currZSign, equalsZ);
    }

    /// <summary>
    /// Near-zero values count as sign 0.
    /// </summary>
    private int GetSignFromValue(float vrpValue)
    {
        if (Mathf.Approximately(vrpValue, 0))
        {
            return 0;
        }

        if (vrpValue < 0)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// Taken together, the four tests return true exactly when the two signs differ, as in 1 to 0,
    /// 0 to -1 or -1 to 1. They return false whenever the components are about equal.
    /// </summary>
    private bool CheckDirectionChangedSign(int vrpLastSign, int vrpCurrentSign, bool vrpEquals)
    {
        if (vrpEquals)
        {
            return false;
        }

        if (vrpLastSign <= 0 && vrpCurrentSign > 0)
        {
            return true;
        }

        if (vrpLastSign < 0 && vrpCurrentSign >= 0)
        {
            return true;
        }

        if (vrpLastSign >= 0 && vrpCurrentSign < 0)
        {
            return true;
        }

        if (vrpLastSign > 0 && vrpCurrentSign <= 0)
        {
            return true;
        }

        return false;
    }

    #endregion
}
