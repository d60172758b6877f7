/*
 * Supplies the shared behaviour of one team's play stage (defense, pass, strike, serve):
 * side-aware geometry, weighted and random picks, pass timing and the check that decides whether a
 * contender's ball collision belongs to this stage. The owning controller subscribes to
 * GetControllerEvent and calls Init. After that, a trajectory change goes through
 * OnEventBallTrajectoryChangedSelectPlayer, which stores the chosen receiver in
 * ContenderIdForAction and then calls a subclass hook. A later collision passes through
 * OnEventContenderCollidedWithBall, which checks Working, side, receiver id, collider and touch
 * count before asking the subclass to act.
 */
using System;
using CameraUtils;
using CommonNetworkLayer.Types;
using Core;
using Core.Collections;
using Development.Logging;
using UnityEngine;
using UnityEngine.Serialization;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamGamePlayBase : CoreBehaviour
    {
        public bool IsMultiplayer;

        /// <summary>
        /// Built anew on every Init from the team's side; picks the receiving contender when a
        /// trajectory changes.
        /// </summary>
        protected TeamSelectReceivingContender SelectReceivingContender;

        public CrosshairController CrosshairController;
        /// <summary>
        /// This default instance is kept when Init receives null pass values, so Init's later
        /// writes never target a null object.
        /// </summary>
        public TeamPassValues PassValues = new TeamPassValues();
        public event OnEventGetController GetControllerEvent;
        public bool Working { get; set; }
        public bool IsTeamUp { get; set; }


        /// <summary>
        /// Id of the contender expected to touch the ball next; -1, set by ResetPlayerForAction,
        /// means none is chosen, which HasSetContenderForAction reports.
        /// </summary>
        public int ContenderIdForAction { get; set; }

        public void Init(bool teamIsUp, Saveable.TeamStrength teamStrength, TeamPassValues passValues,
            Gender.GenderPassValuesBase genderPassValues)
        {
            // Any exception during setup is logged with this object's name instead of propagating,
            // so the rest of team setup continues while this stage may stay partly initialised.
            try
            {
                Initialize();

                SelectReceivingContender = new TeamSelectReceivingContender(teamIsUp);
                if (passValues != null)
                {
                    PassValues = passValues;
                }

                IsTeamUp = teamIsUp;

                // Difficulty values and strength are written onto whichever PassValues instance is
                // now in use, including the default one.
                PassValues.MatchDifficultyValues = GameRules.GetValuesForCurrentDifficulty();
                PassValues.Strength = teamStrength;
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, "Exception occur in Init() function of: " + this + "\n" + e, LogLevel.Error);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Gets the owning controller by raising GetControllerEvent; returns null when nothing has
        /// subscribed, and with several subscribers the last one's result is returned.
        /// </summary>
        public TeamGamePlayController GetController()
        {
            return GetControllerEvent?.Invoke(this);
        }

        public bool IsWorkingAndInProgress
        {
            get
            {
                // A set Working flag decides on its own; otherwise a running crosshair decides,
                // and a missing crosshair counts as not in progress.
                if (Working)
                {
                    return true;
                }

                return CrosshairController?.IsWorking() ?? false;
            }
        }

        protected abstract Rules.GameRules GameRules { get; }

        public ContenderScript GetPlayerWithId(int contenderId, TeamGamePlayController controller = null)
        {
            // An explicit controller skips the event round-trip; with neither one available the
            // lookup returns null rather than throwing.
            var con = controller ?? GetController();
            if (con is null)
            {
                return null;
            }

            return con.Team.GetContenderById(contenderId);
        }

        public bool HasSetContenderForAction => ContenderIdForAction >= 0;

        public bool IsCorrectContenderForAction(int contenderId)
        {
            return ContenderIdForAction == contenderId;
        }

        protected abstract bool IsCorrectCollider(ContenderColliderType colliderType);

        public abstract bool OnPlayerCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo);

        public abstract void OnEventBallTrajectoryChanged(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info);

        /// <summary>
        /// Drops the ball's height so the contender stands on the ground below the ball.
        /// </summary>
        public Vector3 CreatePositionForContenderFromBall(Vector3 ballPosition)
        {
            return new Vector3(ballPosition.x, 0f, ballPosition.z);
        }

        public Vector3 RandomPositionInField()
        {
            // The upper team gets z from -2 to 12 and the lower team from -12 to 2, so both ranges
            // reach 2 units past the net line at z = 0.
            float x = CollectionsExtension.Random.Range(-5.5f, 5.6f);
            float z;
            if (IsTeamUp)
            {
                z = CollectionsExtension.Random.Range(-2f, 12.0f);
            }
            else
            {
                z = CollectionsExtension.Random.Range(-12f, 2.0f);
            }

            return new Vector3(x, 0f, z);
        }

        /// <summary>
        /// Picks an index by cumulative weights against one roll in 0..1. Example: weights {0.2,
        /// 0.5, 0.3} and a roll of 0.6 give running sums 0.2 then 0.7, so index 1 is returned. Each
        /// weight is clamped to 0..1 and written back into the caller's array. If the sums stay
        /// below the roll the last index is returned, and an empty array gives -1.
        /// </summary>
        public int Chance(float[] percentChance, out float randomedValue)
        {
            float currentFrom = 0.0f;
            float valueToCheck = CollectionsExtension.Random.Range(0f, 1f);
            randomedValue = valueToCheck;
            for (int i = 0; i < percentChance.Length; i++)
            {
                percentChance[i] = Mathf.Clamp01(percentChance[i]);
                currentFrom += percentChance[i];

                currentFrom = Mathf.Clamp01(currentFrom);
                if (valueToCheck <= currentFrom)
                {
                    return i;
                }
            }

            return percentChance.Length - 1;
        }

        /// <summary>
        /// Interpolates linearly from the worst time at 0 to the best time at 1. Example: worst
        /// 1.2, best 0.6 and percentRadius 0.5 give (0.6 - 1.2) * 0.5 + 1.2 = 0.9; values outside
        /// 0..1 extrapolate past either end.
        /// </summary>
        public virtual float CalculateHowFast(float percentRadius)
        {
            return (PassValues.BestTimeValue(GameRules.DifficultyLevel) -
                    PassValues.WorstTimeValue(GameRules.DifficultyLevel))
                   * percentRadius + PassValues.WorstTimeValue(GameRules.DifficultyLevel);
        }

        /// <summary>
        /// The net lies at z = 0: the upper team owns positive z and the lower team negative z, so
        /// a ball exactly at z = 0 belongs to neither.
        /// </summary>
        public bool IsBallOnCorrectSideForTeam(Vector3 ballPosition)
        {
            if (IsTeamUp)
            {
                return ballPosition.z > 0.0f;
            }

            return ballPosition.z < 0.0f;
        }

        public Vector3 MoveVectorInDirectionForTeam(Vector3 vector, Vector3 direction, float maxDistance)
        {
            var targetPosition = vector.MoveVectorInDirection(direction, maxDistance);
            // Clamps z to stay at least 0.25 inside the team's own half. Example: an upper-team
            // result with z = -1 becomes z = 0.25.
            targetPosition.z = IsTeamUp ? Mathf.Max(targetPosition.z, 0.25f) : Mathf.Min(targetPosition.z, -0.25f);
            return targetPosition;
        }

        public Vector3 MoveVectorForwardToNetForTeam(Vector3 vector, float maxDistance)
        {
            // Toward the net means decreasing z for the upper team and increasing z for the lower
            // team.
            Vector3 dir = IsTeamUp ? Vector3.back : Vector3.forward;
            return MoveVectorInDirectionForTeam(vector, dir, maxDistance);
        }

        protected virtual Vector3 GetPassPosition(Vector3 center, float radius)
        {
            return RandomPositionFromCenterWithRadius(center, radius, PassValues.BestScale);
        }

        public virtual Vector3 RandomPositionFromCenterWithRadius(Vector3 position, float radius,
            float smallestRadius)
        {
            // The offset is uniform inside a circle of the given radius on the x/z plane, and y is
            // set to ground level 0.
            Vector2 s = UnityEngine.Random.insideUnitCircle * radius;
            float x = position.x + s.x;
            float z = position.z + s.y;

            return new Vector3(x, 0, z);
        }

        public virtual float GetPassTime(float accuracyPercent)
        {
            return CalculateHowFast(accuracyPercent);
        }

        public void ResetPlayerForAction()
        {
            ContenderIdForAction = -1;
        }

        /// <summary>
        /// Clears the working flag and the chosen receiver and stops any crosshair; subclass
        /// overrides call this first.
        /// </summary>
        public virtual void Reset()
        {
            Working = false;
            ResetPlayerForAction();

            CrosshairController?.Stop();
        }

        protected virtual void MovePlayerToPosition(Vector3 position, ContenderScript contender)
        {
            // Keeps the contender's current height and moves it only on x and z.
            var newPosition = new Vector3(position.x, contender.transform.position.y, position.z);
            contender.Movement.MoveContenderToPosition(newPosition, ContenderMovementType.Normal, false, false);
        }

        public virtual void MovePlayersToAttackingPositions(
            TeamGamePlayController controller, ContenderScript contenderToReceiveBall)
        {
            // The receiver and the contender who last touched the ball both go in the first set
            // handed to team positioning; only the receiver goes in the second.
            controller.Team.Positions.MovePlayersToAttackingPositions(new[] { contenderToReceiveBall, BallScript.Instance.LastContenderTouchedBall },
                new[] { contenderToReceiveBall });
        }

        public delegate TeamGamePlayController OnEventGetController(TeamGamePlayBase invokingController);

        public bool OnEventContenderCollidedWithBall(TeamGamePlayController controller,
            TeamGamePlayPlayerCollisionInfo collisionInfo)
        {
            // Each condition rejects a collision not meant for this stage: inactive stage, ball on
            // the wrong half, wrong contender, wrong collider part, or a team touch count of 3 or
            // more.
            if (!Working || !IsBallOnCorrectSideForTeam(collisionInfo.BallPosition) ||
                !IsCorrectContenderForAction(collisionInfo.Contender.ContenderInfo.Id) ||
                !IsCorrectCollider(collisionInfo.ColliderType) || collisionInfo.TeamTouchCount >= 3)
            {
                return false;
            }

            if (OnPlayerCollidedWithBall(controller, collisionInfo))
            {
                // Clearing the receiver id after a handled collision makes a repeat touch by the
                // same contender fail the id check; true tells the controller to move on to its
                // next stage.
                ContenderIdForAction = -1;
                return true;
            }

            return false;
        }

        protected virtual void OnEventBallTrajectoryChangedSelectPlayer(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info, ContenderStageType stage)
        {
            ContenderScript contenderToReceiveBall = null;
            float timeBallToTarget = 0.0f;

            Ball.BallTrajectoryInfo supposedTarget = info.SupposedTarget;
            var players = controller.CreatePlayingPlayersList(info, supposedTarget.GetLeftTimeToPosition(), true);
            var targetInfo = SelectReceivingContender.FindContenderToReceiveBall(players,
                info.CurrentBallPosition, info.Trajectories, supposedTarget.Position,
                controller.CurrentPositionSet, supposedTarget.GetLeftTimeToPosition(),
                stage, 0f);

            Vector3 analyzedPositionForPlayer;
            // When no receiver is found along the trajectories, the contender closest to the
            // predicted target is used, with the ball's full remaining time and the ground point
            // below that target.
            if (targetInfo == null)
            {
                contenderToReceiveBall = SelectReceivingContender.FindClosestContenderToTarget(supposedTarget.Position,
                    out timeBallToTarget, players);

                timeBallToTarget = supposedTarget.GetLeftTimeToPosition();
                analyzedPositionForPlayer = CreatePositionForContenderFromBall(supposedTarget.Position);
            }
            else
            {
                contenderToReceiveBall = targetInfo.Contender;
                timeBallToTarget = targetInfo.TimeBallToTarget;
                analyzedPositionForPlayer = targetInfo.Position;
            }

            // The receiver id is stored before the subclass hook runs, so the id check already
            // holds while the hook sets up the receive.
            ContenderIdForAction = contenderToReceiveBall.ContenderInfo.Id;
            OnEventBallTrajectoryChangedPlayerSelected(controller, info, contenderToReceiveBall, timeBallToTarget,
                analyzedPositionForPlayer);
        }

        /// <summary>
        /// Empty hook for subclasses that act on the chosen receiver, for example by setting up
        /// crosshairs and movement.
        /// </summary>
        protected virtual void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo info, ContenderScript contenderToReceiveBall, float timeToTarget,
            Vector3 positionReceiveBall)
        {
        }
    }
}
