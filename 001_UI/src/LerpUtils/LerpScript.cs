/*
 * Drives a time-based progress value from 0 to 1 that the owner advances by calling
 * OnUpdateFunctionCalled every frame. Each tick is reported through ValueChanged, and each start
 * and stop through StateChanged. A run can start at once or after a delay, can read scaled or
 * unscaled time, and restarts itself when Loop or LerpForwardAndBackward is set.
 */
using UnityEngine;

namespace LerpUtils
{
    public class LerpScript
    {
        public bool Lerping;
        public bool LerpForwardAndBackward;
        public bool Loop;
        public bool Forward;
        public bool UseUnscaledTime;
        public bool Delayed;

        public float TimeStart;
        public float OverallTime;
        /// <summary>
        /// Despite the name, once a run is going this holds the normalized progress from 0 to 1,
        /// not elapsed seconds.
        /// </summary>
        public float CurrentTime;
        public float DelayTime;

        public System.Action<LerpScript, bool, bool> StateChanged;
        public System.Action<LerpScript, bool, float> ValueChanged;

        public LerpScript(bool useUnscaledTime, bool lerpForwardAndBackward,
            System.Action<LerpScript, bool, float> onValueChanged)
        {
            UseUnscaledTime = useUnscaledTime;
            LerpForwardAndBackward = lerpForwardAndBackward;
            ValueChanged += onValueChanged;
        }

        public LerpScript(bool useUnscaledTime, bool lerpForwardAndBackward,
            System.Action<LerpScript, bool, float> onValueChanged, System.Action<LerpScript, bool, bool> onStateChanged)
        {
            UseUnscaledTime = useUnscaledTime;
            LerpForwardAndBackward = lerpForwardAndBackward;
            ValueChanged += onValueChanged;
            StateChanged += onStateChanged;
        }

        public void StartLerp(float timeInSeconds)
        {
            CurrentTime = 0;
            OverallTime = timeInSeconds;
            StartLerpInternal();
        }

        public void StartLerpDelayed(float delay, float timeInSeconds)
        {
            CurrentTime = 0;
            OverallTime = timeInSeconds;
            // A zero delay starts the run at once instead of entering the delayed state.
            if (Mathf.Approximately(delay, 0f))
            {
                StartLerp(timeInSeconds);
                return;
            }
            Delayed = true;
            DelayTime = delay;
            TimeStart = GetTime;
        }

        public void OnUpdateFunctionCalled()
        {
            if (Lerping)
            {
                if (Mathf.Approximately(OverallTime, 0f))
                {
                    return;
                }

                // Progress is elapsed time over duration, clamped to 0..1. With TimeStart 10, a
                // current time of 10.5 and OverallTime 2, scale is 0.25. The value always rises
                // from 0 to 1; callbacks use Forward to play it backward.
                float scale = Mathf.Clamp01((GetTime - TimeStart) / OverallTime);
                CurrentTime = scale;
                ValueChanged?.Invoke(this, Forward, scale);
                if (Mathf.Approximately(scale, 1f))
                {
                    StopLerpInternal();
                }
            }
            else if (Delayed)
            {
                // Waits until the time elapsed since the delayed request reaches DelayTime, then
                // starts a normal run with the stored duration.
                if (DelayTime - (GetTime - TimeStart) <= 0)
                {
                    Delayed = false;
                    StartLerp(OverallTime);
                }
            }
        }

        private void StartLerpInternal()
        {
            TimeStart = GetTime;
            Lerping = true;
            Delayed = false;
            CheckAndSetForwardValue();
            StateChanged?.Invoke(this, Forward, true);
        }

        private void StopLerpInternal()
        {
            Lerping = false;
            StateChanged?.Invoke(this, Forward, false);
            // Restarting resets TimeStart, so each cycle lasts OverallTime again.
            if (LerpForwardAndBackward || Loop)
                StartLerpInternal();
        }

        private float GetTime
        {
            get { return UseUnscaledTime ? Time.unscaledTime : Time.time; }
        }

        private void CheckAndSetForwardValue()
        {
            // Without ping-pong, Forward is always true. With it, Forward flips on every start, so
            // the first run after construction goes forward and the next goes backward.
            Forward = !LerpForwardAndBackward || !Forward;
        }
    }

}
