/*
 * Holds the result for one trajectory point: whether it is valid, plus its distance, position and
 * time, the contenders considered for receiving, and the best of them. ToString prints every
 * field, and substitutes " no Best player " when BestContenderToGet is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TrajectoryDistanceInfo
    {
        #region Public Fields

        public bool IsValid;

        public float Distance;

        public Vector3 Position;

        public float Time;

        public List<ReceivingContenderResult> ContendersInfoList;

        public ReceivingContenderResult BestContenderToGet;

        #endregion Public Fields

        #region Override Methods

        public override string ToString()
        {
            string strBestPlayer = " no Best player ";
            if (BestContenderToGet != null)
            {
                strBestPlayer = $"{BestContenderToGet.Contender} playerTime {BestContenderToGet.TimeToGo} Distance {BestContenderToGet.Distance}";
            }
            return $"TrajectoryDistanceInfo Valid? {IsValid} Distance {Distance} Target {Position} Time {Time}{strBestPlayer}";
        }

        #endregion Override Methods
    }
}
