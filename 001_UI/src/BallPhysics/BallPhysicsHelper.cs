using UnityEngine;

#nullable enable

namespace BallPhysics
{
    /// <summary>
    /// A solved launch: the speed and elevation angle (degrees) that carry the ball over the
    /// horizontal Distance to the target, and the same launch as a world-space velocity.
    /// </summary>
    public class BallPhysicsTarget
    {
        public BallPhysicsTarget(float speed, float angle, float distance, Vector3 directionAndSpeed)
        {
            Speed = speed;
            Angle = angle;
            Distance = distance;
            DirectionAndSpeed = directionAndSpeed;
        }

        public float Speed { get; }

        public float Angle { get; }

        public float Distance { get; }

        public Vector3 DirectionAndSpeed { get; }
    }

    /// <summary>
    /// Projectile math for a ball under gravity alone (no drag, no spin).
    /// </summary>
    public static class BallPhysicsHelper
    {
        /// <summary>
        /// Radius the ball is set up with in BallUnity; its centre never goes lower than this.
        /// </summary>
        private const float BALL_RADIUS = 0.325f;

        /// <summary>
        /// A target on or below the floor is lifted to the height of the ball's centre when it rests
        /// on the floor, so the ball lands there instead of sinking into it (as BallScript does).
        /// </summary>
        public static Vector3 SetTargetForBall(Vector3 targetPosition)
        {
            if (Mathf.Approximately(0f, targetPosition.y) || targetPosition.y < 0f)
            {
                targetPosition.y = BALL_RADIUS;
            }

            return targetPosition;
        }

        /// <summary>
        /// Solves the elevation for a launch at the given speed. Of the two elevations that reach
        /// the target, downAngle picks the flatter one. A target out of reach at that speed gets the
        /// elevation that carries the ball furthest.
        /// </summary>
        public static BallPhysicsTarget CalculatePhysicsTargetWithSpeed(Vector3 fromPosition, Vector3 targetPosition,
                                                                        float speed, bool downAngle)
        {
            float gravity = Physics.gravity.magnitude;
            GetDistanceAndHeight(fromPosition, targetPosition, out float distance, out float height);

            // tan(angle) = (v² ± sqrt(v⁴ - g(g·d² + 2·h·v²))) / (g·d)
            float speedSquared = speed * speed;
            float discriminant = speedSquared * speedSquared -
                                 gravity * (gravity * distance * distance + 2f * height * speedSquared);
            float root = Mathf.Sqrt(Mathf.Max(0f, discriminant));
            float tangent = (speedSquared + (downAngle ? -root : root)) / (gravity * distance);
            float angle = Mathf.Atan(tangent) * Mathf.Rad2Deg;

            return CreateTarget(fromPosition, targetPosition, speed, angle, distance);
        }

        /// <summary>
        /// Solves the speed for a launch at the given elevation (degrees). The elevation must point
        /// above the straight line to the target, or no speed reaches it.
        /// </summary>
        public static BallPhysicsTarget CalculatePhysicsTargetWithAngle(Vector3 fromPosition, Vector3 targetPosition,
                                                                        float angle)
        {
            float gravity = Physics.gravity.magnitude;
            GetDistanceAndHeight(fromPosition, targetPosition, out float distance, out float height);

            // v² = g·d² / (2·cos²(angle)·(d·tan(angle) - h))
            float radians = angle * Mathf.Deg2Rad;
            float cosine = Mathf.Cos(radians);
            float speed = Mathf.Sqrt(gravity * distance * distance /
                                     (2f * cosine * cosine * (distance * Mathf.Tan(radians) - height)));

            return CreateTarget(fromPosition, targetPosition, speed, angle, distance);
        }

        /// <summary>
        /// One step of Heun's method for a body under a constant acceleration: the velocity is
        /// advanced with the acceleration, and the position with the mean of the old and new
        /// velocities (exact while the acceleration stays constant).
        /// </summary>
        public static void Heuns(float deltaTime, Vector3 position, Vector3 velocity, Vector3 acceleration,
                                 out Vector3 newPosition, out Vector3 newVelocity)
        {
            newVelocity = velocity + acceleration * deltaTime;
            newPosition = position + (velocity + newVelocity) * 0.5f * deltaTime;
        }

        /// <summary>
        /// iterations + 1 points of the arc, evenly spaced over the horizontal distance: x is the
        /// horizontal distance from the launch point, y the height above it.
        /// </summary>
        public static Vector2[] ProjectileArcPoints(int iterations, float speed, float distance, float gravity,
                                                    float angle)
        {
            float radians = angle * Mathf.Deg2Rad;
            float cosine = Mathf.Cos(radians);
            float tangent = Mathf.Tan(radians);
            float drop = gravity / (2f * speed * speed * cosine * cosine);

            Vector2[] points = new Vector2[iterations + 1];
            for (int i = 0; i <= iterations; i++)
            {
                float x = distance * i / iterations;
                points[i] = new Vector2(x, x * tangent - drop * x * x);
            }

            return points;
        }

        private static void GetDistanceAndHeight(Vector3 fromPosition, Vector3 targetPosition, out float distance,
                                                 out float height)
        {
            Vector3 direction = targetPosition - fromPosition;
            height = direction.y;
            direction.y = 0f;
            distance = direction.magnitude;
        }

        private static BallPhysicsTarget CreateTarget(Vector3 fromPosition, Vector3 targetPosition, float speed,
                                                      float angle, float distance)
        {
            Vector3 horizontal = targetPosition - fromPosition;
            horizontal.y = 0f;
            float radians = angle * Mathf.Deg2Rad;

            Vector3 directionAndSpeed = horizontal.normalized * (speed * Mathf.Cos(radians));
            directionAndSpeed.y = speed * Mathf.Sin(radians);

            return new BallPhysicsTarget(speed, angle, distance, directionAndSpeed);
        }
    }
}
