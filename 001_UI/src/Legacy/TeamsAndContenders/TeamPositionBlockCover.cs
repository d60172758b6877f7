/*
 * Moves a team's back-row contenders, and any front-row contenders left out of the block, into
 * cover zones around one or two blocking groups. CoverBlock takes the larger block as the
 * reference and finds its horizontal centre from BlockPosition (x is the left edge, y the right
 * edge). It then picks a centre layout, an open-side layout or a closed-side layout. Each layout
 * builds three Rects for the second line and one Rect per free front contender. It turns them into
 * world points through the controller's current position set and moves left-to-right-sorted
 * contenders into them, pairing by index. Zone x is clamped to ±4.15, and the depth sign follows
 * the team's IsTeamUp flag.
 */
using System.Collections.Generic;
using TeamsAndContenders;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamPositionBlockCover
    {
        /// <summary>
        /// Read only for IsTeamUp, which decides whether zone depth is positive or negative.
        /// </summary>
        private TeamScript _teamScript;
        /// <summary>
        /// Supplies the current position set (front and second-line contenders, zone-to-point
        /// conversion), left-to-right sorting and the actual movement.
        /// </summary>
        private TeamPositionController _positionController;

        public TeamPositionBlockCover(TeamScript teamScript, TeamPositionController positionController)
        {
            _teamScript = teamScript;
            _positionController = positionController;
        }

        /// <summary>
        /// At least one of blockInfo and blockImitated must be non-null, since the chosen block is
        /// dereferenced. DEBUG_NONE means no forced type, so the side layouts pick a random cover
        /// type.
        /// </summary>
        public void CoverBlock(PositionBlockInfo blockInfo, PositionBlockCoverType blockCoverType = PositionBlockCoverType.DEBUG_NONE,
            PositionBlockInfo blockImitated = null)
        {
            // The block with more contenders drives positioning, and a tie keeps blockInfo. For
            // example, blockInfo with 1 contender and blockImitated with 2 selects blockImitated.
            // If either one is null, the other is used.
            PositionBlockInfo blockForPosition = blockInfo != null ?
                                                    blockImitated != null ?
                                                        blockInfo.ContendersInBlock.Count >= blockImitated.ContendersInBlock.Count ? blockInfo : blockImitated :
                                                    blockInfo : 
                                                 blockImitated;

            // The block not chosen (possibly null) is passed on only so its contenders count as
            // blocking. Its position is never used.
            PositionBlockInfo blockZeroPosition = blockForPosition == blockInfo ? blockImitated : blockInfo;

            var blockCenter = CenterXBlockPosition(blockForPosition);

            // Blocks centred within 1.7 of the middle get the centre layout. For example,
            // BlockPosition (1, 3) gives a centre of 2, which takes the side branch with right =
            // true because the centre is positive.
            if (Mathf.Abs(blockCenter) >= 1.7f)
            {
                if (IsBlockWithClosedStraight(blockForPosition))
                {
                    CoverBlockWithClosedStraight(blockForPosition, blockCenter > 0 ? true : false, blockCenter, blockCoverType, blockZeroPosition);
                }
                else
                {
                    CoverBlockWithOpenStraight(blockForPosition, blockCenter > 0 ? true : false, blockCenter, blockCoverType, blockZeroPosition);
                }
            }
            else
            {
                CoverBlockWithCenter(blockForPosition, blockCenter, blockCoverType, blockZeroPosition);
            }
        }

        /// <summary>
        /// Three second-line zones sit behind the block's centre. Front contenders not blocking get
        /// flank zones near the net, and the back zone on the same side moves inward and deeper to
        /// make room.
        /// </summary>
        private void CoverBlockWithCenter(PositionBlockInfo blockInfo, float blockCenter, PositionBlockCoverType blockCoverType, PositionBlockInfo blockImitated)
        {
            var rects = new Rect[3];
            var rectStraightLeft = new Rect();
            var rectCenter = new Rect();
            var rectStraightRight = new Rect();

            // Number of front-row players not in either block. For example, 2 in blockInfo plus 0
            // imitated leaves 1.
            var positionIndexForOtherContender = 3 - blockInfo.ContendersInBlock.Count - (blockImitated != null ? blockImitated.ContendersInBlock.Count : 0);
            List<ContenderScript> playersInBlock = new List<ContenderScript>(3);
            List<ContenderScript> frontContendersSorted = null;
            Rect[] otherPositions = null;

            foreach (ContenderScript playeInBlock in blockInfo.ContendersInBlock)
            {
                playersInBlock.Add(playeInBlock);
            }

            if (blockImitated != null)
            {
                foreach (ContenderScript playeInBlock in blockImitated.ContendersInBlock)
                {
                    playersInBlock.Add(playeInBlock);
                }
            }

            if (positionIndexForOtherContender > 0)
            {
                // The array is sized from the number of contenders returned, not from
                // positionIndexForOtherContender. The two counts must agree for the indexing
                // below.
                var postionsLeft = _positionController.CurrentPositionSet.GetFrontContenders(playersInBlock);
                frontContendersSorted = _positionController.SortPlayersFromLeftToRight(postionsLeft);
                otherPositions = new Rect[frontContendersSorted.Count];
            }


            // Default second-line layout: side zones at ±3.5 and depth 5, with the centre zone a
            // little deeper at 5.5.
            rectStraightRight = CreateCenterOfZoneInPosition(blockCenter + 3.5f, 5f, 3.0f, 3.0f);
            rectCenter = CreateCenterOfZoneInPosition(blockCenter, 5.5f, 3.0f, 3.0f);
            rectStraightLeft = CreateCenterOfZoneInPosition(blockCenter - 3.5f, 5f, 3.0f, 3.0f);

            // Two free front contenders take both flanks at ±3.25, depth 2.8. Both back side zones
            // move to ±2.75, depth 6.25. frontContendersSorted must hold at least two entries.
            if (positionIndexForOtherContender == 2)
            {
                otherPositions[0] = CreateCenterOfZoneInPosition(blockCenter - 3.25f, 2.8f, 3.0f, 3.0f);
                otherPositions[1] = CreateCenterOfZoneInPosition(blockCenter + 3.25f, 2.8f, 3.0f, 3.0f);
                rectStraightLeft = CreateCenterOfZoneInPosition(blockCenter - 2.75f, 6.25f, 3.0f, 3.0f);
                rectStraightRight = CreateCenterOfZoneInPosition(blockCenter + 2.75f, 6.25f, 3.0f, 3.0f);
            }
            else if (positionIndexForOtherContender == 1)
            {
                // With one free front contender, the flank nearer to it is used. The y and z terms
                // cancel in the comparison, so only x decides. For example, blockCenter 1 gives
                // flanks at -2.25 and 4.25, and a contender at x = 2 is 2.25 from the right flank
                // and 4.25 from the left, so it goes right.
                var otherPositionLeft = blockCenter - 3.25f;
                var otherPositionRight = blockCenter + 3.25f;
                var contender = frontContendersSorted[0];
                var dToRight = Vector3.Distance(contender.transform.position, new Vector3(otherPositionRight, 0f, 0f));
                var dToLeft = Vector3.Distance(contender.transform.position, new Vector3(otherPositionLeft, 0f, 0f));

                if (dToRight < dToLeft)
                {

                    otherPositions[0] = CreateCenterOfZoneInPosition(otherPositionRight, 2.8f, 3.0f, 3.0f);
                    rectStraightRight = CreateCenterOfZoneInPosition(blockCenter + 2.75f, 6.25f, 3.0f, 3.0f);
                }
                else
                {
                    otherPositions[0] = CreateCenterOfZoneInPosition(otherPositionLeft, 2.8f, 3.0f, 3.0f);
                    rectStraightLeft = CreateCenterOfZoneInPosition(blockCenter - 2.75f, 6.25f, 3.0f, 3.0f);
                }
            }

            // Left, centre, right order matches the left-to-right sort of the second line, so each
            // player takes the zone on its own side.
            rects[0] = rectStraightLeft;
            rects[1] = rectCenter;
            rects[2] = rectStraightRight;

            var playersInSecondLine = _positionController.CurrentPositionSet.GetContendersFromSecondLine();
            var secondLineSorted = _positionController.SortPlayersFromLeftToRight(playersInSecondLine);

            var positionsCenter = CreatePositionsFromZones(rects);
            MovePlayersToPositions(secondLineSorted, positionsCenter);

            // otherPositions stays null when the blocks already hold three contenders, so only the
            // second line moves.
            if (otherPositions != null)
            {
                var positions = CreatePositionsFromZones(otherPositions);
                MovePlayersToPositions(frontContendersSorted, positions);
            }
        }

        /// <summary>
        /// Layout for a block near a sideline whose outer side is still open. Offsets are measured
        /// from the block edge facing the court middle and mirrored by sign toward the middle.
        /// </summary>
        private void CoverBlockWithOpenStraight(PositionBlockInfo blockInfo, bool right, float blockCenter, PositionBlockCoverType blockCoverType, PositionBlockInfo blockImitated)
        {
            float sign = 1f;
            float blockPositionX = 0f;
            Rect[] rects = new Rect[3];
            // A cover type is always drawn at random; a caller-supplied type other than DEBUG_NONE
            // then replaces it.
            PositionBlockCoverType positionBlockCoverType = RandomCoverType();

            if (blockCoverType != PositionBlockCoverType.DEBUG_NONE)
            {
                positionBlockCoverType = blockCoverType;
            }

            // sign is -1 for a right-side block, so positive offsets point back toward the middle.
            // blockPositionX is the block's inner edge. For example, a right block at (1, 3) uses
            // x = 1, and Normal case 1 places the free front zone at 1 + 3 × -1 = -2.
            sign = right ? -1f : 1f;
            blockPositionX = right ? blockInfo.BlockPosition.x : blockInfo.BlockPosition.y;

            Rect rect = new Rect();
            Rect rectNearLine = new Rect();
            Rect rectOpposite = new Rect();

            List<ContenderScript> frontContendersSorted = null;
            List<ContenderScript> playersInBlock = new List<ContenderScript>(3);
            foreach (ContenderScript playeInBlock in blockInfo.ContendersInBlock)
            {
                playersInBlock.Add(playeInBlock);
            }

            if (blockImitated != null)
            {
                foreach (ContenderScript playeInBlock in blockImitated.ContendersInBlock)
                {
                    playersInBlock.Add(playeInBlock);
                }
            }

            // Front players not blocking, counted from both blocks together.
            var positionIndexForOtherContender = 3 - playersInBlock.Count;
            Rect[] otherPositions = null;
            if (positionIndexForOtherContender > 0)
            {
                var frontContendersNotInBlock = _positionController.CurrentPositionSet.GetFrontContenders(playersInBlock);
                frontContendersSorted = _positionController.SortPlayersFromLeftToRight(frontContendersNotInBlock);

                otherPositions = new Rect[frontContendersSorted.Count];
            }


            // Each cover type has its own offset table for 2, 1 or 0 free front contenders. Any
            // other type leaves the three Rects as empty defaults.
            if (positionBlockCoverType == PositionBlockCoverType.Normal)
            {

                switch (positionIndexForOtherContender)
                {
                    case 2:
                        // Before mirroring, index 1 is the flank zone nearest the block edge and
                        // index 0 is the farther one. For a right block that puts index 0 further
                        // left, matching the left-to-right sort.
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 2.5f, 3.0f, 3.0f);
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 4f * sign, 3.5f, 3.0f, 3.0f);

                        // Only rect is placed from the block centre; the other zones are offset
                        // from the inner edge.
                        rect = CreateCenterOfZoneInPosition(blockCenter - 2f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.75f * sign, 5.25f, 3.0f, 3.0f);
                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 3f * sign, 2.75f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter - 2f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 0.5f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.25f * sign, 4.5f, 3.0f, 3.0f);
                        break;
                    default:
                        rect = CreateCenterOfZoneInPosition(blockCenter - 2f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.25f * sign, 4.5f, 3.0f, 3.0f);
                        break;
                }
            }
            else if (positionBlockCoverType == PositionBlockCoverType.Option)
            {
                switch (positionIndexForOtherContender)
                {
                    case 2:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 5f * sign, 3.5f, 3.0f, 3.0f);
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 1.75f * sign, 2.5f, 3.0f, 3.0f);

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.5f * sign, 5.25f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter - 1f * sign, 5.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 5.5f, 3.0f, 3.0f);

                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 4.5f * sign, 3.0f, 3.0f, 3.0f);

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.5f * sign, 5.55f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter - 1f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 5.5f, 3.0f, 3.0f);

                        break;
                    default:

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.25f * sign, 4f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter - 1f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 5.5f, 3.0f, 3.0f);

                        break;
                }
            }
            else if (positionBlockCoverType == PositionBlockCoverType.Assurance)
            {
                switch (positionIndexForOtherContender)
                {
                    case 2:
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 1f * sign, 2.75f, 3.0f, 3.0f);
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 3.5f * sign, 3.0f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter - 1.5f * sign, 4.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX - 1f * sign, 5.6f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.25f * sign, 5.15f, 3.0f, 3.0f);

                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 2.75f * sign, 2.25f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter - 1.5f * sign, 4.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX - 1f * sign, 5.25f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.75f * sign, 5.25f, 3.0f, 3.0f);

                        break;
                    default:

                        rect = CreateCenterOfZoneInPosition(blockCenter - 1.5f * sign, 4.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX - 1f * sign, 5.25f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 3.25f * sign, 4.75f, 3.0f, 3.0f);

                        break;
                }
            }

            // rect (on the block's own side) and rectOpposite are placed so the array always runs
            // left to right, matching the sorted second line.
            rects[1] = rectNearLine;
            if (right)
            {
                rects[2] = rect;    // right contenders
                rects[0] = rectOpposite;
            }
            else
            {
                rects[0] = rect;    // left contenders
                rects[2] = rectOpposite;

                // For a left block, sign is +1, so index 0 ended up to the right of index 1.
                // Swapping restores left-to-right order for the two free front contenders.
                if (otherPositions != null && otherPositions.Length == 2)
                {
                    var p = otherPositions[1];
                    otherPositions[1] = otherPositions[0];
                    otherPositions[0] = p;
                }
            }

            var playersInSecondLine = _positionController.CurrentPositionSet.GetContendersFromSecondLine();
            var secondLineSorted = _positionController.SortPlayersFromLeftToRight(playersInSecondLine);

            var positions = CreatePositionsFromZones(rects);
            MovePlayersToPositions(secondLineSorted, positions);

            if (otherPositions != null)
            {
                var positionsOther = CreatePositionsFromZones(otherPositions);
                MovePlayersToPositions(frontContendersSorted, positionsOther);
            }
        }

        /// <summary>
        /// Same flow as the open layout, for a block touching the ±4 line, with larger inward
        /// offsets. For example, a left block at (-4.5, -2.5) has centre -3.5, sign +1 and inner
        /// edge -2.5. Normal with no free front players gives rect at -3.0, rectNearLine at 0.65
        /// and rectOpposite at 2.75.
        /// </summary>
        private void CoverBlockWithClosedStraight(PositionBlockInfo blockInfo, bool right, float blockCenter, PositionBlockCoverType blockCoverType, PositionBlockInfo blockImitated)
        {
            float sign = 1f;
            float blockPositionX = 0f;
            Rect[] rects = new Rect[3];
            PositionBlockCoverType positionBlockCoverType = RandomCoverType();

            if (blockCoverType != PositionBlockCoverType.DEBUG_NONE)
            {
                positionBlockCoverType = blockCoverType;
            }

            sign = right ? -1f : 1f;
            blockPositionX = right ? blockInfo.BlockPosition.x : blockInfo.BlockPosition.y;

            Rect rect = new Rect();
            Rect rectNearLine = new Rect();
            Rect rectOpposite = new Rect();

            List<ContenderScript> frontContendersSorted = null;
            List<ContenderScript> playersInBlock = new List<ContenderScript>(3);
            foreach (ContenderScript playeInBlock in blockInfo.ContendersInBlock)
            {
                playersInBlock.Add(playeInBlock);
            }

            if (blockImitated != null)
            {
                foreach (ContenderScript playeInBlock in blockImitated.ContendersInBlock)
                {
                    playersInBlock.Add(playeInBlock);
                }
            }

            var positionIndexForOtherContender = 3 - playersInBlock.Count;
            Rect[] otherPositions = null;
            if (positionIndexForOtherContender > 0)
            {
                var frontContendersNotInBlock = _positionController.CurrentPositionSet.GetFrontContenders(playersInBlock);
                frontContendersSorted = _positionController.SortPlayersFromLeftToRight(frontContendersNotInBlock);

                otherPositions = new Rect[frontContendersSorted.Count];
            }

            if (positionBlockCoverType == PositionBlockCoverType.Normal)
            {
                switch (positionIndexForOtherContender)
                {
                    case 2:
                        // Large offsets can leave the court and get clamped. For a right block at
                        // (2.5, 4.5), index 0 lands at 2.5 − 7 = −4.5, which is clamped to −4.15.
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 3f * sign, 2.5f, 3.0f, 3.0f);
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 7f * sign, 4.0f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 2.75f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 5.25f * sign, 6f, 3.0f, 3.0f);
                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 4.25f * sign, 2.75f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 2.5f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.75f * sign, 5f, 3.0f, 3.0f);
                        break;
                    default:
                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 3.15f * sign, 5.75f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 5.25f * sign, 4.5f, 3.0f, 3.0f);
                        break;
                }
            }
            else if (positionBlockCoverType == PositionBlockCoverType.Option)
            {
                switch (positionIndexForOtherContender)
                {
                    case 2:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 6f * sign, 3.5f, 3.0f, 3.0f);
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 3.75f * sign, 2.5f, 3.0f, 3.0f);

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 6.5f * sign, 5.25f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 3.75f * sign, 5.25f, 3.0f, 3.0f);

                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 4.5f * sign, 3.0f, 3.0f, 3.0f);

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 6f * sign, 5.25f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 5.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 3f * sign, 6f, 3.0f, 3.0f);

                        break;
                    default:

                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 5.55f * sign, 4f, 3.0f, 3.0f);
                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 4.75f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 3f * sign, 5.5f, 3.0f, 3.0f);

                        break;
                }
            }
            else if (positionBlockCoverType == PositionBlockCoverType.Assurance)
            {
                switch (positionIndexForOtherContender)
                {
                    case 2:
                        otherPositions[1] = CreateCenterOfZoneInPosition(blockPositionX + 3f * sign, 2.75f, 3.0f, 3.0f);
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 6f * sign, 4.0f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 3.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 2f * sign, 5.25f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.25f * sign, 5f, 3.0f, 3.0f);

                        break;
                    case 1:
                        otherPositions[0] = CreateCenterOfZoneInPosition(blockPositionX + 3.75f * sign, 2.75f, 3.0f, 3.0f);

                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 3.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 2f * sign, 5.25f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.75f * sign, 5f, 3.0f, 3.0f);

                        break;
                    default:

                        rect = CreateCenterOfZoneInPosition(blockCenter + 0.5f * sign, 3.25f, 3.0f, 3.0f);
                        rectNearLine = CreateCenterOfZoneInPosition(blockPositionX + 2f * sign, 5.25f, 3.0f, 3.0f);
                        rectOpposite = CreateCenterOfZoneInPosition(blockPositionX + 4.75f * sign, 4.75f, 3.0f, 3.0f);

                        break;
                }
            }

            // Same left-to-right ordering and left-side swap as in the open-straight layout.
            rects[1] = rectNearLine;

            if (right)
            {
                rects[2] = rect;    // right contenders
                rects[0] = rectOpposite;
            }
            else
            {
                rects[0] = rect;    // left contenders
                rects[2] = rectOpposite;

                if (otherPositions != null && otherPositions.Length == 2)
                {
                    var p = otherPositions[1];
                    otherPositions[1] = otherPositions[0];
                    otherPositions[0] = p;
                }
            }

            var playersInSecondLine = _positionController.CurrentPositionSet.GetContendersFromSecondLine();
            var secondLineSorted = _positionController.SortPlayersFromLeftToRight(playersInSecondLine);

            var positions = CreatePositionsFromZones(rects);
            MovePlayersToPositions(secondLineSorted, positions);

            if (otherPositions != null)
            {
                var positionsOther = CreatePositionsFromZones(otherPositions);
                MovePlayersToPositions(frontContendersSorted, positionsOther);
            }
        }

        /// <summary>
        /// Passes DEBUG_NONE to the shared random-enum helper. Both side layouts overwrite the
        /// result whenever a caller asks for a specific type.
        /// </summary>
        private PositionBlockCoverType RandomCoverType()
        {
            return Core.Collections.CollectionsExtension.GetRandomEnum<PositionBlockCoverType>(PositionBlockCoverType.DEBUG_NONE);
        }

        /// <summary>
        /// A block is closed when its right edge reaches 4 or its left edge reaches −4. The
        /// constant sits just under 4 so edges computed as exactly 4 in floats still count. For
        /// example, y = 4.0 gives true and y = 3.9 gives false.
        /// </summary>
        private bool IsBlockWithClosedStraight(PositionBlockInfo blockInfo)
        {
            var xPosLeft = blockInfo.BlockPosition.x;
            var xPosRight = blockInfo.BlockPosition.y;
            var disableDistance = 3.9999998f;

            if (xPosRight >= disableDistance || xPosLeft <= -disableDistance)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Contenders and positions are paired by index, so both lists must follow the same
        /// left-to-right order.
        /// </summary>
        void MovePlayersToPositions(List<ContenderScript> contenders, Vector3[] positions)
        {
            _positionController.MovePlayersToPositions(contenders, positions);
        }

        Vector3[] CreatePositionsFromZones(Rect[] zones)
        {
            return _positionController.CurrentPositionSet.CreatePositionsFromZones(zones);
        }

        /// <summary>
        /// x is clamped into [−4.15, 4.15]; for example, 5 becomes 4.15. Depth is positive when
        /// IsTeamUp and negative otherwise, so one offset table serves both court halves.
        /// </summary>
        private Rect CreateCenterOfZoneInPosition(float x, float vrpZ, float vrpZoneWidth = 3f, float vrpZoneHeight = 3f)
        {
            var zone = new Rect();
            zone.width = vrpZoneWidth;
            zone.height = vrpZoneHeight;

            x = Mathf.Max(-4.15f, x);
            x = Mathf.Min(x, 4.15f);
            if (_teamScript.IsTeamUp)
            {
                zone.center = new Vector2(x, vrpZ);
            }
            else
            {
                zone.center = new Vector3(x, -vrpZ);
            }

            return zone;
        }

        /// <summary>
        /// Midpoint of the block's left (x) and right (y) edges. For example, (−1, 2) gives 0.5.
        /// </summary>
        float CenterXBlockPosition(PositionBlockInfo blockInfo)
        {
            float space = (blockInfo.BlockPosition.y - blockInfo.BlockPosition.x) / 2f;
            float centerPosX = blockInfo.BlockPosition.x + space;

            return centerPosX;
        }
    }
}
