/*
 * Drives a trail behind a moving object, with its look scaled by the object's speed. Start derives
 * speed bounds from the action times of the user and AI controllers at the current difficulty, or
 * uses fixed bounds when either controller is missing. OnPositionChanged turns each position step
 * into a speed ratio, shapes the particle systems according to the effect type, and places the
 * trail at height 1. Serve events start playback according to the effects manager's last effect
 * state, while ground, stadium and gameplay-error events stop it one second later.
 * _gameHasBeenStarted decides whether WakeUp resumes playback.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using Match.InGameEvents;
using Rules;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TrailShadowManager : CoreBehaviour
    {
        #region Editor Fields

        /// <summary>
        /// Supplies the real elapsed time when Time.deltaTime is 0.
        /// </summary>
        [SerializeField]
        private TimeScaleIndependentParticleSystem _timeIndependentSystem;

        /// <summary>
        /// Trajectory have Child with it's particles.
        /// </summary>
        [SerializeField]
        private List<ParticleSystem> _particleSystem;

        [SerializeField]
        private TeamGamePlayControllerMatch _userController;

        [SerializeField]
        private TeamGamePlayControllerMatch _aiController;

        /// <summary>
        /// Selects which affector uses the speed ratio. Values other than Fire, Lightning and
        /// Nature leave the particles unchanged.
        /// </summary>
        [SerializeField]
        private TrailEffectType _effectType;

        #endregion Editor Fields

        #region Private Fields

        private float _userActionMinimalTime;

        private float _userActionMaximalTime;

        private float _aiActionMinimalTime;

        private float _aiActionMaximalTime;

        /// <summary>
        /// Divided by the shortest action time to give the top speed.
        /// </summary>
        private float _maximalDistance = 18f;

        /// <summary>
        /// Divided by the longest action time to give the bottom speed.
        /// </summary>
        private float _minimalDistance = 0.1f;

        private float _maximalVelocity;

        private float _minimalVelocity;

        /// <summary>
        /// Set by serve events and SetGameStarted, and cleared by StopDelayed. WakeUp resumes
        /// playback only while it is true.
        /// </summary>
        private bool _gameHasBeenStarted;

        /// <summary>
        /// Previous position passed to OnPositionChanged. Only the fallback branch of Start seeds
        /// it with the object's position; otherwise it starts at zero.
        /// </summary>
        private Vector3 _lastSavedPosition;

        private Vector3 _previous;

        private Time _lastTime;

        #endregion Private Fields

        [CoreInject]
        private EffectsManager _effectsManager;

        [CoreInject]
        private GameRules _gameRules;


        #region MONO Methods

        private void Start()
        {
            // Example: if the sixteen times span 0.6 to 2.0 seconds, the top speed is 18 / 0.6 =
            // 30 and the bottom speed is 0.1 / 2.0 = 0.05.
            if (_userController != null && _aiController != null)
            {
                List<float> totalActions = new List<float>();
                totalActions.Add(_userController.Serve.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Serve.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Pass.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Pass.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Defense.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Defense.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Strike.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_userController.Strike.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));

                totalActions.Add(_aiController.Serve.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Serve.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Pass.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Pass.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Defense.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Defense.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Strike.PassValues.GetMaxTimeOnAction(_gameRules.DifficultyLevel));
                totalActions.Add(_aiController.Strike.PassValues.GetMinTimeOnAction(_gameRules.DifficultyLevel));

                // Sorting ascending puts the shortest time first and the longest last.
                totalActions.Sort();

                float maximumTime = totalActions[totalActions.Count - 1];
                float minimumTime = totalActions[0];

                _maximalVelocity = _maximalDistance / minimumTime;
                _minimalVelocity = _minimalDistance / maximumTime;

                // Event subscriptions happen only in this branch. Without both controllers,
                // playback depends on callers of the public methods.
                CoreGameEventsManager.Subscribe<TeamServedBallEvent>(OnTeamServedBallEvent);
                CoreGameEventsManager.Subscribe<BallTouchedArenaEvent>(OnBallTouchedGroundEvent);
                CoreGameEventsManager.Subscribe<BallTouchedStadiumEvent>(OnBallTouchedGroundEvent);
                CoreGameEventsManager.Subscribe<GamePlayErrorEvent>(OnGamePlayErrorEvent);
            }
            else
            {
                _lastSavedPosition = transform.position;
                // Fixed bounds used when either controller is missing.
                _minimalVelocity = 2f;
                _maximalVelocity = 200f;
            }
        }

        #endregion MONO Methods

        #region Public Methods

        public void SetGameStarted(bool gameHasBeenStarted)
        {
            _gameHasBeenStarted = gameHasBeenStarted;
        }

        /// <summary>
        /// Wakes up game object, if not already awake, and if the game has already started, 
        /// starts particle stegam according to last effect state.
        /// </summary>
        public void WakeUp()
        {
            // Activating first lets Play pass its active-in-hierarchy check.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            if (_gameHasBeenStarted)
            {
                PlayOrStop();
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Stop()
        {
            Play(false);
        }

        private void Play(bool play)
        {
            try
            {
                // Unity reports a destroyed component as equal to null, so a call that arrives
                // after destruction returns here.
                if (this == null)
                {
                    return;
                }

                if (_particleSystem?.Count > 0)
                {
                    // Inactive objects are skipped. Each system is started only if not playing and
                    // stopped only if not stopped, so repeated calls do not restart playback.
                    if (gameObject?.activeInHierarchy ?? false)
                    {
                        foreach (ParticleSystem childParticleSystem in _particleSystem)
                        {
                            if (play)
                            {
                                if (!childParticleSystem.isPlaying)
                                {
                                    childParticleSystem.Play();
                                }
                            }
                            else
                            {
                                if (!childParticleSystem.isStopped)
                                {
                                    childParticleSystem.Stop();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged rather than rethrown, so the caller continues.
                CoreLogger.Log(this, $"Exception occur while playing trail. {e}", LogLevel.Error);
            }
        }

        /// <summary>
        /// Starts particle steam according to last effect state.
        /// </summary>
        private void PlayOrStop()
        {
            // Plays when the effects manager's last effect state is true, and stops otherwise.
            Play(_effectsManager.GetLastEffectState());
        }

        #endregion Public Methods

        #region Event Handlers

        public void StopDelayed()
        {
            if (this == null || gameObject == null)
            {
                return;
            }

            // Cleared at once so that a WakeUp during the delay does not resume playback.
            _gameHasBeenStarted = false;

            // Coroutines cannot start on an inactive object, so an inactive trail is left as it
            // is.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(InvokeWithDelayCoroutine(() =>
                {
                    Play(false);
                }, 1f));
            }
        }

        public void OnTeamServedBall(ContenderScript servingContender, GameRulesServing servingRules)
        {
            // Same as the serve event handler; the contender and serving rules are not read.
            _gameHasBeenStarted = true;
            PlayOrStop();
        }

        public void OnPositionChanged(Vector3 currentPosition)
        {
            // Euclidean distance from the last saved position.
            float vrpDistance = Mathf.Sqrt(Mathf.Pow(currentPosition.x - _lastSavedPosition.x, 2) + Mathf.Pow(currentPosition.y - _lastSavedPosition.y, 2) + Mathf.Pow(currentPosition.z - _lastSavedPosition.z, 2));

            // Example: 0.3 units moved in a 0.02 second frame gives 15 units per second.
            float vrpVelocity = vrpDistance / (Time.deltaTime > 0 ? Time.deltaTime : _timeIndependentSystem.DeltaTime);

            _lastSavedPosition = currentPosition;

            // Continuing with bounds 0.05 and 30: (15 + 0.05) / 30 ≈ 0.50, which the affectors
            // then scale and clamp.
            float vrpVelocityPercentage = (vrpVelocity + _minimalVelocity) / _maximalVelocity;

            AffectParticleSystem(vrpVelocityPercentage);

            // The trail follows in x and z at a fixed height of 1.
            transform.position = new Vector3(currentPosition.x, 1, currentPosition.z);
        }

        #endregion Event Handlers

        #region Particle System Speed Affectors

        /// <summary>
        /// Nature reads the first two particle systems, while Fire and Lightning read only the
        /// first, so the list must be at least that long for the chosen type.
        /// </summary>
        private void AffectParticleSystem(float velocityPercentage)
        {
            switch (_effectType)
            {
                case TrailEffectType.Fire:
                    AffectWithFire(velocityPercentage);
                    break;

                case TrailEffectType.Lightning:
                    AffectWithLightning(velocityPercentage);
                    break;

                case TrailEffectType.Nature:
                    AffectWithNature(velocityPercentage);
                    break;
            }
        }

        private void AffectWithNature(float vrpVelocityPercentage)
        {
            // Nature seeds sync.
            var rateOverTimeOne = _particleSystem[0].emission;
            // Example: a ratio of 0.5 gives 1.5 for both the distance emission multiplier and the
            // start speed, each clamped to 1–2. The second system's start speed becomes 6, clamped
            // to 2–10.
            rateOverTimeOne.rateOverDistanceMultiplier = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 3f), 2f), 1f);

            var mainPartical = _particleSystem[0].main;
            mainPartical.startSpeed = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 3f), 2f), 1f);

            var mainPartical2 = _particleSystem[1].main;
            mainPartical2.startSpeed = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 12f), 10), 2);
        }

        private void AffectWithFire(float vrpVelocityPercentage)
        {
            var mainPatical = _particleSystem[0].main;
            // Example: a ratio of 0.5 gives a start size of 2, clamped to 1–3.
            mainPatical.startSize = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 4f), 3f), 1f);
        }

        private void AffectWithLightning(float vrpVelocityPercentage)
        {
            var mainPatical = _particleSystem[0].main;
            // Example: a ratio of 0.5 gives a start size of 1.5, clamped to 1–2, and a shape
            // radius of 0.8, clamped to 0.1–1.5.
            mainPatical.startSize = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 3), 2), 1);

            var shape = _particleSystem[0].shape;
            shape.radius = Mathf.Max(Mathf.Min((vrpVelocityPercentage * 1.6f), 1.5f), 0.1f);
        }

        #endregion Particle System Speed Affectors

        #region Game Events

        private void OnGamePlayErrorEvent(object sender, EventArgs e)
        {
            StopDelayed();
        }

        private void OnTeamServedBallEvent(object sender, EventArgs arg)
        {
            _gameHasBeenStarted = true;
            PlayOrStop();
        }

        /// <summary>
        /// Shared by the arena and stadium touch events.
        /// </summary>
        private void OnBallTouchedGroundEvent(object sender, EventArgs arg)
        {
            StopDelayed();
        }

        #endregion Game Events

        #region Dispose

        protected override void DisposeMembers()
        {
            base.DisposeMembers();
        }

        #endregion Dispose
    }
}
