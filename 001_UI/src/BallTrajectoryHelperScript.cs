using UnityEngine;
using Legacy.TeamsAndContenders;

/// <summary>
/// Used for editor debugging of the trajector based on
/// editor parameters
/// </summary>
public class BallTrajectoryHelperScript : MonoBehaviour
{
    #region Editor
    // [Vector3] Position to end
    public Vector3 EndPos;
    // [float] Time to target
    public float TimeToTarget;
    // [Color]
    public Color LineColor = Color.red;
    #endregion

    #region Public methods

    /// <summary>
    /// Copied from https://gamedev.stackexchange.com/questions/17479/calculating-trajectory-necessary-to-hit-a-moving-target
    /// </summary>
    /// <param name="target">Target to hit</param>
    /// <param name="timeToTarget">In how much time should we hit the target</param>
    /// <returns></returns>
    public Vector3 CalculateBestThrowSpeed(Vector3 target, float timeToTarget)
    {
        Vector3 direction = target - transform.position;

        Vector3 toTarget = direction;

        toTarget.y = 0;

        // vertical component
        float sY = direction.y;
        // Coefficient of the 1/2·g·t² term.
        float a = 0.5f;

        float g = Physics.gravity.magnitude;

        float t = timeToTarget;

        // Solves sY = vY·t − ½·g·t² for vY. For example sY = 0, g = 9.81 and t = 1 give vY =
        // 4.905.
        float vY = sY / t;
        vY += (a * g * t);

        // horizontal component
        float sXZ = toTarget.magnitude;
        // Horizontal speed is constant, so it is the distance divided by time. For example 10 m in
        // 2 s gives 5 m/s.
        float vXZ = sXZ / t;

        // fire direction horizontal:
        Vector3 resultDirection = toTarget.normalized;

        // .. and by vxz.
        resultDirection *= vXZ;

        resultDirection.y = vY;

        return resultDirection;
    }
    #endregion

    #region Private methods
    public Vector3 PlotTrajectoryAtTime(Vector3 start, Vector3 startVelocity, float time)
    {
        // Standard projectile position: p = p0 + v·t + ½·g·t².
        return start + startVelocity * time + Physics.gravity * time * time * 0.5f;
    }

    public void PlotTrajectory(Vector3 start, Vector3 startVelocity, float timestep, float maxTime)
    {
        Vector3 prev = start;

        for (int i = 1; ; i++)
        {
            float t = timestep * i;

            // The loop has no other exit, so maxTime must be positive or it ends after the first
            // step; timestep must also be positive.
            if (t > maxTime) 
                break;

            Vector3 pos = PlotTrajectoryAtTime(start, startVelocity, t);

            // The drawn line is shifted down by 0.105 units while the end check still uses the
            // unshifted point.
            Vector3 drawTo = new Vector3(pos.x, pos.y - 0.105f, pos.z);
            Debug.DrawLine(prev, drawTo, LineColor, 1000);
            prev = drawTo;

            // Stops early once a sample lands within 0.1 units of EndPos.
            if (Mathf.Abs(Vector3.Distance(pos, EndPos)) < 0.1)
                break;
        }
    }

    public void DrawTrajectory()
    {
        Vector3 toPos = CalculateBestThrowSpeed(EndPos, TimeToTarget);

        // Plots 0.1 s past the flight time so the last step still reaches the target.
        PlotTrajectory(transform.position, toPos, 0.1f, TimeToTarget + 0.1f);
    }

    public void DrawTrajectoryBall()
    {
        var ball = GameObject.FindObjectOfType<BallScript>();
        PlotTrajectory(ball.transform.position, ball.Pr_Rigidbody.velocity, 0.1f, 2f);
    }

    #endregion

}
