/*
 * Drives a user-controlled second touch with a drag crosshair. When a receiver is selected, it
 * replaces this side's crosshairs with a setter crosshair on that receiver, moves players into
 * place and watches the crosshair's position. When the drag crosses the net plane, where z changes
 * sign, the detected direction change decides between three plans: a swipe pass to an attacker
 * with a decoy, an intended pass, or a trick strike by the receiver. The ball touch then carries
 * out the recorded plan, which can be the swipe pass, a random pass after a late trick, or a pass
 * or trick read from the ended drag. Reset destroys the crosshair and clears the state kept for
 * each rally.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Match.InGameEvents;
using Rules;
using Saveable;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayPassUser : TeamGamePlayPass
    {
        /// <summary>
        /// Drag renderer of the current crosshair; set to null when it is destroyed or handed off,
        /// so nothing later touches it.
        /// </summary>
        private CrosshairDragController _crosshair;
        /// <summary>
        /// Force settings from the Strike object, reused to build the trick crosshair in
        /// TryTrickStrike.
        /// </summary>
        private CrosshairForceInitData _forceInitData;

        /// <summary>
        /// Point where the drag changed direction, read when the crosshair crossed the net; null
        /// means no usable turn.
        /// </summary>
        private CrosshairMovementData _movementData;

        /// <summary>
        /// Receiver chosen at selection time, used by the swipe and trick checks after the net
        /// crossing.
        /// </summary>
        private ContenderScript _currentContenderToReceiveBall;
        /// <summary>
        /// Keeps OnCrosshairPassedNet from acting more than once per rally.
        /// </summary>
        private bool _crosshairPassedNet;
        /// <summary>
        /// Set when a trick strike comes too late; the next touch then makes a random pass.
        /// </summary>
        private bool _useRandomPosition;

        [field: CoreInject]
        protected override GameRules GameRules { get; }

        /// <summary>
        /// Trajectory updates with the reason AskedForUpdate are ignored. Otherwise, after the base
        /// events, it builds a setter crosshair on the receiver and sets the handling deadline. It
        /// then starts accuracy timing scaled by difficulty and by the receiver's motivation, and
        /// moves the receiver and the attackers into position.
        /// </summary>
        protected override void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, float timeToTarget,
            Vector3 positionReceiveBall)
        {
            if (info.TrajectoryUpdateReason == BallTrajectoryInvokeReason.AskedForUpdate)
            {
                return;
            }

            base.OnEventBallTrajectoryChangedPlayerSelected(controller, info, contenderToReceiveBall, timeToTarget,
                positionReceiveBall);

            controller.CrosshairsManager.DestroyAllCrosshairs(IsTeamUp);
            PositionReceiveBall = positionReceiveBall;
            CrosshairController = CrosshairController.CreateCrosshairSetter();
            _crosshair = controller.CrosshairsManager.AddController(contenderToReceiveBall, CrosshairController);
            _crosshair.OnDestroyed += OnCrosshairDragControllerDestroyed;
            _forceInitData = controller.Strike.CreateForceInitData();

            // The deadline has to exist before the net-crossing and trick code compute remaining
            // time from it.
            SetCurrentTimeToHandleBall(timeToTarget);

            var accuracyData = new CrosshairAccuracyInitData(PassValues.StartingScale, PassValues.EndingScale,
                PassValues.GetTimeFromMaxToMin(GameRules.DifficultyLevel), true,
                contenderToReceiveBall.Strength.IsMotivated);
            _currentContenderToReceiveBall = contenderToReceiveBall;

            InitCrosshairForSwipeAttack(info);

            CrosshairController.Start(accuracyData, null, true);

            // Later GetPlayerWithId(ContenderIdForAction) lookups resolve to this receiver.
            ContenderIdForAction = contenderToReceiveBall.ContenderInfo.Id;
            MovePlayerToPosition(positionReceiveBall, contenderToReceiveBall);
            contenderToReceiveBall.ActionPassDown.PrepareForPassTopOnPosition(positionReceiveBall, timeToTarget);

            MovePlayersToAttackingPositions(controller, contenderToReceiveBall);

            if (contenderToReceiveBall.ContenderInfo.Info.Position == ContenderPositionName.SETTER)
            {
                Publish(new SetterSelectedEvent(contenderToReceiveBall));
            }
        }

        /// <summary>
        /// Sets the movement detector so direction changes are read by CheckForDirectionChange
        /// instead of being analysed in real time, and watches crosshair positions. It tints the
        /// trail from red to green by incoming pass strength, so strength 0.5 gives the midway
        /// colour and no touch info stays red.
        /// </summary>
        private void InitCrosshairForSwipeAttack(TeamGamePlayTrajectoryChangedInfo info)
        {
            if (CrosshairController == null)
            {
                return;
            }

            if (CrosshairController.MovementDetector != null)
            {
                CrosshairController.MovementDetector.DontAnalizeDirectionChangeInRealTime = true;
                CrosshairController.MovementDetector.Reverse = true;
            }

            CrosshairController.PositionChanged += OnCrosshairPositionChanged;

            if (_crosshair != null)
            {
                var color = Color.red;
                if (info?.TouchBallInfo != null)
                {
                    color = Color.Lerp(Color.red, Color.green, info.TouchBallInfo.PercentPassStrength);
                }

                _crosshair.SetTrailRendererColor(color);
            }
        }

        private void OnCrosshairPositionChanged(CrosshairController controller, Vector3? oldPosition,
            Vector3 newPosition)
        {
            if (oldPosition == null || _crosshair == null)
            {
                return;
            }

            // A product of z values <= 0 means the two points lie on opposite sides of the net
            // plane or one lies on it, and the new point must not be on it. Old z -0.4 and new z
            // 0.3 give -0.12 and trigger; a new z of exactly 0 does not. The handler unsubscribes
            // so it fires once.
            if (oldPosition.Value.z * newPosition.z <= 0 && !Mathf.Approximately(newPosition.z, 0))
            {
                controller.PositionChanged -= OnCrosshairPositionChanged;
                OnCrosshairPassedNet(newPosition);
            }
        }

        /// <summary>
        /// Returns early without a crosshair, without an action contender, or after an earlier
        /// crossing. It stops the movement detector and reads the turning point; with no turning
        /// point, or one not on the correct side for the team, it tries a trick strike instead.
        /// </summary>
        protected virtual void OnCrosshairPassedNet(Vector3 onTheSecondSideOfNet)
        {
            if(CrosshairController == null || !HasSetContenderForAction || _crosshairPassedNet)
            {
                return;
            }

            _crosshairPassedNet = true;

            var controller = GetController();
            
            if (controller == null)
            {
                return;
            }

            if (CrosshairController?.MovementDetector != null)
            {
                CrosshairController.MovementDetector.Stop();
                _movementData = CrosshairController.MovementDetector.CheckForDirectionChange();
            }

            if (_movementData == null || !IsBallOnCorrectSideForTeam(_movementData.Position))
            {
                TryTrickStrike(controller);
                return;
            }

            CrosshairDataInfo currentCrosshairData = CrosshairController.GetCurrentDataInfo();

            if (currentCrosshairData == null)
            {
                return;
            }

            bool isOnEnd = false;

            var startPosition =
                _crosshair.Drag.DragStartPosition;
            var currentDistance = Mathf.Abs(Vector3.Distance(onTheSecondSideOfNet, startPosition));

            // Start to turn plus turn to current, minus start to current, is near zero when the
            // turning point lies on the straight drag path. For example, 3 + 2 - 5 = 0. Below 0.1
            // the drag counts as having no real turn (isOnEnd).
            var distanceFromStartToEnd =
                Mathf.Abs(Mathf.Abs(Vector3.Distance(startPosition, _movementData.Position)) + Mathf.Abs(
                    Vector3.Distance(_movementData.Position, onTheSecondSideOfNet)) - currentDistance);

            if (distanceFromStartToEnd < 0.1f)
            {
                isOnEnd = true;
            }

            var passInfo = new TeamGamePlayPassInfo();

            // The pass target comes from the turning point with radius 1 and the fixed second-pass
            // height.
            passInfo.PassPosition =
                GetPassPosition(_movementData.Position,
                    1f);

            // True when the planned target is on the correct side for the team. Together with a
            // real turn, this leads to a swipe or intended pass; otherwise a trick strike is
            // tried.
            var isSecondPassOnWrongSide =
                IsBallOnCorrectSideForTeam(passInfo.PassPosition);

            if (isSecondPassOnWrongSide && !isOnEnd)
            {
                var currentTimeToHandleBall = GetCurrentTimeToHandleBall();
                // The attacker is the playing contender nearest the turning point; if none is
                // found, nothing more happens on this crossing.
                var contenderToReceiveBallInSwipe =
                    FindPlayerForStrikeFromPosition(controller, _movementData.Position, currentTimeToHandleBall);

                if (contenderToReceiveBallInSwipe != null)
                {
                    // This copy, forced to accuracy 1 and the best scale, feeds the marker and
                    // PercentRadius, while the pass time below still uses the drag's real accuracy
                    // through CalculateSwipePassTime.
                    var currentCrosshairInfo = new CrosshairAccuracyInfo(currentCrosshairData.Accuracy);
                    currentCrosshairInfo.Accuracy = 1f;
                    currentCrosshairInfo.Scale = PassValues.BestScale;

                    passInfo.PassTime = CalculateSwipePassTime(PositionReceiveBall,
                        passInfo.PassPosition, contenderToReceiveBallInSwipe, currentCrosshairData);

                    passInfo.PercentRadius = currentCrosshairInfo.Accuracy;
                    passInfo.ShouldNotNextPlayerGoToBall = false;

                    // Time until the attacker hits: the time left before the receiver handles the
                    // ball plus the pass flight. For example, 0.7 + 0.95 = 1.65.
                    var overallTimeToPass = currentTimeToHandleBall + passInfo.PassTime;

                    UsingSwipePass = IsSwipePossible(_currentContenderToReceiveBall);

                    PassInfo = passInfo;

                    CreateStaticDragAtPosition(controller, _movementData.Position, currentCrosshairInfo);

                    if (UsingSwipePass)
                    {
                        // The decoy excludes the real attacker and the receiver, and its strike is
                        // timed against the same overall time.
                        var (imitativeSwipeStrike, imitatedSwipeStrikeSequenceTime) =
                            FindPlayerAndStrikeImitating(controller,
                                new List<ContenderScript>
                                {
                                    contenderToReceiveBallInSwipe,
                                    GetPlayerWithId(ContenderIdForAction, controller)
                                }, _movementData.Position, overallTimeToPass);

                        InvokeSwipeEvent();

                        // The attacker's pass strength is derived from the pass time and
                        // difficulty, then passed to the Strike object with the decoy's target and
                        // sequence time.
                        SetSwipePlayerToAttack(controller, passInfo.PassPosition, overallTimeToPass,
                            ContenderTouchedBallInfo.CalculatePercentOfPassStrength(
                                passInfo.PassTime, PassValues, GameRules.DifficultyLevel),
                            contenderToReceiveBallInSwipe, imitativeSwipeStrike, _crosshair,
                            imitatedSwipeStrikeSequenceTime);
                    }
                    else
                    {
                        // Without swipe mode, the time comes from GetPassTime for the forced
                        // radius of 1, and SwipeIntended makes the later touch reuse this
                        // PassInfo.
                        PassInfo.PassTime = GetPassTime(passInfo.PercentRadius);
                        InvokeSwipeIntentionEvent();
                    }
                }
            }
            else
            {
                TryTrickStrike(controller);
            }
        }

        /// <summary>
        /// Checks whether the receiver is a setter near the net. If so and there is enough time, it
        /// switches to an upward strike and restarts the crosshair in trick mode with 0.75 of the
        /// force cycle, anchored at the receiver's x, height 0.5 and the crosshair's last z. If
        /// role and position allow it but time is short, it flags a random pass and announces a
        /// late trick; if they do not allow it, nothing changes.
        /// </summary>
        private void TryTrickStrike(TeamGamePlayController controller)
        {
            var canStrikeUp = IsTrickPossible(controller, false, _currentContenderToReceiveBall);

            var timeForTrickStrike = IsTrickTimePossible(controller, _currentContenderToReceiveBall);

            if (canStrikeUp)
            {
                if (timeForTrickStrike)
                {
                    // checkCondition is false because both checks have already passed here.
                    StrikeFromSecondBallIfCan(controller, false);

                    CrosshairDataInfo crosshairInfo = CrosshairController.GetCurrentDataInfo();

                    if (crosshairInfo == null)
                    {
                        return;
                    }

                    CrosshairController.Start(null, null, false,
                        new CrosshairTrickInitData(_forceInitData.BestValues,
                            _forceInitData.WorstValue, _forceInitData.TimeFromMaxToMin * 0.75f,
                            crosshairInfo.Accuracy,
                            _currentContenderToReceiveBall.Strength.IsMotivated,
                            new Vector3(_currentContenderToReceiveBall.ContenderInfo.CurrentPosition.x, 0.5f,
                                crosshairInfo.CrosshairLastPosition.z)));
                }
                else
                {
                    _useRandomPosition = true;
                    Publish(new ContenderMadeTrickStrikeTooLateEvent());
                }
            }
        }

        private void OnMovementDetectionDetectedChange(CrosshairMovementDetection contender, CrosshairMovementData position)
        {
            contender.DirectionChange -= OnMovementDetectionDetectedChange;
            _movementData = position;
        }

        /// <summary>
        /// Clears the field only when the destroyed renderer is the current one, so destroying an
        /// older renderer leaves a newer crosshair in place.
        /// </summary>
        private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase renderer)
        {
            renderer.OnDestroyed -= OnCrosshairDragControllerDestroyed;

            if (_crosshair == renderer)
            {
                _crosshair = null;
            }
        }

        /// <summary>
        /// Carries out the recorded plan on the receiver's touch, checked in order: a swipe pass
        /// through the base PassInfo handler, a random pass after a late trick, then a pass or
        /// trick from the crosshair data. That last case needs the drag to have ended and data to
        /// be present; otherwise it returns false without acting.
        /// </summary>
        public override bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            if (UsingSwipePass)
            {
                var result = base.OnPlayerCollidedWithBall(controller, collisionInfo);

                if (result)
                {
                    OnPassMade(controller, collisionInfo.Contender);
                    // Setting the field to null before Reset keeps Reset from destroying the
                    // crosshair, which has been handed to the Strike object.
                    _crosshair = null;
                    Reset();
                }

                return result;
            }

            if (_useRandomPosition)
            {
                // Random fallback: the radius is 0 to 1, and the centre is at x -5 to 5 and z -4.5
                // to 0, spread by radius 2.
                var accuracyRadius = Core.Collections.CollectionsExtension.Random.Range(0f, 1f);
                var randomPassPosition = GetPassPosition(new Vector3(Core.Collections.CollectionsExtension.Random.Range(-5f, 5f),
                    0, -Core.Collections.CollectionsExtension.Random.Range(0f, 4.5f)), 2);
                
                collisionInfo.Contender.ActionPassDown.PassToPosition(BallScript.Instance, randomPassPosition, 
                    GetPassTime(accuracyRadius), false, accuracyRadius, PassValues, false);
                OnPassMade(controller, collisionInfo.Contender);
                _crosshair = null;
                Reset();

                return true;
            }

            if (CrosshairController == null)
            {
                return false;
            }

            if (_crosshair?.DragState != DragState.Ended)
            {
                return false;
            }

            var crosshairData = CrosshairController.GetCurrentDataInfo();

            if (crosshairData == null)
            {
                return false;
            }

            CrosshairController.Stop();

            // With a swipe intention, the target and time planned in PassInfo are used; otherwise
            // they come from the crosshair's last position, radius and accuracy.
            var passPosition = SwipeIntended
                ? PassInfo.PassPosition
                : GetPassPosition(crosshairData.CrosshairLastPosition, crosshairData.Accuracy.ValueRadius);

            var passTime = SwipeIntended ? PassInfo.PassTime : GetPassTime(crosshairData.Accuracy.Accuracy);

            // After a switch to an upward strike, the crosshair's force value becomes the time and
            // the target drops to ground height for TrickToPosition.
            if (UseUpStrike == true && crosshairData.Force != null)
            {
                passTime = crosshairData.Force.Value;
                passPosition.y = 0f;
                collisionInfo.Contender.ActionStrikeUp.TrickToPosition(BallScript.Instance, passPosition, passTime,
                    false,
                    crosshairData.Accuracy.Accuracy, PassValues, false, false);
            }
            else
            {
                collisionInfo.Contender.ActionPassDown.PassToPosition(BallScript.Instance, passPosition, passTime,
                    false,
                    crosshairData.Accuracy.Accuracy, PassValues, false);
            }

            OnPassMade(controller, collisionInfo.Contender);

            Reset();
            return true;
        }

        /// <summary>
        /// Also destroys any live crosshair and clears the net-crossing flag, the turning point,
        /// the random-pass flag and the force data.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _crosshair?.DestroyNow();
            _crosshairPassedNet = false;
            _movementData = null;
            _useRandomPosition = false;
            _forceInitData = null;
        }

        /// <summary>
        /// Shows a fixed marker at position, at the given scale for both start and end, in the
        /// drag's current colour, or green when the drag is gone.
        /// </summary>
        private void CreateStaticDragAtPosition(TeamGamePlayController controller, Vector3 position,
            CrosshairAccuracyInfo info)
        {
            var crosshair = CrosshairController.CreateStaticController();

            var initData =
                new CrosshairAccuracyInitData(info.Scale, info.Scale, 0.3f, false, false);

            var color = Color.green;

            if (_crosshair != null)
            {
                color = _crosshair.CurrentColor;
            }

            controller.CrosshairsManager.AddStaticPositionController(crosshair, color, color, position, 1f, IsTeamUp);

            crosshair.Start(initData, null);
        }
    }
}
