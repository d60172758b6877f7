/*
 * Holds the parameters for a crosshair accuracy run and the values that run produces. Scale is the
 * crosshair size, Accuracy is where it sits between the starting and ending scale, and bounce and
 * overflow are base-class flags.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairAccuracyInitData
    {
        public float StartingScale;
        public float EndingScale;
        public float TimeFromMinToMax;
        public bool BouncePossible;
        public bool IsPlayerMotivated;
        public bool StopAccuracyOnPositionChanged;
        
        /// <summary>
        /// The bounds are ordered whatever the direction of travel. Example: start 2 and end 0.5
        /// give Min 0.5 and Max 2, so a shrinking crosshair clamps correctly.
        /// </summary>
        public float MinScale => StartingScale < EndingScale ? StartingScale : EndingScale;
        public float MaxScale => StartingScale < EndingScale ? EndingScale : StartingScale;

        public CrosshairAccuracyInitData(float startingScale, float endingScale, float timeFromMinToMax, bool stopAccuracyOnPositionChanged, bool playerMotivated = false)
        {
            StartingScale = startingScale;
            EndingScale = endingScale;
            TimeFromMinToMax = timeFromMinToMax;
            StopAccuracyOnPositionChanged = stopAccuracyOnPositionChanged; 
            // BouncePossible is not a constructor parameter and stays false unless the field is
            // assigned.
            IsPlayerMotivated =  playerMotivated;
        }
    }

    public class CrosshairAccuracyInfo : CrosshairDataBase
    {
        public float Scale;
        public float Accuracy;
        /// <summary>
        /// Scale is treated as a diameter, so the radius is half of it.
        /// </summary>
        public float ValueRadius => Scale / 2f;

        public CrosshairAccuracyInfo(bool bouncePossible)
        {
            // Both base flags are enabled together; without bounce they keep their default values.
            if (bouncePossible)
            {
                OverflowPossible = true;
                Bounce = true;
            }
        }

        public CrosshairAccuracyInfo(CrosshairAccuracyInfo other)
        {
            // Accuracy and Scale are declared here and are copied explicitly after Copy.
            Copy(other);
            Accuracy = other.Accuracy;
            Scale = other.Scale;
        }
    }
}
