/*
 * Holds four cubic control points in local space and returns world points and tangents by passing
 * them through Bezier.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

    public Vector3 GetPoint(float t)
    {
        return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity(float t)
    {
        // The derivative is transformed as a point, and the world origin is then subtracted to
        // leave a direction.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1],
            points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    public void Reset()
    {
        // These defaults lie on the local x axis from 1 to 4, giving a straight line.
        points = new Vector3[] {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
    }
}
