/*
 * Times one charge. Start stamps Time.time, Stop stamps the end and fixes the elapsed time.
 * GetTimeCalculations turns elapsed time into a 0–1 fraction of TimeFromMinToMax: it wraps or
 * bounces when OverflowPossible is set and clamps to 1 when not.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public abstract class CrosshairDataBase
    {
        public bool WasOverFlow;
        public bool OverflowPossible;
        public bool Bounce;

        public float TimeStarted;
        public float TimeEnd;
        public float TimeWorking;
        public float TimeCalculations;
        public float TimeFromMinToMax;

        /// <summary>
        /// A fresh instance has both times at zero, so it is not working. Start sets TimeEnd to -1
        /// and Stop gives it a real time.
        /// </summary>
        public bool IsWorking => TimeStarted > 0 && TimeEnd < 0;

        protected void Copy(CrosshairDataBase other)
        {
            WasOverFlow = other.WasOverFlow;
            OverflowPossible = other.OverflowPossible;
            Bounce = other.Bounce;
            TimeStarted = other.TimeStarted;
            TimeEnd = other.TimeEnd;
            TimeWorking = other.TimeWorking;
            TimeCalculations = other.TimeCalculations;
            TimeFromMinToMax = other.TimeFromMinToMax;
        }
        
        public virtual void Start()
        {
            TimeStarted = Time.time;
            TimeEnd = -1;
        }
        
        public virtual void Stop()
        {
            if (!IsWorking)
                return;
            
            TimeEnd = Time.time;
            TimeWorking = TimeEnd - TimeStarted;

            if (OverflowPossible && TimeWorking > TimeFromMinToMax)
                WasOverFlow = true;

            TimeCalculations = GetTimeCalculations();
        }

        public virtual float GetTimeCalculations()
        {
            float time = Time.time;
            if (!IsWorking)
                time = TimeEnd;

            float timeCalculations = time - TimeStarted;
            if (timeCalculations < 0 || Mathf.Approximately(TimeFromMinToMax, 0))
                return 0;

            if (OverflowPossible)
            {
                // With TimeFromMinToMax 2, elapsed 3.5 leaves 1.5 after one cycle and gives 0.75,
                // or 0.25 with Bounce because odd cycles run backwards. Elapsed 5.5 leaves 1.5
                // after two cycles and gives 0.75 either way.
                int cycles = 0;
                while (timeCalculations > TimeFromMinToMax)
                {
                    timeCalculations -= TimeFromMinToMax;
                    cycles++;
                }

                if (Bounce && cycles % 2 == 1)
                    return (TimeFromMinToMax - timeCalculations) / TimeFromMinToMax;
            }
            else if (timeCalculations > TimeFromMinToMax)
            {
                // Without overflow the fraction holds at 1 once a full sweep has passed.
                return 1;
            }

            return timeCalculations / TimeFromMinToMax;
        }
    }
}
