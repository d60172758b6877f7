using Unity.Mathematics;

namespace Ball
{
    /// <summary>
    /// Per-ball movement snapshot. AddedForce is a byte, so it holds 0 to 255 and wraps around on
    /// unchecked overflow.
    /// </summary>
    public struct BallInfo
    {
        public float3   TargetPosition;                     // Target position of current ball move
        public float3   CurrentPosition;                    // Current position of ball
        public float3   LastPosition;                       // Position of the ball during last call
        public float3   Velocity;                           // Velocity
        public int      LastPlayerTouchBallInfoId;          // Last touch ball info ID
        public float    TimeSupposedToReachTargetPosition;  // Supposed to reach target position (seconds)
        public byte     AddedForce;                         // How much force had has been applied to the ball
    }
}
