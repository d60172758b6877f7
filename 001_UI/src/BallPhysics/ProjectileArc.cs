/*
 * Previews and fires a ball shot from a fire point to a target. Each frame the MonoBehaviour
 * computes a launch from either a fixed speed or a fixed angle and draws the predicted path into a
 * LineRenderer. Its OnGUI offers FIRE and RESET buttons and, while the simulator reports it is not
 * started, a slider that scrubs the simulation time. The static ProjectileArcExtension holds the
 * shared logic: the same BallPhysicsTarget computation feeds both the drawn arc and the velocity
 * handed to the simulator.
 */
using System.Collections.Generic;
using UnityEngine;

#nullable enable

namespace BallPhysics
{
    public class ProjectileArc : MonoBehaviour
    {
        /// <summary>
        /// Number of steps drawn; the accurate preview draws this many plus one points.
        /// </summary>
        [SerializeField]
        [Range(5, 50)]
        private int _iterations = 20;

        [SerializeField]
        [Range(20f, 90f)]
        private float _angle = 45;

        [SerializeField]
        [Range(0f, 100f)]
        private float _speed = 45;

        /// <summary>
        /// True computes the launch from _speed (together with _downAngle), false computes it from
        /// _angle.
        /// </summary>
        [SerializeField]
        private bool _useSpeed = true;

        [SerializeField]
        private LineRenderer _lineRenderer = null!;

        [SerializeField]
        private GameObject _ballPhysicSimulateGameObject = null!;
        private IBallPhysicsSimulate _ballPhysicsSimulate = null!;

        [SerializeField]
        private Transform _firePoint = null!;

        [SerializeField]
        private Transform _target = null!;

        [SerializeField]
        private bool _downAngle = true;

        /// <summary>
        /// Selects the stepped Heun preview in world space instead of the analytic arc in local
        /// space.
        /// </summary>
        [SerializeField]
        private bool UseAccurate = false;

        [SerializeField]
        private float _timeOfFlight;

        private float _currentSimulationTime;
        /// <summary>
        /// When set, the preview aims here instead of at the live target; RESET clears it.
        /// </summary>
        private Vector3? _fixedPosition;

        private void Awake()
        {
            // Resolves the simulator as a component on the referenced object; FireBall does
            // nothing if this lookup found none.
            _ballPhysicsSimulate = _ballPhysicSimulateGameObject.GetComponent<IBallPhysicsSimulate>();
        }

        private void Update()
        {
            Vector3 targetPosition = _fixedPosition ?? _target.position;
            ProjectileArcExtension.SimulateArc(_firePoint.position, targetPosition, _lineRenderer, UseAccurate,
                                               _useSpeed, _downAngle, _angle, _speed, _iterations);
        }

        private void OnGUI()
        {
            GUI.skin.button.fontSize = 30;
            GUI.skin.horizontalSlider.fixedHeight = 32;
            GUI.skin.horizontalSliderThumb.fixedHeight = 32;
            GUI.skin.horizontalSliderThumb.fixedWidth = 32;

            // The layout area fills the screen's safe area, minus a 20-pixel margin on each side.
            GUILayout.BeginArea(new Rect(20, 20, Screen.safeArea.width - 40,
                                         Screen.safeArea.height - 40));
            if (GUILayout.Button("FIRE"))
            {
                Fire();
            }

            if (GUILayout.Button("RESET"))
            {
                _fixedPosition = null;
            }

            // A null simulator yields null rather than false here, so the slider stays hidden. It
            // appears only when a simulator exists and reports that it is not started.
            if (_ballPhysicsSimulate?.IsStarted == false)
            {
                _currentSimulationTime = GUILayout
                   .HorizontalSlider(_currentSimulationTime, 0f, _ballPhysicsSimulate.GetLastSimulationTime(),
                                     GUILayout.ExpandWidth(true));

                // Writing the slider value back on every pass scrubs the stored simulation between
                // 0 and its last recorded time.
                _ballPhysicsSimulate.CurrentTime = _currentSimulationTime;
            }

            GUILayout.EndArea();
        }

        /// <summary>
        /// Fires at the live target position, not at _fixedPosition.
        /// </summary>
        public void Fire() => ProjectileArcExtension
           .FireBall(_firePoint.position, _target.position, _ballPhysicsSimulate, _useSpeed, _speed, _angle,
                     _downAngle);
    }

    public static class ProjectileArcExtension
    {
        /// <summary>
        /// Draws the predicted path of a launch into the LineRenderer, using the speed-based or
        /// angle-based solution chosen by useSpeed.
        /// </summary>
        public static void SimulateArc(Vector3 fromPosition, Vector3 targetPosition,
                                       LineRenderer lineRenderer, bool useAccurate, bool useSpeed,
                                       bool downAngle, float angle, float speed, int iterations)
        {
            // Accurate preview: integrates the motion step by step with Heun's method under
            // Physics.gravity at the fixed physics step, in world space.
            void UpdateArc2(Vector3 startingPosition, Vector3 directionAndSpeed)
            {
                lineRenderer.useWorldSpace = true;

                // Each point is written before stepping, so the first point is the start; e.g. 20
                // iterations at a 0.02 s step give 21 points spanning 0.4 s.
                int count = iterations + 1;
                lineRenderer.positionCount = count;
                for (int i = 0; i < count; i++)
                {
                    lineRenderer.SetPosition(i, startingPosition);

                    BallPhysicsHelper.Heuns(Time.fixedDeltaTime,
                                            startingPosition, // Current Position
                                            directionAndSpeed, // Current Velocity
                                            Physics.gravity, //             Gravity
                                            out Vector3 newPosition, out Vector3 newVelocity);

                    startingPosition = newPosition;
                    directionAndSpeed = newVelocity;
                }

                lineRenderer.material.color = Color.white;
            }

            // Analytic preview: samples the ideal arc from speed, distance, gravity magnitude and
            // angle, in the renderer's local space.
            void UpdateArc(float internalSpeed, float internalDistance, float internalGravity,
                           float internalAngle)
            {
                lineRenderer.useWorldSpace = false;

                Vector2[] points = BallPhysicsHelper.ProjectileArcPoints(iterations, internalSpeed,
                                                                         internalDistance,
                                                                         internalGravity, internalAngle);

                Vector3[] vectorPoints = new Vector3[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    // Horizontal x maps to local Z and height y maps to local Y, so the arc lies
                    // in the object's local Y–Z plane.
                    vectorPoints[i] = new Vector3(0f, points[i].y, points[i].x);
                }

                lineRenderer.positionCount = points.Length;
                lineRenderer.SetPositions(vectorPoints);

                lineRenderer.material.color = Color.white;
            }


            // Both previews share this launch solution, and FireBall computes it the same way.
            BallPhysicsTarget target = useSpeed
                ? BallPhysicsHelper.CalculatePhysicsTargetWithSpeed(fromPosition, targetPosition, speed,
                                                                    downAngle)
                : BallPhysicsHelper.CalculatePhysicsTargetWithAngle(fromPosition, targetPosition, angle);

            if (useAccurate)
            {
                UpdateArc2(fromPosition, target.DirectionAndSpeed);
                return;
            }

            // Only the magnitude of Physics.gravity is passed to the analytic arc.
            UpdateArc(target.Speed, target.Distance, Physics.gravity.magnitude, target.Angle);
        }

        /// <summary>
        /// Adjusts the target with SetTargetForBall and computes the launch velocity. It then has
        /// the simulator build a list of results from that velocity, stores the list with
        /// SetSimulation and starts it.
        /// </summary>
        public static void FireBall(Vector3 fromPosition, Vector3 targetPosition,
                                    IBallPhysicsSimulate? ballPhysicsSimulate, bool useSpeed, float speed,
                                    float angle, bool downAngle)
        {
            // Nothing happens without a simulator.
            if (ballPhysicsSimulate == null) return;

            Vector3 actualTargetPosition = BallPhysicsHelper.SetTargetForBall(targetPosition);

            BallPhysicsTarget target = useSpeed
                ? BallPhysicsHelper.CalculatePhysicsTargetWithSpeed(fromPosition, actualTargetPosition, speed,
                                                                    downAngle)
                : BallPhysicsHelper.CalculatePhysicsTargetWithAngle(fromPosition, actualTargetPosition,
                                                                    angle);

            List<BallPhysicsSimulateResult> result = ballPhysicsSimulate.AddVelocity(target.DirectionAndSpeed, 4f);
            ballPhysicsSimulate.SetSimulation(result);
            ballPhysicsSimulate.Start();
        }

        /// <summary>
        /// Returns the Time of the last recorded result, or 0 when there is no simulator or its
        /// simulation is null or empty; e.g. results at 0, 0.02 and 0.04 give 0.04.
        /// </summary>
        public static float GetLastSimulationTime(this IBallPhysicsSimulate? ballPhysicsSimulate) =>
            ballPhysicsSimulate?.CurrentSimulation is { } currentSimulation && ballPhysicsSimulate != null &&
            ballPhysicsSimulate.CurrentSimulation?.Count > 0
                ? currentSimulation[ballPhysicsSimulate.CurrentSimulation.Count - 1].Time
                : 0f;
    }
}
