/*
 * Moves this object by a ball physics simulator instead of Unity's own stepping. Awake finds the
 * simulator and turns off automatic simulation, Start initialises it at the current position, and
 * LateUpdate steps it once per frame.
 */
using UnityEngine;

#nullable enable

namespace BallPhysics
{
    public class BallUnity : MonoBehaviour
    {
        [SerializeField]
        public IBallPhysicsSimulate? BallPhysics;

        private BallPhysicsSimulateResult? _ballPhysicsSimulateResult;

        private void Awake()
        {
            BallPhysics = FindObjectOfType<BallPhysicsUnity>();
            Physics.autoSimulation = false;
        }

        private void Start()
        {
            BallPhysics?.Init(0.325f, 0.26f,
                              transform.position, null);
        }

        private void LateUpdate()
        {
            _ballPhysicsSimulateResult = BallPhysics?.OnFixedUpdate();

            // Without a simulator or a result, the transform is left unchanged.
            if (_ballPhysicsSimulateResult == null) return;
            transform.position = _ballPhysicsSimulateResult.Position;
            transform.rotation = _ballPhysicsSimulateResult.Rotation;
        }
    }
}
