using System.Collections.Generic;
using UnityEngine;

#nullable enable

namespace BallPhysics
{
    /// <summary>
    /// Records a whole flight up front, one fixed physics step per sample (gravity only, stepped with
    /// Heun's method), then plays the recording back one sample per OnFixedUpdate.
    /// </summary>
    public class BallPhysicsUnity : MonoBehaviour, IBallPhysicsSimulate
    {
        private Vector3 _velocity;
        private List<BallPhysicsSimulateResult>? _currentSimulation;

        public float CurrentTime { get; set; }

        public bool IsStarted { get; private set; }

        public Vector3 StartingPosition { get; private set; }

        public Vector3 Position { get; set; }

        public Quaternion Rotation { get; set; }

        public List<BallPhysicsSimulateResult>? CurrentSimulation => _currentSimulation;

        /// <summary>
        /// Radius and mass do not change a flight under gravity alone; the ball starts at rest on
        /// startingPosition.
        /// </summary>
        public void Init(float radius, float mass, Vector3 startingPosition, PhysicsScene? physicsScene = null)
        {
            StartingPosition = startingPosition;
            Reset();
        }

        /// <summary>
        /// Gives the ball the velocity and records the flight that follows; the ball itself is put
        /// back where it was, so the recording can be installed and played.
        /// </summary>
        public List<BallPhysicsSimulateResult> AddVelocity(Vector3 directionAndSpeed, float simulationTime = 4)
        {
            _velocity = directionAndSpeed;
            return Simulate(simulationTime, true, true);
        }

        /// <summary>
        /// Steps the ball from its current pose and velocity for simulationTime seconds. With
        /// storeValues and restoreValues the ball is put back to its pose and velocity from before;
        /// otherwise it is left at the end of the flight.
        /// </summary>
        public List<BallPhysicsSimulateResult> Simulate(float simulationTime = 4, bool storeValues = false,
                                                        bool restoreValues = false)
        {
            Vector3 storedPosition = Position;
            Vector3 storedVelocity = _velocity;

            float deltaTime = Time.fixedDeltaTime;
            float time = 0f;
            List<BallPhysicsSimulateResult> results = new List<BallPhysicsSimulateResult>
            {
                new BallPhysicsSimulateResult(time, Position, Rotation, _velocity)
            };

            while (time < simulationTime)
            {
                BallPhysicsHelper.Heuns(deltaTime, Position, _velocity, Physics.gravity,
                                        out Vector3 newPosition, out Vector3 newVelocity);
                Position = newPosition;
                _velocity = newVelocity;
                time += deltaTime;
                results.Add(new BallPhysicsSimulateResult(time, Position, Rotation, _velocity));
            }

            if (storeValues && restoreValues)
            {
                Position = storedPosition;
                _velocity = storedVelocity;
            }

            return results;
        }

        public void SetSimulation(List<BallPhysicsSimulateResult> simulationData)
        {
            _currentSimulation = simulationData;
            CurrentTime = 0f;
        }

        /// <summary>
        /// While playing, moves one fixed step on and stops after the last sample. Returns the pose
        /// of the sample at CurrentTime, or null while nothing is recorded.
        /// </summary>
        public BallPhysicsSimulateResult? OnFixedUpdate()
        {
            if (_currentSimulation == null || _currentSimulation.Count == 0) return null;

            if (IsStarted)
            {
                CurrentTime += Time.fixedDeltaTime;
                if (CurrentTime >= _currentSimulation[_currentSimulation.Count - 1].Time)
                {
                    IsStarted = false;
                }
            }

            BallPhysicsSimulateResult result = _currentSimulation[0];
            foreach (BallPhysicsSimulateResult sample in _currentSimulation)
            {
                if (sample.Time > CurrentTime) break;
                result = sample;
            }

            Position = result.Position;
            Rotation = result.Rotation;
            _velocity = result.Velocity;
            return result;
        }

        /// <summary>
        /// Back to rest on the starting position, with nothing recorded.
        /// </summary>
        public void Reset()
        {
            IsStarted = false;
            CurrentTime = 0f;
            _currentSimulation = null;
            Position = StartingPosition;
            Rotation = Quaternion.identity;
            _velocity = Vector3.zero;
        }

        public void Stop()
        {
            IsStarted = false;
        }

        /// <summary>
        /// Plays the installed recording from its start.
        /// </summary>
        public void Start()
        {
            CurrentTime = 0f;
            IsStarted = _currentSimulation != null;
        }
    }
}
