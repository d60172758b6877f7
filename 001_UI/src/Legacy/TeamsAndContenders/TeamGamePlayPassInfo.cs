/*
 * Data for one planned pass: target, duration, accuracy radius and a follow-up flag.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayPassInfo
    {
        public bool ShouldNotNextPlayerGoToBall;
        public Vector3 PassPosition;
        public float PassTime;
        public float PercentRadius;
    }
}
