/*
 * Plays a team's strike for the AI: rather than reading player input, it decides a target spot and
 * pass time when the ball heads to one of its players, then fires the strike on collision. The
 * decision is held in _aiPassInfo, set when crosshair controllers are passed in and refreshed on
 * each trajectory change that wasn't only an update request. OnPlayerCollidedWithBall then picks
 * the target through UpdatePassPosition and combines it with the crosshair's accuracy and force.
 * DebugAction values other than NONE override the target zone or the pass time.
 */
using Core;
using Core.Attributes;
using Core.Collections;
using Rules;
using TeamsAndContenders.Single;
using UnityEngine;
using Random = Core.Collections.CollectionsExtension.Random;

namespace Legacy.TeamsAndContenders.Ai
{
    public class TeamGamePlayStrikeAI : TeamGamePlayStrike
    {
        /// <summary>
        /// NONE gives normal play; other values force particular targets in UpdatePassPosition or
        /// times in OnPlayerCollidedWithBall.
        /// </summary>
        public AiDebugStrike DebugAction = AiDebugStrike.NONE;
        /// <summary>
        /// Holds the target, timing and receive flags for the next strike; replaced wholesale on
        /// each decision.
        /// </summary>
        private AiPassInfo _aiPassInfo;

        /// <summary>
        /// Decides with no touch info, so the pass time gets no distance-based extra.
        /// </summary>
        public override void OnCrosshairsControllersPassed(TeamGamePlayController controller, TeamGamePlayBase invokingController,
            CrosshairController crosshairController, CrosshairDragController crosshairDrag)
        {
            CrosshairController = crosshairController;
            _aiPassInfo = DecidePassParams(controller,null);
        }

        [field: CoreInject]
        protected override GameRules GameRules { get; }

        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller, 
            TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, 
            float timeToTarget, Vector3 positionReceiveBall)
        {
            // Updates that were only asked for are ignored, so the decision and crosshair aren't
            // redone.
            if (info.TrajectoryUpdateReason == BallTrajectoryInvokeReason.AskedForUpdate)
                return;
            base.OnEventBallTrajectoryChangedPlayerSelected(controller, info, contenderToReceiveBall,
                timeToTarget, positionReceiveBall);

            // Redone with the touch info, adding extra time that grows with the touching player's
            // distance from z = 0.
            _aiPassInfo = DecidePassParams(controller, info.TouchBallInfo);


            // A swipe attack keeps the existing crosshair; otherwise a new attack crosshair starts
            // with a difficulty-based shrink time, with force data only when it isn't an up pass.
            if (IsSwipeAttack)
            {
                return;
            }

            CrosshairController = CrosshairController.CreateCrosshairAttack();
            var initData = new CrosshairAccuracyInitData(PassValues.StartingScale,
                PassValues.EndingScale, PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel),
                true,contenderToReceiveBall.Strength.IsMotivated);
            var initDataForce = UseUpPass ? null : CreateForceInitData(false);

            CrosshairController.Start(initData, initDataForce, true);
        }

        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller, TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            // When the decision says not to receive, returns true at once without stopping the
            // crosshair or striking.
            if (_aiPassInfo != null)
            {
                if (_aiPassInfo.ShouldNotReceivePass)
                    return true;
            }

            // Without a crosshair or its current data there is no accuracy to read, so it returns
            // false.
            if (CrosshairController == null) return false;
            CrosshairController.Stop();
            var currentDataInfo = CrosshairController.GetCurrentDataInfo();
            if (currentDataInfo == null)
                return false;
            UpdatePassPosition(controller, collisionInfo.Contender);
            // The target is passed to GetPassPosition with the crosshair's accuracy radius, and
            // the accuracy value itself is used as force.
            var passPosition = GetPassPosition(_aiPassInfo.PositionPass, currentDataInfo.Accuracy.ValueRadius);
            var force = currentDataInfo.Accuracy.Accuracy;
            // Up passes take their time from the controller's pass for that force, not from the
            // AI's decided time.
            if (UseUpPass)
            {
                OnPlayerCollidedWithBallForUpPass(controller, collisionInfo, passPosition,
                    controller.Pass.GetPassTime(force), force);
                return true;
            }

            // Debug modes replace the decided time with the difficulty's longest or shortest
            // value, or aim exactly at the decided target without the accuracy offset.
            var time = _aiPassInfo.TimePass;
            switch (DebugAction)
            {
                case AiDebugStrike.WEAK_STRIKE:
                    time = PassValues.LongestTimeValue(GameRules.DifficultyLevel);
                    break;
                case AiDebugStrike.POWERFULL_STRIKE:
                    time = PassValues.GetShortestTimeValue(GameRules.DifficultyLevel);
                    break;
                case AiDebugStrike.PRECISION_STRIKE:
                case AiDebugStrike.PRECISION_LINE_STRIKE:
                    passPosition = _aiPassInfo.PositionPass;
                    break;
                case AiDebugStrike.PRECISION_POWERFULL_STRIKE:
                    passPosition = _aiPassInfo.PositionPass;
                    time = PassValues.GetShortestTimeValue(GameRules.DifficultyLevel);
                    break;
            }


            // A successful strike resets the strike state; a refused one returns false and leaves
            // the state as it was.
            if (collisionInfo.Contender.Strike.StrikeToPosition(BallScript.Instance, passPosition, force, time, false, PassValues))
            {
                Reset();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Debug modes use x = ±5 (outside antenna) or ±4.5 (line, outside arena), with the sign
        /// taken from the contender's x, and a random z of -9 to -3.5, or -10 to -9.2 for outside
        /// arena. NONE and any other value pick a free opponent zone.
        /// </summary>
        private void UpdatePassPosition(TeamGamePlayController controller, ContenderScript contender)
        {
            float side = 0;

            switch (DebugAction)
            {
                case AiDebugStrike.OUTSIDE_ANTENA:
                    side = contender.transform.position.x < 0 ? -5f : 5f;
                    _aiPassInfo.PositionPass = new Vector3(side, 0, Random.Range(-9.0f, -3.5f));
                    break;

                case AiDebugStrike.LINE:
                case AiDebugStrike.PRECISION_LINE_STRIKE:
                    side = contender.transform.position.x < 0 ? -4.5f : 4.5f;
                    _aiPassInfo.PositionPass = new Vector3(side, 0, Random.Range(-9.0f, -3.5f));
                    break;

                case AiDebugStrike.OUTSIDE_ARENA:
                    side = contender.transform.position.x < 0 ? -4.5f : 4.5f;
                    _aiPassInfo.PositionPass = new Vector3(side, 0, Random.Range(-10f, -9.2f));
                    break;

                case AiDebugStrike.NONE:
                default:
                    _aiPassInfo.PositionPass = FindEndingPosition(controller);
                    break;
            }
        }

        /// <summary>
        /// Searches free opponent zones at distance 3.25; with a count of 0 it takes index 0, with
        /// a positive count an index from Random.Range(0, count), and with a negative count an
        /// index over the whole returned list.
        /// </summary>
        public static Vector3 FindEndingPosition(TeamGamePlayController controller)
        {
            var distance = 3.25f;
            var found = ArenaZones.ZonesMath.FindFreeZonesAtDistance(controller.OpponentTeam.Zone, distance, out var count);
            if (count >= 0)
            {
                if (count == 0)
                {
                    return found[count].Position;
                }
                return found[Random.Range(0, count)].Position;
            }
            return found[Random.Range(0, found.Count - 1)].Position;
        }

        /// <summary>
        /// Same selection as FindEndingPosition, but the zone search gets a 3.25 maximum and a 0.25
        /// minimum distance.
        /// </summary>
        public static Vector3 FindEndingPositionNearNet(TeamGamePlayController controller)
        {
            var distance = 3.25f;
            var minDistance = 0.25f;
            var found = ArenaZones.ZonesMath.FindFreeZonesAtMaxDistance(controller.OpponentTeam.Zone, distance, minDistance, out var count);
            if (count >= 0)
            {
                if (count == 0)
                {
                    return found[count].Position;
                }
                return found[Random.Range(0, count)].Position;
            }
            return found[Random.Range(0, found.Count - 1)].Position;
        }

        /// <summary>
        /// Defaults: best crosshair scale with a random epsilon of 0.02–0.05, a free opponent zone
        /// as target, and a pass time from GetPassTimeStrike.
        /// </summary>
        protected AiPassInfo DecidePassParams(TeamGamePlayController controller, ContenderTouchedBallInfo info)
        {
            var toReturn = new AiPassInfo();

            toReturn.BestSize = PassValues.BestScale;
            toReturn.BestSizeEpsilon = Random.Range(0.02f, 0.05f);
            toReturn.PassShouldNotBeReceiver = false;
            toReturn.PositionPass = FindEndingPosition(controller);
            toReturn.ShouldNotReceivePass = false;
            toReturn.TimeIsControlledByScale = false;
            toReturn.TimePass = GetPassTimeStrike(controller.RulesInfo.DifficultyLevel);

            if (info != null)
            {
                // Extra time is drawn between z/18 and z/3 − 0.99, ordered low to high and floored
                // at 0. E.g. z = 6 gives a range of 0.33–1.01; z = 2 gives -0.32–0.11, where any
                // negative draw becomes 0.
                var z = Mathf.Abs(info.ContenderTouched.transform.position.z);
                var maxZ = 18f;
                var minZ = 3f;

                var minStrikeChange = z / maxZ;
                var maxStrikeChange = z / minZ - 1 + 0.01f;

                var randomMinStrikeChange = Mathf.Min(minStrikeChange, maxStrikeChange);
                var randomMaxStrikeChange = Mathf.Max(minStrikeChange, maxStrikeChange);

                var randomStrikeChange = Mathf.Max(0, Random.Range(randomMinStrikeChange, randomMaxStrikeChange));

                toReturn.TimePass += randomStrikeChange;
            }

            return toReturn;
        }

        /// <summary>
        /// Maps a 0–100 roll to a pass time through piecewise lines per difficulty, so most rolls
        /// give short times and a few give long ones. EASY: 5 → 0.30, 50 → 0.735, 90 → 1.5; NORMAL:
        /// 65 → 0.395, 80 → 0.7, 100 → 2.0; HARD: 85 → 0.3955, 90 → 0.7. Other difficulty values
        /// fall through to 2.
        /// </summary>
        public static float GetPassTimeStrike(DifficultyLevel difficultyLevel)
        {
            // Random.value can be exactly 1, so rand can reach 100; the clamp keeps it within
            // 0–100.
            int rand = (int) (UnityEngine.Random.value * 100);
            rand = Mathf.Clamp(rand, 0, 100);

            switch (difficultyLevel)
            {
                case DifficultyLevel.EASY:
                    if (rand <= 10)
                        return 0.02f * rand + 0.20f;
                    else
                    {
                        if (rand <= 80)
                            return 0.0085f * rand + 0.31f;
                        else
                        {
                            if (rand <= 100)
                                return 0.05f * rand - 3f;
                        }
                    }

                    break;
                case DifficultyLevel.NORMAL:
                    if (rand <= 65)
                        return 0.003f * rand + 0.20f;
                    else
                    {
                        if (rand <= 95)
                            return 0.02f * rand - 0.9f;
                        else
                        {
                            if (rand <= 100)
                                return 0.2f * rand - 18f;
                        }
                    }

                    break;
                case DifficultyLevel.HARD:
                    if (rand <= 85)
                        return 0.0023f * rand + 0.20f;
                    else
                    {
                        if (rand <= 95)
                            return 0.06f * rand - 4.7f;
                        else
                        {
                            if (rand <= 100)
                                return 0.2f * rand - 18f;
                        }
                    }

                    break;
            }

            return 2;
        }

    }
}
