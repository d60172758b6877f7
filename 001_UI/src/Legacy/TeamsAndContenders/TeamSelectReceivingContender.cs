/*
 * Chooses which on-court contender should go for the ball. FindContenderToReceiveBall first turns
 * the predicted trajectory into candidate interception points: FindStrikePosition for the strike
 * stage, FindDistances otherwise. FillDistancesWithPlayersInfo then works out each contender's
 * distance, travel time and timing flags for every point. FillBestPlayerInInfo picks one contender
 * per point, points whose winner arrives in time are ordered by priority, and a final loop picks
 * one point by timing. If no point has a contender who can arrive in time, the contender with the
 * smallest travel time to the target is returned. _isTeamUp decides which half of the court, by
 * the sign of z, is this team's and which direction counts as in front.
 */
using Development.Logging;
using System.Collections.Generic;
using System.Linq;
using CommonNetworkLayer.Types;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamSelectReceivingContender
    {
        /// <summary>
        /// For the upper team, the own side is z &gt; 0, and a target with a smaller z than the
        /// contender counts as in front. The lower team uses the opposite signs.
        /// </summary>
        private bool _isTeamUp;

        public TeamSelectReceivingContender(bool isTeamUp)
        {
            _isTeamUp = isTeamUp;
        }

        /// <summary>
        /// The ball height is zeroed but the contender's own y is kept, so the distance is measured
        /// to a point on the ground. A contender is replaced only by a strictly nearer one, so on a
        /// tie the earlier contender in the list wins. An empty list, or one holding only nulls,
        /// returns null with distance float.MaxValue.
        /// </summary>
        public ContenderScript FindClosestContenderToTarget(Vector3 ballPosition, out float distance,
            List<ContenderScript> currentlyPlayingContenders)
        {
            var minDistance = float.MaxValue;
            var bestContender = (ContenderScript) null;

            var target = ballPosition;
            target.y = 0f;

            foreach (var contender in currentlyPlayingContenders)
            {
                if (contender == null) continue;

                var distanceTo = Mathf.Abs(Vector3.Distance(target, contender.transform.position));

                if (distanceTo < minDistance)
                {
                    bestContender = contender;
                    minDistance = distanceTo;
                }
            }

            distance = minDistance;
            return bestContender;
        }

        /// <summary>
        /// Builds one entry per contender, sorts by TimeToGo and returns the fastest, whether or
        /// not that contender can arrive in time. Priority is filled in but plays no part in the
        /// choice. The result is null when no contender is present.
        /// </summary>
        public ReceivingContenderResult FindClosestContenderToTarget(List<ContenderScript> currentlyPlayingContenders, Vector3 targetBallPosition, float timeToTarget,
            ContenderStageType stage, TeamPositionBase currentPositionSet)
        {
            var receivingContenderList = new List<ReceivingContenderResult>(10);

            var target = targetBallPosition;
            target.y = 0f;

            foreach (var playingContender in currentlyPlayingContenders)
            {
                if (playingContender == null)
                    continue;

                var newRecEntry = new ReceivingContenderResult();

                var distanceTo = Mathf.Abs(Vector3.Distance(target, playingContender.transform.position));
                var timeToGo = playingContender.Movement.GetTimePlayerNeedToGetToPosition(target,
                    ContenderMovementType.Normal);

                newRecEntry.Distance = distanceTo;
                newRecEntry.Contender = playingContender;
                newRecEntry.TimeToGo = timeToGo;
                newRecEntry.AngleToPosition = playingContender.transform.position.AngleBetweenPositions(target);
                // The flag is true only when travel time is strictly shorter than the ball's time.
                // For example, a ball arriving in 1.2 s and a contender needing 1.0 s gives true;
                // a contender needing exactly 1.2 s gives false.
                newRecEntry.HasTimeToGetToTarget = (timeToTarget - newRecEntry.TimeToGo) > 0f;
                newRecEntry.Position = target;
                newRecEntry.Priority = currentPositionSet.GetPriorityForPlayer(playingContender, stage);
                newRecEntry.TargetInFrontOfContender = IsTargetInFrontOfPlayer(playingContender, target);
                newRecEntry.TimeBallToTarget = timeToTarget;

                receivingContenderList.Add(newRecEntry);
            }

            receivingContenderList.Sort((x, y) => x.TimeToGo.CompareTo(y.TimeToGo));

            if (receivingContenderList.Count == 0)
            {
                return null;
            }

            return receivingContenderList[0];
        }

        public ReceivingContenderResult FindContenderToReceiveBall(List<ContenderScript> currentlyPlayingContenders,
            Vector3 currentBallPosition,
            List<Ball.BallTrajectoryInfo> trajectories, Vector3 targetBallPosition,
            TeamPositionBase currentPositionSet, float targetBallTime, ContenderStageType stage, float heightRange = 0f)
        {
            List<TrajectoryDistanceInfo> trajectoriesInfo;
            // A strike uses the single last airborne point on the team's side. Every other stage
            // samples points at several distances from the target.
            if (stage == ContenderStageType.Strike)
            {
                trajectoriesInfo = FindStrikePosition(targetBallPosition, trajectories);
            }
            else
            {
                trajectoriesInfo = FindDistances(targetBallPosition, trajectories, currentBallPosition);
            }

            // A heightRange of 0 selects the default reach height of 2.2.
            FillDistancesWithPlayersInfo(currentlyPlayingContenders, heightRange, trajectoriesInfo, stage,
                currentPositionSet);

            FillBestPlayerInInfo(stage, trajectoriesInfo);

            // These points are already ordered Best, then Medium, then Low, then any other
            // priority.
            var bestReceivingContenders = FindBestPrioritiesPlayerWhoCanGetToBall(trajectoriesInfo);

            TrajectoryDistanceInfo theBestInfo = null;
            // The loop compares the per-point winners by timing only. When both have the same
            // HasSmallTimeToTarget, or the stage is Pass, the smaller TimeToGo wins. Otherwise the
            // one with HasSmallTimeToTarget wins. On an exact tie the earlier, higher-priority
            // point is kept.
            foreach (var info in bestReceivingContenders)
            {
                if (theBestInfo == null)
                {
                    theBestInfo = info;
                    continue;
                }

                if (theBestInfo.BestContenderToGet.HasSmallTimeToTarget ==
                    info.BestContenderToGet.HasSmallTimeToTarget || stage == ContenderStageType.Pass)
                {
                    if (theBestInfo.BestContenderToGet.TimeToGo > info.BestContenderToGet.TimeToGo)
                    {
                        theBestInfo = info;
                    }
                }
                else if (info.BestContenderToGet.HasSmallTimeToTarget)
                {
                    theBestInfo = info;
                }
            }

            if (theBestInfo != null)
            {
                return theBestInfo.BestContenderToGet;
            }

            // This fallback is reached only when no point has a winner who can arrive in time.
            CoreLogger.Log(this, "In FindContenderToReceiveBall invoking FindClosestContenderToTarget",
                Development.Logging.LogLevel.EditorInfo);
            return FindClosestContenderToTarget(currentlyPlayingContenders, targetBallPosition, targetBallTime,
                stage, currentPositionSet);
        }

        private List<TrajectoryDistanceInfo> FindBestPrioritiesPlayerWhoCanGetToBall(
            List<TrajectoryDistanceInfo> infoList)
        {
            // Points marked invalid by FillBestPlayerInInfo are dropped here, before their unset
            // BestContenderToGet is read.
            var validTrajectories = GetValidTrajectories(infoList);

            var foundInfoList = new List<TrajectoryDistanceInfo>(40);
            foreach (var info in validTrajectories)
            {
                if (info.BestContenderToGet.HasTimeToGetToTarget)
                {
                    foundInfoList.Add(info);
                }
            }

            // Best sorts before Medium, Medium before Low, and Low before any other value.
            // List.Sort is not stable, so points with equal priority may come out in any order.
            foundInfoList.Sort((p1, p2) =>
            {
                var priority1 = p1.BestContenderToGet.Priority;
                var priority2 = p2.BestContenderToGet.Priority;

                if (priority1 == priority2) return 0;
                if (priority1 == ContenderReceivePriority.Best) return -1;
                if (priority2 == ContenderReceivePriority.Best) return 1;
                if (priority1 == ContenderReceivePriority.Medium) return -1;
                if (priority2 == ContenderReceivePriority.Medium) return 1;
                if (priority1 == ContenderReceivePriority.Low) return -1;

                return 1;
            });

            return foundInfoList;
        }

        private void FillBestPlayerInInfo(ContenderStageType stage, List<TrajectoryDistanceInfo> infoList)
        {
            foreach (var info in infoList)
            {
                // A point with no candidates, because it lies above reach height, is marked
                // invalid so that later steps skip it.
                if (info.ContendersInfoList == null || info.ContendersInfoList.Count == 0)
                {
                    info.IsValid = false;
                    continue;
                }

                // Sorting by TimeToGo makes the fastest contender the first one held. Every later
                // comparison is made against it.
                info.ContendersInfoList.Sort((x, y) => x.TimeToGo.CompareTo(y.TimeToGo));

                ReceivingContenderResult bestInfo = null;
                foreach (var contenderInfo in info.ContendersInfoList)
                {
                    if (bestInfo == null)
                    {
                        bestInfo = contenderInfo;
                        continue;
                    }

                    // In the strike stage a candidate replaces the one held only under the rules
                    // below. The `continue` at the end keeps the strike stage out of the generic
                    // priority logic further down.
                    if (stage == ContenderStageType.Strike)
                    {
                        if (bestInfo.HasTimeToGetToTarget && contenderInfo.HasTimeToGetToTarget)
                        {
                            // A held contender more than 4.5 away gives way to anyone nearer who
                            // can also arrive. For example, a held contender at 5.0 and a
                            // candidate at 3.0 switch to the candidate.
                            if (bestInfo.Distance > 4.5f && contenderInfo.Distance < bestInfo.Distance)
                            {
                                bestInfo = contenderInfo;
                                continue;
                            }

                            // A held contender with Best priority is replaced by the next
                            // candidate that can arrive.
                            if (bestInfo.Priority == ContenderReceivePriority.Best)
                            {
                                bestInfo = contenderInfo;
                                continue;
                            }

                            if (contenderInfo.Priority != ContenderReceivePriority.Best)
                            {
                                // Both calls pass the same ball time, because every entry of one
                                // point carries that point's Time.
                                var timeToLandAtPositionOwn =
                                    bestInfo.Contender.Strike.GetTimeSequenceForStrikeOnPosition(bestInfo.Position,
                                        contenderInfo.TimeBallToTarget);
                                var timeToLandAtPositionFirstOopponent = contenderInfo.Contender.Strike
                                    .GetTimeSequenceForStrikeOnPosition(contenderInfo.Position,
                                        contenderInfo.TimeBallToTarget);

                                var diffTimeToLandAtPosition = Mathf.Abs(timeToLandAtPositionOwn -
                                                                         timeToLandAtPositionFirstOopponent);

                                var priorityDiff = GetBetterPriorityReceiving(bestInfo, contenderInfo);
                                const float offset = 1f;
                                // The closeness test uses only the x coordinate. For example, with
                                // the ball at x 2, a held contender at x 5 and a candidate at x 1,
                                // the distances are 3 and 1, so the candidate wins.
                                var ballPosition = new Vector3(bestInfo.Position.x, 0f, 0f);

                                var fistDistanceTo = Vector3.Distance(
                                    new Vector3(bestInfo.Contender.transform.position.x, 0f, 0f),
                                    ballPosition);

                                var secondDistanceTo = Vector3.Distance(
                                    new Vector3(contenderInfo.Contender.transform.position.x, 0f, 0f),
                                    ballPosition);

                                // When the two strike timings differ by less than 1 s and the
                                // priorities are equal, the contender nearer along x wins.
                                // Otherwise the one whose strike lands sooner wins.
                                if (diffTimeToLandAtPosition < offset && priorityDiff == 0)
                                {
                                    if (secondDistanceTo < fistDistanceTo)
                                    {
                                        bestInfo = contenderInfo;
                                    }
                                }
                                else if (timeToLandAtPositionFirstOopponent < timeToLandAtPositionOwn)
                                {
                                    bestInfo = contenderInfo;
                                }
                            }
                        }
                        else if (contenderInfo.HasTimeToGetToTarget)
                        {
                            bestInfo = contenderInfo;
                        }

                        continue;
                    }

                    // In defence, a candidate with a comfortable margin beats one without. When
                    // both are the same in this respect, the choice falls through to the priority
                    // rules.
                    if (stage == ContenderStageType.Defend)
                    {
                        if (contenderInfo.HasSmallTimeToTarget && !bestInfo.HasSmallTimeToTarget)
                        {
                            bestInfo = contenderInfo;
                            continue;
                        }

                        if (!contenderInfo.HasSmallTimeToTarget && bestInfo.HasSmallTimeToTarget)
                        {
                            continue;
                        }
                    }

                    // GetBetterPriorityReceiving returns 1 when the held contender has the better
                    // priority, -1 when the candidate does, and 0 when they are equal.
                    var betterPriority = GetBetterPriorityReceiving(bestInfo, contenderInfo);

                    if (betterPriority == 0)
                    {
                        // With equal priority and both able to arrive, having the target in front
                        // wins. If the two are alike in that, the nearer one wins.
                        if (bestInfo.HasTimeToGetToTarget && contenderInfo.HasTimeToGetToTarget)
                        {
                            if (bestInfo.TargetInFrontOfContender == contenderInfo.TargetInFrontOfContender)
                            {
                                if (Mathf.Abs(contenderInfo.Distance) < Mathf.Abs(bestInfo.Distance))
                                {
                                    bestInfo = contenderInfo;
                                }
                            }
                            else
                            {
                                if (contenderInfo.TargetInFrontOfContender)
                                {
                                    bestInfo = contenderInfo;
                                }
                            }
                        }
                        else
                        {
                            bestInfo = GetInfoWhoWillMakeItToTarget(bestInfo, contenderInfo);
                        }
                    }
                    else if (betterPriority == -1)
                    {
                        // When the candidate has the better priority, it is kept if it can arrive.
                        // Otherwise the held contender is kept if it can arrive, and failing both,
                        // the nearer one is kept.
                        bestInfo = GetInfoWhoWillMakeItToTarget(contenderInfo, bestInfo);
                    }
                    else
                    {
                        bestInfo = GetInfoWhoWillMakeItToTarget(bestInfo, contenderInfo);
                    }
                }

                info.BestContenderToGet = bestInfo;
            }
        }

        private void FillDistancesWithPlayersInfo(List<ContenderScript> currentlyPlayingContenders, float heightRange,
            List<TrajectoryDistanceInfo> infoList, ContenderStageType stage, TeamPositionBase currentPositionSet)
        {
            foreach (var infoListEntry in infoList)
            {
                // Each call replaces the candidate list of every point, so results from a previous
                // call never carry over.
                infoListEntry.ContendersInfoList = new List<ReceivingContenderResult>(40);

                foreach (var contender in currentlyPlayingContenders)
                {
                    if (contender == null)
                    {
                        continue;
                    }

                    // The height check depends only on the point, so a point above the cut-off
                    // gets no candidates at all and is invalidated later.
                    var firstHeight = 2.2f;
                    if (!Mathf.Approximately(0f, heightRange))
                    {
                        firstHeight = heightRange;
                    }

                    if (infoListEntry.Position.y > firstHeight)
                    {
                        continue;
                    }

                    var newInfo = new ReceivingContenderResult();

                    var position = infoListEntry.Position;
                    // The point is moved to the contender's own height, so distance and travel
                    // time are measured on the horizontal.
                    position.y = contender.transform.position.y;

                    newInfo.Distance = Mathf.Abs(Vector3.Distance(contender.transform.position, position));
                    newInfo.TimeToGo = contender.Movement.GetTimePlayerNeedToGetToPosition(position,
                        ContenderMovementType.Normal);
                    var diffTime = infoListEntry.Time - newInfo.TimeToGo;

                    newInfo.Contender = contender;
                    newInfo.Position = position;

                    newInfo.HasTimeToGetToTarget = diffTime > 0f;
                    if (newInfo.HasTimeToGetToTarget)
                    {
                        // The margin requires arriving at least 0.7 s before the ball. For
                        // example, with the ball at 1.5 s, a travel time of 0.7 s passes because
                        // it is below 0.8, while 0.9 s fails. When the contender cannot arrive at
                        // all, the field is not set here.
                        newInfo.HasSmallTimeToTarget = newInfo.TimeToGo < (infoListEntry.Time - 0.7f);
                    }

                    newInfo.TargetInFrontOfContender = IsTargetInFrontOfPlayer(contender, position);
                    newInfo.AngleToPosition = contender.transform.position.AngleBetweenPositions(position);
                    newInfo.TimeBallToTarget = infoListEntry.Time;
                    newInfo.Priority = currentPositionSet.GetPriorityForPlayer(contender, stage);

                    infoListEntry.ContendersInfoList.Add(newInfo);
                }
            }
        }

        /// <summary>
        /// Only one slot exists, with Distance 0, and the zero-distance test always passes for it.
        /// The first airborne sample on the team's side in reversed order fills the slot; later
        /// samples find it already valid. The result therefore holds at most one point.
        /// </summary>
        private List<TrajectoryDistanceInfo> FindStrikePosition(Vector3 targetBallPosition,
            List<Ball.BallTrajectoryInfo> trajectories)
        {
            var reversedTrajectory = new List<Ball.BallTrajectoryInfo>(trajectories);
            reversedTrajectory.Reverse();

            const float maxDistance = 0.15f;

            var infos = new List<TrajectoryDistanceInfo>(40);
            var firstInfo = new TrajectoryDistanceInfo
            {
                Distance = 0f
            };

            infos.Add(firstInfo);

            foreach (var trajectory in reversedTrajectory)
            {
                if (trajectory == null || trajectory.IsGrounded) continue;
                if (!IsPositionOnGoodSideOfTeam(trajectory.Position)) continue;

                foreach (var info in infos)
                {
                    if (info.IsValid || !IsDistanceNearValue(0f, info.Distance, maxDistance))
                    {
                        continue;
                    }

                    info.Position = trajectory.Position;
                    info.Time = trajectory.GetLeftTimeToPosition();
                    info.IsValid = true;
                    info.Distance = 0f;
                    break;
                }
            }

            return GetValidTrajectories(infos);
        }

        /// <summary>
        /// Creates distance bins at 0, 0.2, 0.4 and so on up to maxDistance, then fills each bin
        /// with a trajectory sample lying that far, horizontally, from the target. The bins are
        /// built by adding 0.2 repeatedly, so float rounding affects whether the last bin is
        /// included.
        /// </summary>
        private List<TrajectoryDistanceInfo> FindDistances(Vector3 targetBallPosition,
            List<Ball.BallTrajectoryInfo> trajectories, Vector3 vrpCurrentBallPosition)
        {
            var reversedTrajectory = new List<Ball.BallTrajectoryInfo>(trajectories);

            var maxDistance = 1f;
            var distance = 0.2f;

            var heightTarget = vrpCurrentBallPosition;
            heightTarget.y = targetBallPosition.y;

            // This is half the horizontal distance between the target and the current ball. For
            // example, a ball at (0,3,4) and a target at (0,0,0) give 4 / 2 = 2, which is not
            // below 1, so maxDistance stays 1. A half-distance of 0.5 gives bins 0, 0.2 and 0.4.
            var totalDistance = Mathf.Abs(Vector3.Distance(targetBallPosition, heightTarget)) / 2f;
            if (totalDistance < maxDistance && !Mathf.Approximately(totalDistance, 0f))
            {
                maxDistance = totalDistance;
            }

            var infos = new List<TrajectoryDistanceInfo>(40);

            var distanceIterator = 0f;
            while (distanceIterator <= maxDistance)
            {
                var newInfo = new TrajectoryDistanceInfo
                {
                    Distance = distanceIterator
                };
                infos.Add(newInfo);
                distanceIterator += distance;
            }

            reversedTrajectory.Reverse();

            // When the ball is directly above the target, the target becomes the last grounded
            // sample of the original order, which is the first one met in the reversed list.
            if (Mathf.Approximately(totalDistance, 0f))
            {
                foreach (var trajectory in reversedTrajectory)
                {
                    if (trajectory == null) continue;
                    if (!trajectory.IsGrounded) continue;

                    targetBallPosition = trajectory.Position;
                    break;
                }
            }

            foreach (var trajectory in reversedTrajectory)
            {
                if (trajectory == null) continue;
                if (!IsPositionOnGoodSideOfTeam(trajectory.Position)) continue;

                // The target is lifted to the sample's height, so this is a horizontal distance.
                var position = targetBallPosition;
                position.y = trajectory.Position.y;

                var distanceToTarget = Vector3.Distance(position, trajectory.Position);

                foreach (var info in infos)
                {
                    // Bins are 0.2 apart and the window is about ±0.067, so a sample can match at
                    // most one bin. Each bin keeps the first matching sample in reversed order,
                    // because a valid bin is skipped afterwards.
                    if (info.IsValid || !IsDistanceNearValue(distanceToTarget, info.Distance, distance / 3f))
                    {
                        continue;
                    }

                    info.Position = trajectory.Position;
                    info.Time = trajectory.GetLeftTimeToPosition();
                    info.IsValid = true;
                    info.Distance = distanceToTarget;
                }
            }

            return GetValidTrajectories(infos);
        }

        private List<TrajectoryDistanceInfo> GetValidTrajectories(List<TrajectoryDistanceInfo> trajectories)
        {
            // Returns a new list holding only valid entries, in their original order.
            return new List<TrajectoryDistanceInfo>(trajectories.Where(s => s.IsValid));
        }

        /// <summary>
        /// The ranking is Best, then Medium, then Low, then any other value. For example, Low
        /// against Medium gives -1, and Medium against Low gives 1.
        /// </summary>
        private int GetBetterPriorityReceiving(ReceivingContenderResult first, ReceivingContenderResult second)
        {
            if (first.Priority == second.Priority)
            {
                return 0;
            }

            if (first.Priority == ContenderReceivePriority.Best)
            {
                return 1;
            }

            if (first.Priority == ContenderReceivePriority.Medium)
            {
                return second.Priority == ContenderReceivePriority.Best ? -1 : 1;
            }

            if (first.Priority != ContenderReceivePriority.Low)
                return -1;
            return second.Priority == ContenderReceivePriority.Best ||
                   second.Priority == ContenderReceivePriority.Medium
                ? -1
                : 1;
        }

        /// <summary>
        /// Whoever can arrive in time wins, the first argument before the second. If neither can,
        /// the nearer wins, and on equal distance the first argument wins.
        /// </summary>
        private ReceivingContenderResult GetInfoWhoWillMakeItToTarget(ReceivingContenderResult priority,
            ReceivingContenderResult second)
        {
            if (priority.HasTimeToGetToTarget)
            {
                return priority;
            }

            if (second.HasTimeToGetToTarget)
            {
                return second;
            }

            return Mathf.Abs(priority.Distance) > Mathf.Abs(second.Distance) ? second : priority;
        }

        private bool IsTargetInFrontOfPlayer(ContenderScript contender, Vector3 target)
        {
            return _isTeamUp
                ? contender.transform.position.z > target.z
                : contender.transform.position.z < target.z;
        }

        private bool IsDistanceNearValue(float distance, float value, float epsilon)
        {
            // Both ends of the band are included.
            return distance >= value - epsilon && distance <= value + epsilon;
        }

        private bool IsPositionOnGoodSideOfTeam(Vector3 position)
        {
            // A position with z exactly 0 belongs to neither team's side.
            return !_isTeamUp ? position.z < 0f : position.z > 0f;
        }
    }
}
