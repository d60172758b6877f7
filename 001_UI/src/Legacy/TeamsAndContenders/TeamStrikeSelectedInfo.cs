/*
 * Carries the choice made for one strike: the contender who hits, the intended target, the pass
 * strength percentage, and an optional imitated target and time. Team is read through the
 * contender, so ContenderToStrike must be set before Team is used.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamStrikeSelectedInfo
    {
        #region Public Fields

        public TeamScript Team
        {
            get
            {
                return ContenderToStrike.TeamScript;
            }
        }

        public ContenderScript ContenderToStrike;

        public Vector3 SupposedTarget;

        public float PercentPassStrength;

        /// <summary>
        /// The constructor leaves this null, and ImitatedTime stays 0 until something assigns it.
        /// </summary>
        public Vector3? ImitatedTarget;

        public float ImitatedTime;

        #endregion Public Fields

        #region Constructers

        public TeamStrikeSelectedInfo(ContenderScript contenderToSTrike, Vector3 supposedTarget, float percentPassStrength)
        {
            SupposedTarget = supposedTarget;
            PercentPassStrength = percentPassStrength;
            ContenderToStrike = contenderToSTrike;
        }

        #endregion Constructers
    }
}
