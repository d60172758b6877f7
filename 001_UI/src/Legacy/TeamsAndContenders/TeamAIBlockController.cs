/*
 * Decides when and how the AI team jumps to block an opposing strike. When another team's
 * contender prepares a strike, it computes a wait from the ball's flight time and jumps then,
 * either at once or through a coroutine. For swipes it chooses between blocking the real
 * (Supposed) target and the imitated one, and locks that choice across later strikes until it is
 * unlocked or a point is scored. Each arm's activation is a random draw weighted by difficulty,
 * score and team block strength.
 */
using System.Collections;
using Core;
using Core.Collections;
using Core.InternalCommunication;
using Match.InGameEvents;
using Rules;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamAIBlockController : TeamPlayBlockController
    {
        /// <summary>
        /// Subtracted from the wait for swipe strikes, and also reused as the per-level weight in
        /// the swipe block choice.
        /// </summary>
        private const float SWIPE_BLOCK_DELAY = 0.1f;

        public AIDebugBlock DebugAction = AIDebugBlock.NONE;

        /// <summary>
        /// Block kind passed to InvokeBlockIfCan on the next jump.
        /// </summary>
        private BlockType _blockType;
        /// <summary>
        /// Block kind the AI will refuse on upcoming swipes; null means no choice is locked yet.
        /// </summary>
        private BlockType? _lockedBlock;

        protected override void OnInited()
        {
            base.OnInited();
            // Matching Unsubscribe calls are in BeforeDispose.
            CoreGameEventsManager.Subscribe<ContenderPreparingForStrikeEvent>(OnContenderPreparingForStrikeEvent);
            CoreGameEventsManager.Subscribe<TeamScoredPointUpdateEvent>(OnTeamScoredPointUpdateEvent);
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            CoreGameEventsManager.Unsubscribe<ContenderPreparingForStrikeEvent>(OnContenderPreparingForStrikeEvent);
            CoreGameEventsManager.Unsubscribe<TeamScoredPointUpdateEvent>(OnTeamScoredPointUpdateEvent);
        }

        private void OnTeamScoredPointUpdateEvent(object sender, System.EventArgs arg)
        {
            // A scored point clears the swipe lock and returns to blocking the real target.
            _lockedBlock = null;
            _blockType = BlockType.Supposed;
        }

        private void OnContenderPreparingForStrikeEvent(object sender, System.EventArgs arg)
        {
            var contenderPreparingData = arg as ContenderPreparingForStrikeEvent;
            // Strikes by this team are ignored; only opponents' strikes lead to a block.
            if (contenderPreparingData.StrikeInfo.TeamId != Team.TeamId)
            {
                // Wait = flight time, minus 0.1 for swipes, minus the 0.4 s rise, minus a random
                // 0.05 to 0.12 for other strikes. Example: a 1.0 s flight gives 0.5 s for a swipe
                // and 0.48 to 0.55 s otherwise; tricky strikes then wait 0.23 s longer.
                var delayTime = contenderPreparingData.StrikeInfo.BallTimeToEndPosition 
                    - (contenderPreparingData.StrikeInfo.Swipe ? SWIPE_BLOCK_DELAY : 0f) 
                    - 0.4f 
                    - (contenderPreparingData.StrikeInfo.Swipe ? 0f : CollectionsExtension.Random.Range(0.05f, 0.12f));

                if (contenderPreparingData.StrikeInfo.IsTrickyStrike)
                {
                    delayTime += 0.23f;
                }

                // A wait of zero or less means no time is left, so the jump happens in this call.
                if (delayTime <= 0f)
                {
                    JumpForBlock(contenderPreparingData.StrikeInfo);
                }
                else
                {
                    StartCoroutine(CaroutineJumpForBlockDelayed(delayTime, contenderPreparingData.StrikeInfo));
                }
            }
        }

        private void UnlockBlockIfPossible(ContenderActionStrikeInfo info)
        {
            // The lock is kept only after an imitating swipe that is not tricky, so the decision
            // made for it carries over to the strike that follows.
            if (!info.Swipe || (info.Swipe && !info.Imitate) || info.IsTrickyStrike)
            {
                _lockedBlock = null;
                if (info.IsTrickyStrike)
                {
                    // force update ball trajectory to calculate proper number of ball hits
                    // needed especially if all contender is very small
                    // and move away before ball land to members of opponent team out of the their block distance
                    BallScript.Instance.DoUpdateBallTrajectory();
                }
            }
        }

        private bool CanPerformBlock(ContenderActionStrikeInfo info)
        {
            // Ordinary strikes always block the real target; for tricky ones the jump is refused
            // when the strike says not to jump or any supposed blocker stands more than 1.2 from
            // the middle line at z = 0.
            if (!info.Swipe)
            {
                _blockType = BlockType.Supposed;
                if (info.IsTrickyStrike)
                {
                    if (info.DontJumpToBlock)
                    {
                        return false;
                    }
                    // for tricky strikes don't jump when blocking players are too far from the middle line
                    foreach (var playerForInBlock in ContendersInBlockSupposed)
                    {
                        if (Mathf.Abs(playerForInBlock.transform.position.z) > 1.2f)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            // With a lock set, a real swipe is blocked unless Supposed is locked out, and an
            // imitation unless Imitated is.
            if (_lockedBlock != null)
            {
                if (!info.Imitate)
                {
                    return _lockedBlock != BlockType.Supposed;
                }
                return _lockedBlock != BlockType.Imitated;
            }
            // Imitated when there are no supposed blockers, Supposed when there are supposed but
            // no imitated blockers; with both, a draw above 0.3 + (Block - 1) * 0.1 picks
            // Imitated. Example: Block 3 gives a threshold of 0.5, an even split.
            var blockType = BlockType.Imitated;
            if (ContendersInBlockSupposed != null && ContendersInBlockSupposed.Count > 0)
            {
                if (ContendersInBlockImitated != null && ContendersInBlockImitated.Count > 0)
                {
                    var blockingStrength = (Team.TeamStrengthValues.Values.Block - 1) * SWIPE_BLOCK_DELAY;
                    var randomValue = 0.3f + blockingStrength;
                    blockType = CollectionsExtension.Random.Range(0f, 1f) > randomValue ? BlockType.Imitated : BlockType.Supposed;
                }
                else
                {
                    blockType = BlockType.Supposed;
                }
            }
            _blockType = blockType;
            // The lock stores the opposite of the chosen kind, so the result is true only when the
            // strike matches the choice: choosing Supposed blocks a real swipe and lets an
            // imitation pass.
            _lockedBlock = _blockType == BlockType.Imitated ? BlockType.Supposed : BlockType.Imitated;
            if (!info.Imitate)
            {
                return _lockedBlock != BlockType.Supposed;
            }
            return _lockedBlock != BlockType.Imitated;
        }

        private void JumpForBlock(ContenderActionStrikeInfo info)
        {
            // The NO_BLOCK debug option suppresses jumping only in debug builds.
            if (DebugAction != AIDebugBlock.NONE)
            {
                if (Debug.isDebugBuild && DebugAction == AIDebugBlock.NO_BLOCK)
                {
                    return;
                }
            }
            // CanPerformBlock reads ContendersInBlockSupposed and ContendersInBlockImitated after
            // this call.
            SetContendersInBlock();

            if (!CanPerformBlock(info))
            {
                // The lock is updated whether or not the jump happens.
                UnlockBlockIfPossible(info);
                return;
            }

            UnlockBlockIfPossible(info);
            InvokeBlockIfCan(_blockType);
        }

        private IEnumerator CaroutineJumpForBlockDelayed(float delay, ContenderActionStrikeInfo vrpSender)
        {
            // Strike info captured when scheduling is used unchanged after the wait.
            yield return new WaitForSeconds(delay);
            JumpForBlock(vrpSender);
        }

        protected override bool GetLeftArmActivateValue(DifficultyLevel difficultyLevel)
        {
            var randomValue = CollectionsExtension.Random.Range(0f, 1f);
            var pointRules = GameRules.PointRules;
            // Leading means the upper team is ahead by 4 or more points, whichever team this
            // controller drives.
            var teamUpIsLeading = pointRules.PointsInfo.TeamUpPoints - pointRules.PointsInfo.TeamDownPoints >= 4;
            var teamStrengthRate = Team.TeamStrengthValues.Values.Block - 1;
            // Chance that the arm is activated: a base by difficulty plus 0.03 per Block level
            // above 1. Example: HARD with Block 3 gives 0.7 + 0.06 = 0.76.
            var strengthRate = 0f;
            switch (difficultyLevel)
            {
                case DifficultyLevel.NORMAL:
                    {
                        strengthRate = teamUpIsLeading ? 0.4f : 0.5f;
                        break;
                    }
                case DifficultyLevel.HARD:
                    {
                        strengthRate = 0.7f;
                        break;
                    }
                default:
                    {
                        strengthRate = 0.3f;
                        break;
                    }
            }
            strengthRate += teamStrengthRate * 0.03f;
            return randomValue <= strengthRate;
        }

        protected override bool GetRightArmActivateValue(DifficultyLevel difficulty)
        {
            // Same rule with a separate random draw, so the two arms are decided independently.
            return GetLeftArmActivateValue(difficulty);
        }
    }
}
