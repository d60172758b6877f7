/*
 * Plain data about one contender during a substitution: id, position, flags, candidate partner ids
 * and a cancel reason.
 */
using System.Collections.Generic;

namespace Legacy.TeamsAndContenders
{
    public class ContenderChangeDataInfo
    {
        public int ContenderId;
        public PositionInMatch CurrentPosition;
        public bool IsWaitingForChange;
        public bool HasReverseChange;
        public List<int> PossibleChangesWithContenderId = new List<int>();

        public ChangeCancelReason ChangeCancelReason = ChangeCancelReason.InvalidChange;
    }
}
