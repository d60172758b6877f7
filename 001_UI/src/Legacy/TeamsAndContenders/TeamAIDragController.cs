/*
 * Simulates a player's drag gesture for AI shots by watching a changing render scale and firing
 * one complete drag at a chosen moment. DecideWhatKindOfShootToMake stores the shot parameters and
 * starts the clock. OnEventRenderScaleValueChanged is then called as the scale changes and
 * performs the drag once the scale reaches or passes BestSize, with some randomness near it.
 */
using Core.Collections;
using Legacy.TeamsAndContenders.Types;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamAIDragController
    {
        public Drag Drag;
        public bool IsDragForServe = false;
        /// <summary>
        /// Number of full scale passes to let go by before any shot can fire.
        /// </summary>
        public int SkipPassCount = 0;

        private float _startTime;
        private float _serveDragTime;
        private int _skippedPassCount;

        public float BestSize { get; private set; }
        public float BestSizeEpsilon { get; private set; }
        public Vector3 StartingPosition { get; private set; }
        public Vector3 EndingPosition { get; private set; }
        public bool ContinuousLerp { get; private set; }
        public float EndingScale { get; private set; }
        public float StartingScale { get; private set; }
        public float TimeBallGetToTarget { get; private set; }
        public float TimeFromStartingToEndingScale { get; private set; }
        public bool BestIsEndingScale { get; private set; }

        public bool IsScalingUp => EndingScale > StartingScale;

        public bool OnEventRenderScaleValueChanged(float currentScale, float time)
        {
            // While passes are being skipped, a pass counts as finished when time reaches 1.
            if (SkipPassCount > _skippedPassCount)
            {
                if (Mathf.Approximately(1f, time))
                {
                    _skippedPassCount++;
                }
                return false;
            }

            // Outside serves, the shot is forced once 0.08 s or less of the ball's flight remains
            // since setup.
            if (!IsDragForServe && TimeBallGetToTarget - (Time.time - _startTime) <= 0.08f)
            {
                MakeActionNow();
                return true;
            }
            // Positive difference means the scale is below BestSize, negative means above; hitting
            // it exactly fires with a 1 in 2 chance.
            var difference = BestSize - currentScale;
            if (Mathf.Approximately(0f, difference) && CollectionsExtension.Random.Range(0, 2) == 1)
            {
                MakeActionNow();
                return true;
            }
            // Above the best size while growing means it was passed, so fire; while shrinking
            // toward it, fire with a 1 in 2 chance once within BestSizeEpsilon. The else branch
            // mirrors this for a scale below the best size.
            if (difference < 0f)
            {
                if (IsScalingUp)
                {
                    MakeActionNow();
                    return true;
                }
                else if (Mathf.Abs(difference) <= BestSizeEpsilon && !IsScalingUp
                    && CollectionsExtension.Random.Range(0, 2) == 1)
                {
                    MakeActionNow();
                    return true;
                }
            }
            else
            {
                if (!IsScalingUp)
                {
                    MakeActionNow();
                    return true;
                }
                else if (Mathf.Abs(difference) <= BestSizeEpsilon && IsScalingUp
                    && CollectionsExtension.Random.Range(0, 2) == 1)
                {
                    MakeActionNow();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replays a whole drag in one call, jumping straight to EndingPosition.
        /// </summary>
        public void MakeActionNow()
        {
            Drag.ResetDrag();
            Drag.StartDrag();
            Drag.MoveDrag(EndingPosition);
            Drag.EndDrag();
        }

        public void DecideWhatKindOfShootToMake(Drag drag, TouchType touchType, Vector3 startingPosition,
            Vector3 endingPosition, bool continousLerp, float startingScale, float endingScale, float timeFromStartingScaleToEndingScale,
            float timeToGetBallToTarget, float bestSize, float bestSizeEpsilon)
        {
            Drag = drag;
            StartingPosition = startingPosition;
            EndingPosition = endingPosition;
            ContinuousLerp = continousLerp;
            StartingScale = startingScale;
            EndingScale = endingScale;
            TimeFromStartingToEndingScale = timeFromStartingScaleToEndingScale;
            TimeBallGetToTarget = timeToGetBallToTarget;
            _startTime = Time.time;
            _skippedPassCount = 0;
            BestSize = bestSize;
            // Scale change per fixed step: endingScale / T * fixedDeltaTime, since the 1000
            // factors cancel. Example: scale 2 over 1 s with a 0.02 s step gives 0.04, so the
            // epsilon is never smaller than one step's change.
            var epsilonChange = (endingScale / timeFromStartingScaleToEndingScale / 1000f) * (Time.fixedDeltaTime * 1000f);
            BestSizeEpsilon = Mathf.Max(bestSizeEpsilon, epsilonChange);
            Drag.ResetDrag();
        }
    }
}
