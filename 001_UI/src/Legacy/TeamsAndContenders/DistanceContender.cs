/*
 * Pairs a contender with a distance value; a plain data holder.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class DistanceContender
    {
        public float Distance;
        public ContenderScript Contender;
    }
}
