/*
 * Animates an arrow along a cubic curve from a start to an end point. SetArrow colours the trail
 * and head, builds four control points that bow sideways, and starts a one-way lerp on unscaled
 * time. Update ticks the lerp, and each value change moves this object along Curve and turns the
 * head along the tangent.
 */
using UnityEngine;

public class MoveAlongCurve : MonoBehaviour
{
    public float Duration = 0.5f;

    public TrailRenderer Trail;
    public SpriteRenderer ArrowHead;

    public BezierCurve Curve;

    private LerpScript vrcLerpScript;

    private void Awake()
    {
        vrcLerpScript = new LerpScript();
        vrcLerpScript.Pr_UseUnscaledTime = true;
        vrcLerpScript.Pr_LerpForwardAndBackward = false;
        vrcLerpScript.Ev_ValueChanged += OnLerpValueChanged;
    }

    public void SetArrow(Vector3 vrpStartPos, Vector3 vrpEndPos, Color vrpColor,
        En_ArrowDrawType vrpDrawType, bool vrpIsUpTeam)
    {
        // The trail uses alpha 0.75 and the head uses a fainter 0.5.
        vrpColor.a = 0.75f;
        Trail.startColor = vrpColor;
        Trail.endColor = vrpColor;
        vrpColor.a = 0.5f;
        ArrowHead.color = vrpColor;

        Vector3[] vrlPositions = new Vector3[4];

        Vector3 vrlVectorBetweenStartAndEnd = vrpEndPos - vrpStartPos;

        float vrlDistance = vrlVectorBetweenStartAndEnd.magnitude;

        Vector3 vrlDirection = vrlVectorBetweenStartAndEnd.normalized;

        Vector3 vrlPositionForOffset = Vector3.zero;
        vrlPositions[0] = vrpStartPos;

        // The end is pulled 0.5 back toward the start, so (0,0,0) to (0,0,5) ends at (0,0,4.5);
        // the distance stays the unshortened 5.
        vrpEndPos = MoveVectorInDirection(vrpEndPos, vrlDirection * -1, 0.5f);

        vrlPositions[vrlPositions.Length - 1] = vrpEndPos;

        // Unmatched draw types leave a zero offset, so the curve is straight.
        switch (vrpDrawType)
        {
            case En_ArrowDrawType.ToBottom:
                vrlPositionForOffset = Vector3.back;
                break;
            case En_ArrowDrawType.ToTop:
                vrlPositionForOffset = Vector3.forward;
                break;
            case En_ArrowDrawType.ToLeft:
                vrlPositionForOffset = Vector3.left;
                break;
            case En_ArrowDrawType.ToRight:
                vrlPositionForOffset = Vector3.right;
                break;
        }

        for (int vrlDrawLoop = 1; vrlDrawLoop < vrlPositions.Length - 1; vrlDrawLoop++)
        {
            // The inner points sit at 1/3 and 2/3 of the distance, which is 2 and 4 for a distance
            // of 6, are shifted 2 along the offset and are flattened to the start height.
            Vector3 vrlPositionToDraw = MoveVectorInDirection(vrpStartPos, vrlDirection, (vrlDistance / (vrlPositions.Length - 1) * vrlDrawLoop));
            vrlPositionToDraw = MoveVectorInDirection(vrlPositionToDraw, vrlPositionForOffset, 2f);
            vrlPositionToDraw.y = vrpStartPos.y;
            // The z clamp keeps the inner points at least 0.05 on the team's own side of z=0.
            if (vrpIsUpTeam)
            {
                vrlPositionToDraw.z = Mathf.Max(0.05f, vrlPositionToDraw.z);
            }
            else
            {
                vrlPositionToDraw.z = Mathf.Min(-0.05f, vrlPositionToDraw.z);
            }
            vrlPositions[vrlDrawLoop] = vrlPositionToDraw;
        }

        Curve.points = vrlPositions;

        // The start is placed before the first lerp tick moves it.
        transform.position = vrpStartPos;
        vrcLerpScript.StartLerp(Duration);
    }

    public static Vector3 MoveVectorInDirection(Vector3 vrpVector, Vector3 vrpDirection, float vrpMaxDistance)
    {
        return vrpVector + (vrpDirection * vrpMaxDistance);
    }

    private void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // The lerp value becomes the curve parameter, and Bezier clamps it to 0..1.
        transform.localPosition = Curve.GetPoint(vrpTime);
        // The head faces the camera's forward direction with the tangent as up, so it points along
        // the path.
        ArrowHead.transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
            Curve.GetDirection(vrpTime));
    }

    private void Update()
    {
        vrcLerpScript.OnUpdateFunctionCalled();
    }
}
