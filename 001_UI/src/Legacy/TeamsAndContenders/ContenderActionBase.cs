/*
 * Base class for contender actions. Init stores the contender, and it must be called before the
 * timing properties or pass helpers are used. Frame constants are turned into the number of
 * seconds into each animation at which the contender meets the ball. The pass helpers start the
 * bounce animation early by that amount, so contact lines up with the ball's arrival. Nothing
 * starts unless GameRules reports the game ready for play.
 */
using Core;
using Core.Attributes;
using Rules;
using VolleyballChampionshipsMultiCommonTypes;
using ClientNetworkLayer.Logic;
using Sounds;
using UnityEngine;

namespace Legacy.TeamsAndContenders {
    public class ContenderActionBase : CoreBehaviour {
        /// <summary>
        /// Each pair gives an animation's total frame count and the frame of ball contact.
        /// </summary>
        protected const int FRAMES_ON_PASS_TOP_ANIMATION = 32;
        protected const int FRAME_PASS_TOP = 15;
        protected const int FRAMES_ON_PASS_DOWN_ANIMATION = 29;
        protected const int FRAME_PASS_DOWN = 11;

        protected const int FRAMES_ON_STRIKE_ANIMATION = 39;
        protected const int FRAME_STRIKE = 29;

        protected const int FRAMES_ON_TRICK_ANIMATION = 22;
        protected const int FRAME_TRICK_STRIKE = 19;

        public ContenderScript Contender { get; private set; }

        [CoreInject]
        protected GameRules GameRules;

        [CoreInject]
        protected OutgoingClientRequestsQueue OutgoingClientRequestsQueue;

        public virtual void Init(ContenderScript contender) {
            Contender = contender;
        }

        public float TimeStrike {
            get {
                // The animation length is scaled by the contact frame's share. For example, a 1.3
                // s AttackJump gives 1.3 / 39 * 29 ≈ 0.967 s.
                return Contender.Animation.GetAnimationTime (ContenderAnimationType.AttackJump) / FRAMES_ON_STRIKE_ANIMATION * FRAME_STRIKE;
            }
        }

        public float TimeTrick {
            get {
                return Contender.Animation.GetAnimationTime (ContenderAnimationType.Trick) / FRAMES_ON_TRICK_ANIMATION * FRAME_TRICK_STRIKE;
            }
        }

        public float TimePassTop {
            get {
                return Contender.Animation.GetAnimationTime (ContenderAnimationType.BallBounceTop) / FRAMES_ON_PASS_TOP_ANIMATION * FRAME_PASS_TOP;
            }
        }

        public float TimePassDown {
            get {
                return Contender.Animation.GetAnimationTime (ContenderAnimationType.BallBounceBottom) / FRAMES_ON_PASS_DOWN_ANIMATION * FRAME_PASS_DOWN;
            }
        }

        /// <summary>
        /// Checked by every action before it animates or touches the ball.
        /// </summary>
        public bool CanStartAnimation => GameRules.IsGameReadyForPlay;

        public void PrepareForPassDownOnPosition (Vector3 position, float timeToTarget) {
            float timeToAnimateHandler = TimePassDown;
            // For example, a 1.0 s BallBounceBottom gives TimePassDown ≈ 1.0 / 29 * 11 ≈ 0.38 s.
            // With timeToTarget 1.0 the animation starts after about 0.62 s, and if the ball
            // arrives sooner than 0.38 s it starts at once.
            float timeToStartAnimation = timeToTarget - timeToAnimateHandler;
            if (timeToStartAnimation < 0) {
                if (CanStartAnimation) {
                    Contender.Animation.StartBallBounceBottom (0);
                }
            } else {
                if (CanStartAnimation) {
                    Contender.Animation.StartBallBounceBottom (timeToStartAnimation);
                }
            }
        }

        public void PrepareForPassTopOnPosition (Vector3 position, float timeToTarget) {
            float timeToAnimateHandler = TimePassTop;
            // Same scheduling as the pass-down, using the top-bounce contact frame (15 of 32).
            float timeToStartAnimation = timeToTarget - timeToAnimateHandler;
            if (timeToStartAnimation < 0) {
                if (CanStartAnimation) {
                    Contender.Animation.StartBallBounceTop (0);
                }
            } else {
                if (CanStartAnimation) {
                    Contender.Animation.StartBallBounceTop (timeToStartAnimation);
                }
            }
        }
    }
}
