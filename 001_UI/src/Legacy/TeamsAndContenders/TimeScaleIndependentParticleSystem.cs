/*
 * Keeps a particle system animating while the game's time scale is near zero. Each frame it
 * records the real time since startup. When the time scale is below 0.01, it advances the
 * particles by the real elapsed time and exposes that gap as DeltaTime for other components.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TimeScaleIndependentParticleSystem : MonoBehaviour
    {
        #region Public Fields

        /// <summary>
        /// Updated only while time is frozen; between freezes it keeps its last value.
        /// </summary>
        public float DeltaTime { get; private set; }

        #endregion Public Fields

        #region Editor Serializable Fields

        [SerializeField]
        private ParticleSystem _particleSystem;

        #endregion Editor Serializable Fields

        #region Private Fields

        private float _previousTimeScaleSinceStartup;

        #endregion Private Fields

        #region Mono Methods

        private void Awake()
        {
            _previousTimeScaleSinceStartup = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            if (Time.timeScale < 0.01f)
            {
                float currentTimeSinceStartup = Time.realtimeSinceStartup;
                // Example: frames at 10.00 s and 10.02 s of real time give a DeltaTime of 0.02,
                // and Max keeps it from going negative. Simulate is then called with restart
                // false, so it continues from the current state, and with withChildren false, so
                // child systems are not advanced.
                DeltaTime = Mathf.Max(currentTimeSinceStartup - _previousTimeScaleSinceStartup, 0);
                _previousTimeScaleSinceStartup = currentTimeSinceStartup;
                // The reference time also updates while unpaused, so the first frozen frame gets
                // only the gap since the previous frame.
                _particleSystem?.Simulate(DeltaTime, false, false);
            }
            else
            {
                _previousTimeScaleSinceStartup = Time.realtimeSinceStartup;
            }
        }

        #endregion Mono Methods
    }
}
