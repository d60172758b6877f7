/*
 * Groups one crosshair's accuracy, force and movement data with its last position.
 */
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairDataInfo
    {
        public CrosshairAccuracyInfo Accuracy;
        public CrosshairForceInfo Force;
        
        public CrosshairMovementData Movement;
        public Vector3 CrosshairLastPosition;
    }
}
