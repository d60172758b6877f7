/*
 * Snapshot of a strike that other code receives through ContenderPreparingForStrikeEvent: the
 * team, the ball flight time, the Swipe and Imitate flags, and the IsTrickyStrike and
 * DontJumpToBlock flags.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderActionStrikeInfo
    {
        public int TeamId { get; private set; }
        public float BallTimeToEndPosition { get; private set; }

        public bool Swipe { get; private set; }

        public bool Imitate { get; private set; }

        public bool IsTrickyStrike { get; private set; }

        public bool DontJumpToBlock { get; private set; }

        public ContenderActionStrikeInfo(ContenderActionStrike strike)
        {
            TeamId = strike.Contender.TeamId;
            BallTimeToEndPosition = strike.BallTimeToEndPosition;
            Swipe = strike.Swipe;
            Imitate = strike.Imitate;
            IsTrickyStrike = false;
        }

        /// <summary>
        /// Built without a strike object; it is always tricky and always has DontJumpToBlock set.
        /// </summary>
        public ContenderActionStrikeInfo(int teamId, float ballTimeToPosition)
        {
            TeamId = teamId;
            BallTimeToEndPosition = ballTimeToPosition;
            IsTrickyStrike = true;
            DontJumpToBlock = true;
        }

        /// <summary>
        /// A trick sets DontJumpToBlock only for a second-line contender, and its Swipe and Imitate
        /// stay false.
        /// </summary>
        public ContenderActionStrikeInfo(ContenderActionStrikeUp strike, bool isContenderFromSecondLine)
        {
            TeamId = strike.Contender.TeamId;
            BallTimeToEndPosition = strike.BallTimeToEndPos;
            IsTrickyStrike = true;
            if (isContenderFromSecondLine)
            {
                DontJumpToBlock = true;
            }
        }
    }
}
