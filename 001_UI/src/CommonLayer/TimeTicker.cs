/*
 * Turns a configurable tick interval into whole milliseconds on awake and offers a static read of
 * Android's elapsed realtime clock.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using UnityEngine;

namespace CommonLayer
{
    public class TimeTicker : CoreBehaviour
    {
        public class TimeTickEvent : CoreGameEvent
        {
        }

        private static bool _running;

        [SerializeField, Range(0.1f, 1f)]
        private float _tickTime = .5f;

        private int _timeInMilliseconds;

        [CoreInject]
        private CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Truncates to an int, so the default 0.5 seconds becomes 500 ms.
            _timeInMilliseconds = (int) (_tickTime * 1000f);
        }
        
        public static long GetRealTime()
        {
            var systemClock = new AndroidJavaClass("android.os.SystemClock");
            // Returns milliseconds since boot, sleep included, through a Java call, so it needs an
            // Android runtime.
            return systemClock.CallStatic<long>("elapsedRealtime");
        }
    }
}
