/*
 * Scales this object each frame from the ball's height, adding the same amount to every axis of
 * the scale captured in Awake.
 */
using UnityEngine;

public class BallRendererSize : MonoBehaviour
{
    public Vector3 Pr_BallBaseScale { get; internal set; }
    public BallScript Pr_Ball { get; internal set; }

    private void Awake()
    {
        // The scale is captured before Update rewrites it, so growth never compounds.
        Pr_BallBaseScale = transform.localScale;
        Pr_Ball = FindObjectOfType<BallScript>();
    }

    private void Update()
    {
        Vector3 vrlNewSize = transform.localScale;
        float addScaleBasedOnHeight = AddScaleBasedOnHeight(Pr_Ball.transform.position.y);

        //Bug where ball somehow goes underground.
        if (Pr_Ball.transform.position.y < -1)
        {
            // A ball below -1 hides this object by zeroing its scale.
            vrlNewSize = Vector3.zero;
        }
        else
        {
            vrlNewSize.x = addScaleBasedOnHeight + Pr_BallBaseScale.x;
            vrlNewSize.y = addScaleBasedOnHeight + Pr_BallBaseScale.y;
            vrlNewSize.z = addScaleBasedOnHeight + Pr_BallBaseScale.z;
        }
        transform.localScale = vrlNewSize;
    }

    private float AddScaleBasedOnHeight(float vrpHeight)
    {
        if (vrpHeight <= 0)
        {
            return 0;
        }
        // Linear in height, zero at 1: height 3 adds 0.1122, and height 0.5 adds -0.02805.
        return 0.0561f * vrpHeight - 0.0561f;
    }
}
