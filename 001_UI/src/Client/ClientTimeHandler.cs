/*
 * Keeps a static clock that starts at local UTC on awake, can be replaced by a server time, and
 * advances every fixed physics step.
 */
using System;
using Core;
using UnityEngine;

namespace Client
{
    public class ClientTimeHandler : CoreBehaviour
    {
        public static DateTime SyncTime { get; private set; }
        
        public static void SyncTimeFromServer(DateTime time)
        {
            SyncTime = time;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            
            SyncTime = DateTime.UtcNow;
        }

        private void FixedUpdate()
        {
            // Adds simulated fixed-step time rather than reading a clock, so the value follows
            // Unity's physics time.
            SyncTime += TimeSpan.FromSeconds(Time.fixedDeltaTime);
        }
    }
}
