/*
 * Places front-row contenders into a net block against an opponent's attack. Each entry point
 * picks a first blocker from the attack's X, may add a side player and a remaining player, turns
 * the group size into an X span kept inside ±BLOCK_MAX_X_VALUE, and sends each player to one slot
 * of that span at a random distance from the net. The swipe path uses three rolls weighted by the
 * team's block strength to choose between blocking the supposed target, blocking only the imitated
 * target, or splitting players between both; a split is merged back into one group when the two
 * blocks come too close. Candidates always come from the controller's current front contenders
 * sorted left to right, and the chosen group is sorted again before positions are assigned, so
 * slot order matches field order. The _swipe flag set by OnSwipe is the only state shared between
 * calls; the next swipe-aware call reads it and clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Collections;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Keeps no per-attack state apart from the swipe flag. Every call rebuilds its candidate lists
    /// from the controller, so results depend on the controller's position set at the moment of the
    /// call.
    /// </summary>
    public class TeamPositionBlock
    {
        /// <summary>
        /// Half-width of the allowed block zone in X. CalculateStartEndPositionInBlock pulls any
        /// span that would cross -4.2 or 4.2 back inside it.
        /// </summary>
        public const float BLOCK_MAX_X_VALUE = 4.2f;

        /// <summary>
        /// Read for IsTeamUp, which picks the side of the net for every Z position, and for the
        /// block strength value used by GetTeamBlockParametersForSwipeAttack.
        /// </summary>
        private TeamScript _teamScript;
        /// <summary>
        /// Supplies the front contenders, the left-to-right ordering and the movement calls; this
        /// class only decides who goes where.
        /// </summary>
        private TeamPositionController _teamPositionController;
        /// <summary>
        /// Set by OnSwipe and cleared by the next OnOpponentPlaymakerPlayedBallWithPossibleSwipe,
        /// so a swipe affects at most that next block decision.
        /// </summary>
        private bool _swipe;

        public TeamPositionBlock(TeamScript currentTeam, TeamPositionController controller)
        {
            _teamScript = currentTeam;
            _teamPositionController = controller;
        }

        public void ClearSwipe()
        {
            _swipe = false;
        }

        public void OnSwipe()
        {
            _swipe = true;
        }

        /// <summary>
        /// Builds a block around a given attack position with a size chosen by the caller and no
        /// random shift of the target X, then moves the players there. A count of 1 gives a single
        /// blocker. A count of 2 or more adds the side player when one is found. Only a count of
        /// exactly 3 also adds the first remaining non-RF player, so a count of 4 behaves like 2.
        /// </summary>
        public PositionBlockInfo OnOpponentPlaymakerPlayedBallDebug(int contendersToBlockCount, Vector3 debugAttackPosition)
        {
            List<ContenderScript> contendersToBlock = new List < ContenderScript>(6);

            List<ContenderScript> possibleContenders = _teamPositionController.CurrentPositionSet.GetFrontContenders(null, true);

            List<ContenderScript> contendersFromLeftToRight = _teamPositionController.SortPlayersFromLeftToRight(possibleContenders);

            // Gives index 0, 1 or 2 of the sorted list, depending on the attack X.
            int firstContenderIndex = GetPlayerIndexFirstToBlock(debugAttackPosition, contendersFromLeftToRight);

            contendersToBlock.Add(contendersFromLeftToRight[firstContenderIndex]);

            // The result is also passed as an exclusion to GetRemainingPlayer below, so a side
            // player that was found is never picked again as the third.
            ContenderScript secondPlayer = FindBestSidePlayer(contendersFromLeftToRight, contendersToBlock[0], debugAttackPosition);

            if (contendersToBlockCount >= 2 && secondPlayer != null)
            {
                contendersToBlock.Add(secondPlayer);
            }

            //3 - контендерный блок работает только если с какой-либо стороны есть игрок которого можно использовать как блок
            if (contendersToBlockCount == 3)
            {
                ContenderScript thirdPlayerToBlock = GetRemainingPlayer(contendersFromLeftToRight, contendersToBlock[0], secondPlayer);

                if (thirdPlayerToBlock != null)
                {
                    contendersToBlock.Add(thirdPlayerToBlock);
                }
            }

            // Each player takes a 1-unit slot, so the span length equals the group size. Example:
            // attack X 0 with 2 players gives start -1 and end 1.
            Vector2 blockStartEndPosition = CalculateStartEndPositionInBlock(debugAttackPosition.x, 1, contendersToBlock.Count);

            Vector3[] positions = new Vector3[contendersToBlock.Count];

            //сортируем игроков для назначения позиции (4-2-5)
            contendersToBlock = _teamPositionController.SortPlayersFromLeftToRight(contendersToBlock);

            for (int i = 0; i < contendersToBlock.Count; i++)
            {
                ContenderScript currentContender = contendersToBlock[i];
                // Slot centre is start plus i plus half a slot. With start -1 and two players this
                // gives X -0.5 and 0.5.
                float xPosition = blockStartEndPosition.x + 1 * i + 0.5f;
                // The sign of the Z range follows IsTeamUp, and each blocker gets its own random
                // depth.
                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f); //расстояние от сетки
                // Y is kept from the player's current position, so only X and Z change.
                positions[i] = new Vector3(xPosition, currentContender.transform.position.y, zPosition);
            }

            // Players and positions are matched by index, which is why the positions were built in
            // the sorted order.
            _teamPositionController.MovePlayersToPositions(contendersToBlock, positions);

            return new PositionBlockInfo(contendersToBlock, blockStartEndPosition);
        }

        /// <summary>
        /// Randomly decides whether a block is formed against a contender's touch and how many
        /// players form it. It aims at a jittered target X and moves the players through the
        /// controller's delayed movement call with a 0.2 argument. Returns null when no block is
        /// chosen.
        /// </summary>
        public PositionBlockInfo Prepare3PlayersBlock(ContenderTouchedBallInfo info)
        {
            List<ContenderScript> contendersToBlock = new List<ContenderScript>(6);

            List<ContenderScript> possibleContenders = _teamPositionController.CurrentPositionSet.GetFrontContenders(null, true);

            List<ContenderScript> contendersFromLeftToRight = _teamPositionController.SortPlayersFromLeftToRight(possibleContenders);

            // Random.value lies in [0, 1]. Values up to 0.1 give 3 blockers (about 10%), values up
            // to 0.8 give 2 (about 70%), and the remaining roughly 20% give no block.
            float val = Random.value;

            int contendersCount = 0; //0-no block, 2-two players, 3-three players

            if (val <= 0.1f)
            {
                contendersCount = 3;
            }
            else if (val <= 0.8)
            {
                contendersCount = 2;
            }

            //no block for this player - try to defend
            if (contendersCount == 0)
            {
                return null;
            }

            int firstContenderIndex = GetPlayerIndexFirstToBlock(info.TargetPosition, contendersFromLeftToRight);

            // The list must hold at least one front contender, because the index is used directly.
            contendersToBlock.Add(contendersFromLeftToRight[firstContenderIndex]);

            ContenderScript secondPlayer = FindBestSidePlayer(contendersFromLeftToRight, contendersToBlock[0], info.TargetPosition);
            // Found before the count is known, because in the two-blocker case below this player
            // is still sent to the far end as a backup.
            ContenderScript thirdPlayer = GetRemainingPlayer(contendersFromLeftToRight, contendersToBlock[0], secondPlayer);

            if (contendersCount >= 2 && secondPlayer != null)
            {
                contendersToBlock.Add(secondPlayer);
            }

            if (contendersCount == 3 && thirdPlayer != null)
            {
                contendersToBlock.Add(thirdPlayer);
            }

            float targetPositionX = info.TargetPosition.x;
            float deviationDistance = 0.5f;

            // Shifts the aim by up to 0.5 either way. For target X 1.0 the block is centred
            // between 0.5 and 1.5.
            targetPositionX = CollectionsExtension.Random.Range(targetPositionX - deviationDistance, targetPositionX + deviationDistance);

            Vector2 blockStartEndPosition = CalculateStartEndPositionInBlock(targetPositionX, 1, contendersToBlock.Count);

            Vector3[] positions = new Vector3[contendersToBlock.Count];

            //сортируем игроков для назначения позиции (4-2-5)
            contendersToBlock = _teamPositionController.SortPlayersFromLeftToRight(contendersToBlock);

            for (int i = 0; i < contendersToBlock.Count; i++)
            {
                ContenderScript currentContender = contendersToBlock[i];
                float xPosition = blockStartEndPosition.x + 1 * i + 0.5f;
                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f); //расстояние от сетки
                positions[i] = new Vector3(xPosition, currentContender.transform.position.y, zPosition);
            }

            // Uses the delay variant of the movement call with 0.2, unlike the debug path, which
            // moves players directly.
            _teamPositionController.MovePlayersToPositionsDelayIfInMovement(contendersToBlock, positions, 0.2f);

            //в этой ситуации есть возможность что удар пойдет через игроков и тому каому из троих кому не досталась задача блокировать, пробуем заблокировать
            if (contendersCount == 2 && thirdPlayer != null)
            {
                List<ContenderScript> blockPlayer = new List<ContenderScript>(6);
                blockPlayer.Add(thirdPlayer);

                //пробуем барьерить последним игроком (могут пойти тяжелые удары, которые можно будет заблокировать)
                float blockerResultX = 0;

                // The backup goes to the end opposite the span's start. A span starting at X 0.3
                // sends it to -4.1; a span starting at 0 or below sends it to 4.1, just inside
                // BLOCK_MAX_X_VALUE.
                if (blockStartEndPosition.x > 0)
                {
                    blockerResultX = -4.1f;
                }
                else
                {
                    blockerResultX = 4.1f;
                }

                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f);
                Vector3 blockerPosition = new Vector3(blockerResultX, thirdPlayer.transform.position.y, zPosition);
                // Moved with a separate one-player call and left out of the returned
                // PositionBlockInfo.
                _teamPositionController.MovePlayersToPositionsDelayIfInMovement(blockPlayer, new Vector3[] { blockerPosition }, 0.2f);
            }

            return new PositionBlockInfo(contendersToBlock, blockStartEndPosition);
        }

        /// <summary>
        /// Returns a two-slot array: index 0 is the block on the supposed target and index 1 the
        /// block on the imitated target, with null meaning no block on that target. Without a
        /// pending swipe only the supposed target is blocked.
        /// </summary>
        public PositionBlockInfo[] OnOpponentPlaymakerPlayedBallWithPossibleSwipe(TeamStrikeSelectedInfo vrpInfo)
        {
            if (_swipe)
            {
                // Cleared before the rolls, so the swipe is used up whichever branch returns.
                ClearSwipe();

                List<bool> sucessParams = GetTeamBlockParametersForSwipeAttack();
                bool firstTargetSuccess = sucessParams[0];
                bool onlyImitatedTarget = sucessParams[1];
                bool lastContenderSuccess = sucessParams[2];

                // The first-target roll wins over the others when several succeed.
                // lastContenderSuccess only matters in the split case.
                if (firstTargetSuccess)
                {
                    //all players goes to supposed
                    return new PositionBlockInfo[] { OnOpponentPlaymakerPlayedBall(vrpInfo), null };
                }
                else if (onlyImitatedTarget)
                {
                    //all players goes to imitated
                    return new PositionBlockInfo[] { null, OnOpponentPlaymakerPlayedBall(vrpInfo, false) };
                }
                else
                {
                    return OnOpponentPlaymakerPlayedBallWithSwipe(vrpInfo, lastContenderSuccess);
                }
            }
            else
            {
                //simple block
                return new PositionBlockInfo[] { OnOpponentPlaymakerPlayedBall(vrpInfo), null };
            }
        }

        /// <summary>
        /// Splits the front row between the supposed and the imitated target. Each side gets its
        /// own first blocker, and one more player joins whichever side passes its reach check. Both
        /// groups are moved and returned as [supposed, imitated]; the imitated group may end up
        /// empty, but neither entry is null.
        /// </summary>
        private PositionBlockInfo[] OnOpponentPlaymakerPlayedBallWithSwipe(TeamStrikeSelectedInfo selectedStrikeInfo, bool lastContenderSuccess)
        {
            List<ContenderScript> contendersToBlockSuppized = new List<ContenderScript>(6);
            List<ContenderScript> contendersToBlockImitated = new List<ContenderScript>(6);
            Vector2 blockStartEndPositionSupossed = Vector2.zero;
            Vector2 blockStartEndPositionImitaded = Vector2.zero;

            List<ContenderScript> possibleContenders = _teamPositionController.CurrentPositionSet.GetFrontContenders(null, true);

            List<ContenderScript> contendersFromLeftToRight = _teamPositionController.SortPlayersFromLeftToRight(possibleContenders);

            int firstContenderSuppozid = GetPlayerIndexFirstToBlock(selectedStrikeInfo, contendersFromLeftToRight);
            contendersToBlockSuppized.Add(contendersFromLeftToRight[firstContenderSuppozid]);
            // Removing the chosen player keeps the imitated search and the side search from
            // picking it again. The list needs at least two players for both removals.
            contendersFromLeftToRight.RemoveAt(firstContenderSuppozid);

            // Passing false takes the index from the imitated target's X, or from the supposed X
            // when there is no imitated target.
            int firstContenderImitated = GetPlayerIndexFirstToBlock(selectedStrikeInfo, contendersFromLeftToRight, false);
            contendersToBlockImitated.Add(contendersFromLeftToRight[firstContenderImitated]);
            contendersFromLeftToRight.RemoveAt(firstContenderImitated);

            // No player is excluded here because both first blockers were already removed.
            // lastContenderSuccess decides whose target X guides the side search.
            ContenderScript secondPlayer = FindBestSidePlayer(contendersFromLeftToRight, null, selectedStrikeInfo, lastContenderSuccess);

            // The check uses the same target choice as the search: the supposed-target probability
            // when lastContenderSuccess is true, otherwise the imitated timing test.
            bool supposedSecondPlayer = CanSecondPlayerGoToBlock(secondPlayer, selectedStrikeInfo, lastContenderSuccess);

            if (supposedSecondPlayer)
            {
                if (lastContenderSuccess)
                {
                    contendersToBlockSuppized.Add(secondPlayer);
                }
                else
                {
                    contendersToBlockImitated.Add(secondPlayer);
                }
            }
            else
            {
                // If that check fails, the player gets a second chance with the other target's
                // check and then joins the other group.
                bool imitatedSecondPlayer = CanSecondPlayerGoToBlock(secondPlayer, selectedStrikeInfo, !lastContenderSuccess);

                if (imitatedSecondPlayer)
                {
                    if (lastContenderSuccess)
                    {
                        contendersToBlockImitated.Add(secondPlayer);
                    }
                    else
                    {
                        contendersToBlockSuppized.Add(secondPlayer);
                    }
                }
            }

            float targetPositionX = selectedStrikeInfo.SupposedTarget.x;
            // Without an imitated target, the imitated block is mirrored across X 0: supposed X
            // 2.0 gives imitated X -2.0.
            float imitatedPositionX = selectedStrikeInfo.ImitatedTarget == null ? -selectedStrikeInfo.SupposedTarget.x : selectedStrikeInfo.ImitatedTarget.Value.x;

            float deviationDistance = 0.5f;

            targetPositionX = CollectionsExtension.Random.Range(targetPositionX - deviationDistance, targetPositionX + deviationDistance);
            imitatedPositionX = CollectionsExtension.Random.Range(imitatedPositionX - deviationDistance, imitatedPositionX + deviationDistance);

            blockStartEndPositionSupossed = CalculateStartEndPositionInBlock(targetPositionX, 1, contendersToBlockSuppized.Count);
            blockStartEndPositionImitaded = CalculateStartEndPositionInBlock(imitatedPositionX, 1, contendersToBlockImitated.Count);

            //если блочники получились слишком близко друг к другу с разных сторон - переводим всех в основной блок
            if (contendersToBlockSuppized.Count > 0 && contendersToBlockImitated.Count > 0)
            {
                float centerBlockerPositionSupposed = (blockStartEndPositionSupossed.x + blockStartEndPositionSupossed.y) / 2f;
                float centerBlockerPositionImitated = (blockStartEndPositionImitaded.x + blockStartEndPositionImitaded.y) / 2f;

                // Example: a supposed centre of 1.0 and an imitated centre of -1.0 are 2.0 apart,
                // which is below 2.5. All imitated players then join the supposed group, and the
                // supposed span is rebuilt for the larger count.
                if (Mathf.Abs(centerBlockerPositionSupposed - centerBlockerPositionImitated) < 2.5f)
                {
                    foreach (ContenderScript player in contendersToBlockImitated)
                    {
                        contendersToBlockSuppized.Add(player);
                    }

                    contendersToBlockImitated = new List<ContenderScript>(6);

                    // The jitter is applied again to the already shifted X, so after a merge the
                    // aim can be up to 1.0 from the supposed target.
                    targetPositionX = CollectionsExtension.Random.Range(targetPositionX - deviationDistance, targetPositionX + deviationDistance);
                    blockStartEndPositionSupossed = CalculateStartEndPositionInBlock(targetPositionX, 1, contendersToBlockSuppized.Count);
                }
            }

            Vector3[] positionsSupposed = new Vector3[contendersToBlockSuppized.Count];
            Vector3[] positionsImitated = new Vector3[contendersToBlockImitated.Count];

            //сортируем игроков для назначения позиции (4-2-5)
            contendersToBlockSuppized = _teamPositionController.SortPlayersFromLeftToRight(contendersToBlockSuppized);
            contendersToBlockImitated = _teamPositionController.SortPlayersFromLeftToRight(contendersToBlockImitated);

            for (int i = 0; i < contendersToBlockSuppized.Count; i++)
            {
                // Each player is tagged with the target it serves before being moved.
                contendersToBlockSuppized[i].BlockType = BlockType.Supposed;

                ContenderScript currentContender = contendersToBlockSuppized[i];
                // Here slots start at the span start plus i with no half-slot offset, unlike the
                // debug path and Prepare3PlayersBlock.
                float xPosition = blockStartEndPositionSupossed.x + 1 * i;
                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f); //расстояние от сетки
                positionsSupposed[i] = new Vector3(xPosition, currentContender.transform.position.y, zPosition);
            }

            _teamPositionController.MovePlayersToPositions(contendersToBlockSuppized, positionsSupposed);

            for (int i = 0; i < contendersToBlockImitated.Count; i++)
            {
                contendersToBlockImitated[i].BlockType = BlockType.Imitated;

                ContenderScript currentContender = contendersToBlockImitated[i];
                float xPosition = blockStartEndPositionImitaded.x + 1 * i;
                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f); //расстояние от сетки
                positionsImitated[i] =  new Vector3(xPosition, currentContender.transform.position.y, zPosition);
            }

            // Still called when the imitated group is empty, with an empty array.
            _teamPositionController.MovePlayersToPositions(contendersToBlockImitated, positionsImitated);

            return new PositionBlockInfo[] {
                new PositionBlockInfo(contendersToBlockSuppized, blockStartEndPositionSupossed),
                new PositionBlockInfo(contendersToBlockImitated, blockStartEndPositionImitaded)
            };
        }

        /// <summary>
        /// Builds one block on the supposed target or, when supposedTarget is false, on the
        /// imitated one, falling back to the supposed X when there is none. The first blocker
        /// always goes. A side player and a remaining player join only if their checks pass, so the
        /// group holds one to three players.
        /// </summary>
        private PositionBlockInfo OnOpponentPlaymakerPlayedBall(TeamStrikeSelectedInfo strikeSelectInfo, bool supposedTarget = true)
        {
            List<ContenderScript> contendersToBlock = new List<ContenderScript>(6);

            Vector2 blockStartEndPosition = Vector2.zero;

            List<ContenderScript> possibleContenders = _teamPositionController.CurrentPositionSet.GetFrontContenders(null, true);

            List<ContenderScript> contendersFromLeftToRight = _teamPositionController.SortPlayersFromLeftToRight(possibleContenders);

            int firstContenderIndex = GetPlayerIndexFirstToBlock(strikeSelectInfo, contendersFromLeftToRight, supposedTarget);

            contendersToBlock.Add(contendersFromLeftToRight[firstContenderIndex]);

            ContenderScript secondPlayer = FindBestSidePlayer(contendersFromLeftToRight, contendersToBlock[0], strikeSelectInfo, supposedTarget);

            if (CanSecondPlayerGoToBlock(secondPlayer, strikeSelectInfo, supposedTarget))
            {
                contendersToBlock.Add(secondPlayer);
            }

            // A third player is considered when the first blocker is the middle one, when the side
            // player joined, or when no side player was found. The only case skipped is a side
            // player who existed but failed the check while the first blocker is at index 0 or 2.
            if (firstContenderIndex == 1 || contendersToBlock.Count == 2 || secondPlayer == null)
            {
                // secondPlayer is excluded even if it failed its check, so a rejected side player
                // is not retried as the third.
                ContenderScript thirdPlayerToBlock = GetRemainingPlayer(contendersFromLeftToRight, contendersToBlock[0], secondPlayer);

                if (thirdPlayerToBlock != null && CanThirdPlayerGoToBlock(thirdPlayerToBlock, strikeSelectInfo, supposedTarget))
                {
                    contendersToBlock.Add(thirdPlayerToBlock);
                }
            }

            float targetPositionX = supposedTarget ? strikeSelectInfo.SupposedTarget.x : strikeSelectInfo.ImitatedTarget == null ? strikeSelectInfo.SupposedTarget.x : strikeSelectInfo.ImitatedTarget.Value.x;
            float deviationDistance = 0.5f;

            targetPositionX = CollectionsExtension.Random.Range(targetPositionX - deviationDistance, targetPositionX + deviationDistance);

            blockStartEndPosition = CalculateStartEndPositionInBlock(targetPositionX, 1, contendersToBlock.Count);

            Vector3[] positions = new Vector3[contendersToBlock.Count];

            //сортируем игроков для назначения позиции (4-2-5)
            contendersToBlock = _teamPositionController.SortPlayersFromLeftToRight(contendersToBlock);

            for (int i = 0; i < contendersToBlock.Count; i++)
            {
                // All players in this block share one tag, chosen by supposedTarget.
                contendersToBlock[i].BlockType = supposedTarget ? BlockType.Supposed : BlockType.Imitated;

                ContenderScript currentContender = contendersToBlock[i];
                float xPosition = blockStartEndPosition.x + 1 * i;
                float zPosition = _teamScript.IsTeamUp ? CollectionsExtension.Random.Range(0.35f, 0.55f) : CollectionsExtension.Random.Range(-0.35f, -0.55f); //расстояние от сетки
                positions[i] = new Vector3(xPosition, currentContender.transform.position.y, zPosition);
            }

            _teamPositionController.MovePlayersToPositions(contendersToBlock, positions);

            return new PositionBlockInfo(contendersToBlock, blockStartEndPosition);
        }

        /// <summary>
        /// Rolls whether a side player reaches the block. For the supposed target the chance starts
        /// at 1.02 plus a third of (1 minus pass strength), loses 0.05 per unit of X distance to
        /// the target, and is clamped to [0, 1]. Example: strength 1.0 at distance 1 gives 0.97;
        /// strength 0.4 at distance 4 gives 1.22 - 0.2 = 1.02, clamped to 1. The imitated target
        /// uses the timing test instead.
        /// </summary>
        private bool CanSecondPlayerGoToBlock(ContenderScript contender, TeamStrikeSelectedInfo strikeSelectedInfo, bool supposedTarget = true)
        {
            if (contender == null)
            {
                return false;
            }

            if (!supposedTarget)
            {
                return CanPlayerGoToBlockImitated(contender, strikeSelectedInfo);
            }

            float passPower = strikeSelectedInfo.PercentPassStrength;

            float percent = 1 - passPower;
            percent /= 3; // 3 PlayersCount
            percent = 1.02f + percent;

            //уменьшаем вероятность попасть в блок если игрок находится далше по оси X чем позиция атаки
            float distanceXBetweenAttackerAndPlayer = DistancePlayerToSupposedTargetInX(contender, strikeSelectedInfo) * 0.05f;

            float attackPowerPercent = percent - distanceXBetweenAttackerAndPlayer;
            attackPowerPercent = Mathf.Clamp01(attackPowerPercent);

            float roll = Random.value;

            if (roll < attackPowerPercent)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same shape as the side-player check but steeper: the chance is 1.4 minus pass strength
        /// minus 0.1 per unit of X distance, clamped to [0, 1]. Example: strength 0.5 at distance 3
        /// gives 0.9 - 0.3 = 0.6.
        /// </summary>
        private bool CanThirdPlayerGoToBlock(ContenderScript contender, TeamStrikeSelectedInfo selectedStrikeInfo, bool supposedTarget = true)
        {
            if (contender == null)
            {
                return false;
            }

            if (!supposedTarget)
            {
                return CanPlayerGoToBlockImitated(contender, selectedStrikeInfo);
            }
            

            float passPower = selectedStrikeInfo.PercentPassStrength;

            //0,9 (1,4 - 0,5) distanceAccuracyToPass
            passPower = 1.4f - passPower;

            //найденные контенедры могут находится дальше других с любой сторны перед сеткой, уменьшаем шансы
            float distanceXBetweenAttackerAndPlayer = Mathf.Abs(DistancePlayerToSupposedTargetInX(contender, selectedStrikeInfo)) * 0.1f;

            float attackPowerPercent = passPower - distanceXBetweenAttackerAndPlayer;

            float roll = Random.value;

            if (roll < Mathf.Clamp01(attackPowerPercent))
            { 
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A timing test with no randomness. The player blocks the imitated target only if the X
        /// distance divided by its block movement speed is below ImitatedTime. Example: 2 units at
        /// speed 4 take 0.5, which passes when ImitatedTime is 0.6. An ImitatedTime of -1 or a
        /// missing imitated target gives false.
        /// </summary>
        private bool CanPlayerGoToBlockImitated(ContenderScript contender, TeamStrikeSelectedInfo selectedStrikeInfo)
        {
            if (selectedStrikeInfo.ImitatedTime != -1 && selectedStrikeInfo.ImitatedTarget != null)
            {
                float distanceToImitated = DistancePlayerToImitatedTargetInX(contender, selectedStrikeInfo);

                float imitatedTimeToReachBall = selectedStrikeInfo.ImitatedTime;

                float speedPlayerInBlock = contender.Movement.GetPlayerMovementSpeedDependOfType(ContenderMovementType.Block);

                float highestTimeToReachPosition = distanceToImitated / speedPlayerInBlock;

                return highestTimeToReachPosition < imitatedTimeToReachBall;
            }

            return false;
        }

        /// <summary>
        /// Copies the player's Y and Z into the target, so the distance reduces to the absolute X
        /// difference. Returns float.MaxValue when there is no imitated target.
        /// </summary>
        private float DistancePlayerToImitatedTargetInX(ContenderScript contender, TeamStrikeSelectedInfo strikeSelectedInfo)
        {
            if (strikeSelectedInfo.ImitatedTarget != null)
            {
                Vector3 positon = strikeSelectedInfo.ImitatedTarget.Value;
                positon.z = contender.transform.position.z;
                positon.y = contender.transform.position.y;

                return Vector3.Distance(contender.transform.position, positon);
            }

            return float.MaxValue;
        }

        /// <summary>
        /// The same X-only distance for the supposed target, which always exists. The result is
        /// never negative.
        /// </summary>
        private float DistancePlayerToSupposedTargetInX(ContenderScript contender, TeamStrikeSelectedInfo selectedStrikeInfo)
        {
            Vector3 possitonSuppozed = selectedStrikeInfo.SupposedTarget;
            possitonSuppozed.z = contender.transform.position.z;
            possitonSuppozed.y = contender.transform.position.y;

            return Vector3.Distance(contender.transform.position, possitonSuppozed);
        }
        
        //имеет дело только с блок зоной потому получается только самые ближние к центру
        private Vector2 CalculateStartEndPositionInBlock(float desiredPositionX, float playerRange, int playersCount)
        {
            // The span is centred on desiredPositionX with playersCount slots of playerRange each
            // and is returned as (start, end).
            float blockStartPositionX = 0;
            float blockEndPositionX = 0;

            float summaryBlockLenght = playersCount * playerRange;
            blockStartPositionX = desiredPositionX - (summaryBlockLenght / 2f);

            // Left overflow: desired -4 with 2 players gives start -5. It is reset to -4.2 plus a
            // random 0 to 0.5 plus half a slot, which is -3.7 to -3.2, and the end follows at
            // start + 2.
            if (blockStartPositionX < -BLOCK_MAX_X_VALUE)
            {
                blockStartPositionX = -BLOCK_MAX_X_VALUE + CollectionsExtension.Random.Range(0f, 0.5f) + playerRange / 2f;
            }

            blockEndPositionX = blockStartPositionX + summaryBlockLenght;

            // Right overflow: desired 4 with 2 players gives end 5. It is reset to 4.2 minus a
            // random 0 to 0.5, and the start is recomputed so the length stays 2.
            if (blockEndPositionX > BLOCK_MAX_X_VALUE)
            {
                blockEndPositionX = BLOCK_MAX_X_VALUE - CollectionsExtension.Random.Range(0f, 0.5f) - playerRange / 2f + playerRange/ 2f;
                blockStartPositionX = blockEndPositionX - summaryBlockLenght;
            }

            return new Vector2(blockStartPositionX, blockEndPositionX);
        }

        //находим оставшегося игрока в фронт зоне который еще не был выбран для блока
        private ContenderScript GetRemainingPlayer(List<ContenderScript> contenders, ContenderScript excludeFirst, ContenderScript excludeSecond)
        {
            // Returns the first player in list order that is not null, not excluded and not at
            // position RF, or null when none is left. With a left-to-right list this is the
            // leftmost such player.
            foreach (ContenderScript contender in contenders)
            {
                if (contender == null || contender == excludeFirst || contender == excludeSecond || contender.ContenderInfo.Info.Position == Core.REDEF.VRP.VRP_Player.Position.PositionID.RF)
                {
                    continue;
                }

                return contender;
            }

            return null;
        }

        //находим ближайший игрок игрок с левой или правой стороны
        private ContenderScript FindBestSidePlayer(List<ContenderScript> contenders, ContenderScript contenderCurrentlyInBlock, TeamStrikeSelectedInfo selectedStrikeInfo, bool supposedTarget = true)
        {
            // Uses the same target choice as GetPlayerIndexFirstToBlock: the imitated target only
            // when asked for and present.
            Vector3 position = supposedTarget ? selectedStrikeInfo.SupposedTarget : (selectedStrikeInfo.ImitatedTarget == null ? selectedStrikeInfo.SupposedTarget : selectedStrikeInfo.ImitatedTarget.Value);

            return FindBestSidePlayer(contenders, contenderCurrentlyInBlock, position);
        }

        private ContenderScript FindBestSidePlayer(List<ContenderScript> contenders, ContenderScript currentlyContenderInBlock, Vector3 position)
        {
            // Copied so that removing the current blocker leaves the caller's list untouched; the
            // copy keeps the left-to-right order.
            List<ContenderScript> sortedContenders = new List<ContenderScript>(contenders);

            if (currentlyContenderInBlock != null)
            {
                sortedContenders.Remove(currentlyContenderInBlock);
            }



            if (Mathf.Approximately(position.x, 0f))
            {
                // At centre (X ≈ 0), one of the first two is picked at random, since the upper
                // bound is exclusive for integer ranges, or the only one when just one remains.
                return sortedContenders[CollectionsExtension.Random.Range(0, Mathf.Min(2, sortedContenders.Count))];
            }
            else if (position.x > 0)
            {
                //при подсчете уже исключили первого блочника
                if (sortedContenders.Count == 2)
                {
                    // For attacks right of centre, with two candidates left the right-hand one is
                    // taken; otherwise the first candidate is taken only if it stands right of X
                    // 0. Example: front row at X -2, 0 and 2 with attack X 2: the blocker at 2 is
                    // removed and the player at 0 is taken.
                    return sortedContenders[1];
                }
                else if (sortedContenders[0].transform.position.x > 0f)
                {
                    return sortedContenders[0];
                }
            }
            else
            {
                //при подсчете уже исключили первого блочника
                if (sortedContenders.Count == 2)
                {
                    // Mirror case for attacks left of centre: the left-hand one of two, or the
                    // first candidate only if it stands left of X 0.
                    return sortedContenders[0];
                }
                else if (sortedContenders[0].transform.position.x < 0f)
                {
                    return sortedContenders[0];
                }
            }

            // Null means no suitable side player; callers then leave the side slot empty.
            return null;
        }

        /// <summary>
        /// Resolves which target X to use, then delegates to the position overload.
        /// </summary>
        private int GetPlayerIndexFirstToBlock(TeamStrikeSelectedInfo strikeSelectedInfo, List<ContenderScript> contenders, bool supposedTarget = true)
        {
            Vector3 position = supposedTarget ? strikeSelectedInfo.SupposedTarget : (strikeSelectedInfo.ImitatedTarget == null ? strikeSelectedInfo.SupposedTarget : strikeSelectedInfo.ImitatedTarget.Value);

            return GetPlayerIndexFirstToBlock(position, contenders);
        }

        /// <summary>
        /// Maps the target X to a place in the left-to-right list. Within 1.5 of centre it gives
        /// the middle player (1), below -1.5 the leftmost (0), and otherwise the rightmost of three
        /// (2). An X of exactly -1.5 fails both earlier tests and lands in the last branch. Shorter
        /// lists fall back one index, so with two players a right-side attack gives 1.
        /// </summary>
        private int GetPlayerIndexFirstToBlock(Vector3 position, List<ContenderScript> contenders)
        {
            int playerIndex = 0;

            if (Mathf.Abs(position.x) < 1.5f)
            {
                playerIndex = 1;

                if (playerIndex >= contenders.Count)
                {
                    playerIndex = 0;
                }
            }
            else if (position.x  < -1.5f)
            {
                playerIndex = 0;
            }
            else
            {
                playerIndex = 2;

                if (playerIndex >= contenders.Count)
                {
                    playerIndex = 1;
                }
            }

            return playerIndex;
        }

        /// <summary>
        /// Makes three independent rolls, each threshold shifted linearly by the team's block value
        /// from its base at value 1. Example: block value 3 gives 0.5 for the first target, 0.06
        /// for imitated-only and 0.6 for the last contender. A higher block value makes
        /// imitated-only less likely.
        /// </summary>
        public List<bool> GetTeamBlockParametersForSwipeAttack()
        {
            float blockValue = _teamScript.TeamStrengthValues.Values.Block;

            //random.range.value -  inclusive!
            float percentFirstTarget = ((blockValue - 1) * 0.1f);
            float percentOnlySecondTarget = ((blockValue - 1) * -0.02f);
            float percentLastContenderSuccess = ((blockValue - 1) * 0.05f);

            bool firstTargetSuccess = CollectionsExtension.Random.Range(0f, 1f) <= 0.3f + percentFirstTarget;
            bool onlyImitatedTarget = CollectionsExtension.Random.Range(0f, 1f) <= 0.1f + percentOnlySecondTarget;
            bool lastContenderSuccess = CollectionsExtension.Random.Range(0f, 1f) <= 0.5f + percentLastContenderSuccess;

            // Order matters: callers read index 0, 1 and 2 as first target, imitated only and last
            // contender.
            List<bool> sucessParams = new List<bool>();
            sucessParams.Add(firstTargetSuccess);
            sucessParams.Add(onlyImitatedTarget);
            sucessParams.Add(lastContenderSuccess);

            return sucessParams;
        }
    }
}
