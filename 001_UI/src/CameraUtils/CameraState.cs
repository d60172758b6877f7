/*
 * Camera modes: following the ball, a zoom target or another target, or idle.
 */
namespace CameraUtils
{
    public enum CameraState
    {
        FollowBall,
        FollowZoomTarget,
        FollowTarget,
        Idle
    }
}
