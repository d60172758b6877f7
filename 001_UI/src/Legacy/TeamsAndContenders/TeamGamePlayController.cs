/*
 * Coordinates one team's play stages during a rally. Init stores the team, rules and opponent,
 * builds the Defense, Pass, Strike cycle, subscribes to every contender's ball-collision event and
 * initialises each stage with the team's strength and the AI or human variant of its pass values;
 * Serve is initialised but is not part of the cycle. A collision goes to the current stage, and
 * when that stage accepts it the index moves on, wrapping after Strike. Subclasses feed trajectory
 * changes in and use CreatePlayingPlayersList and CheckBallShouldBeDefended to filter receivers
 * and decide whether the ball is this team's to play.
 */
using System;
using System.Collections.Generic;
using Core;
using Development.Logging;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public abstract class TeamGamePlayController : CoreBehaviour
    {
        public TeamGamePlayServe Serve;
        public TeamGamePlayDefense Defense;
        public TeamGamePlayPass Pass;
        public TeamGamePlayStrike Strike;
        [SerializeField] public CrosshairsManager CrosshairsManager;

        /// <summary>
        /// Index in CurrentControllers of the stage that handles the next accepted touch: 0
        /// Defense, 1 Pass, 2 Strike.
        /// </summary>
        protected int CurrentControllerIndex;
        protected TeamGamePlayBase[] CurrentControllers;
        public Saveable.GameRulesInfo RulesInfo;

        public TeamScript Team { get; private set; }

        public int TeamId => Team.TeamId;
        public TeamScript OpponentTeam { get; private set; }

        public ContenderScript[] PlayingContender => Team.CurrentlyPlayingPlayers;
        public TeamPositionBase CurrentPositionSet => Team.Positions.CurrentPositionSet;
        public bool Working { get; set; }
        public ContenderScript[] Contenders => Team.CurrentlyPlayingPlayers;

        public virtual void Init(TeamScript team, Saveable.GameRulesInfo rulesInfo, TeamScript opponentTeam)
        {
            // Team must be set first because the stage setup below reads its side and bot flag;
            // ResetCurrentControllers runs before contenders are hooked so CurrentController has
            // an array to index.
            Team = team;
            RulesInfo = rulesInfo;
            OpponentTeam = opponentTeam;

            ResetCurrentControllers();
            InitContenders();
            InitPlayControllers(team.TeamStrengthValues.Values, team.TeamInfo.Team.PassValues);
        }

        protected virtual void InitPlayControllers(Saveable.TeamStrength strength, Gender.GenderPassValuesBase passValues)
        {
            if (Defense != null)
            {
                // Bot-controlled teams take the AI variant of each stage's pass values; the shared
                // gender pass values are passed on too, and the subscription added next is how
                // each stage finds this controller.
                Defense.Init(Team.IsTeamUp, strength, Team.IsBotAI ? passValues.GetValuesDefendAi() : passValues.GetValuesDefend(), passValues);
                Defense.GetControllerEvent += OnEventGetController;
            }

            if (Pass != null)
            {
                Pass.Init(Team.IsTeamUp, strength, Team.IsBotAI ? passValues.GetValuesPassAi() : passValues.GetValuesPass(), passValues);
                Pass.GetControllerEvent += OnEventGetController;
            }

            if (Strike != null)
            {
                Strike.Init(Team.IsTeamUp, strength, Team.IsBotAI ? passValues.GetValuesStrikeAi() : passValues.GetValuesStrike(), passValues);
                Strike.GetControllerEvent += OnEventGetController;
            }

            if (Serve != null)
            {
                Serve.Init(Team.IsTeamUp, strength, Team.IsBotAI ? passValues.GetValuesServeAi() : passValues.GetValuesServe(), passValues);
                Serve.GetControllerEvent += OnEventGetController;
            }
        }

        /// <summary>
        /// Mirrors InitPlayControllers by removing the same handler from each stage that exists.
        /// </summary>
        protected virtual void DeInitPlayControllers()
        {
            if (Defense != null)
            {
                Defense.GetControllerEvent -= OnEventGetController;
            }

            if (Pass != null)
            {
                Pass.GetControllerEvent -= OnEventGetController;
            }


            if (Strike != null)
            {
                Strike.GetControllerEvent -= OnEventGetController;
            }

            if (Serve != null)
            {
                Serve.GetControllerEvent -= OnEventGetController;
            }
        }

        /// <summary>
        /// Mirrors InitContenders by removing the collision handler from each contender in
        /// Team.Contenders.
        /// </summary>
        protected virtual void DeInitPlayers()
        {
            foreach (var contenderScript in Team.Contenders)
            {
                contenderScript.ContenderColliderActions.ContenderCollidedWithBallEvent -=
                    OnPlayerCollidedWithBall;
            }
        }

        /// <summary>
        /// Subscribes across Team.Contenders, not only the currently playing ones, so every team
        /// member's collisions reach OnPlayerCollidedWithBall.
        /// </summary>
        protected virtual void InitContenders()
        {
            foreach (var contenderScript in Team.Contenders)
            {
                contenderScript.ContenderColliderActions.ContenderCollidedWithBallEvent +=
                    OnPlayerCollidedWithBall;
            }
        }

        /// <summary>
        /// Answers each stage's GetController request with this controller.
        /// </summary>
        private TeamGamePlayController OnEventGetController(TeamGamePlayBase invokingController)
        {
            return this;
        }

        /// <summary>
        /// Needs ResetCurrentControllers to have built the array; the element is null when that
        /// stage field was unset when the array was built.
        /// </summary>
        protected virtual TeamGamePlayBase CurrentController => CurrentControllers[CurrentControllerIndex];

        protected virtual void IncrementCurrentController()
        {
            // Cycles 0 → 1 → 2 → 0, matching the three entries Defense, Pass, Strike.
            CurrentControllerIndex++;
            if (CurrentControllerIndex >= 3)
            {
                CurrentControllerIndex = 0;
            }
        }

        /// <summary>
        /// Chooses the touch count for this team's side from the rules info; it is copied into
        /// collision info, where a stage rejects a touch at 3 or more.
        /// </summary>
        protected virtual int CurrentTouchCount
        {
            get
            {
                if (!Team.IsTeamUp)
                {
                    return RulesInfo.TeamDownTouchCount;
                }

                return RulesInfo.TeamUpTouchCount;
            }
        }

        /// <summary>
        /// Index 0, and any unexpected index, maps to Defend.
        /// </summary>
        protected virtual ContenderStageType GetCurrentStage()
        {
            switch (CurrentControllerIndex)
            {
                case 1:
                    return ContenderStageType.Pass;
                case 2:
                    return ContenderStageType.Strike;
                default:
                    return ContenderStageType.Defend;
            }
        }

        protected virtual void OnPlayerCollidedWithBall(ContenderScript contender, ContenderColliderType colliderType)
        {
            // Collisions are ignored while the controller is stopped, so the stage index cannot
            // advance outside active play.
            if (!Working)
            {
                return;
            }

            var controller = CurrentController;
            if (controller != null)
            {
                var collisionInfo = CreateCollisionInfo(contender, colliderType);
                // Only an accepted touch advances the cycle; a rejected one leaves the same stage
                // waiting.
                if (controller.OnEventContenderCollidedWithBall(this, collisionInfo))
                {
                    IncrementCurrentController();
                }
            }
        }

        /// <summary>
        /// Marks exactly the given stage as working and every other stage in the cycle as not; a
        /// stage outside the array, such as Serve, leaves all three off.
        /// </summary>
        protected void SetControllerWorking(TeamGamePlayBase controller)
        {
            foreach (var teamGamePlayBase in CurrentControllers)
            {
                teamGamePlayBase.Working = teamGamePlayBase == controller;
            }
        }

        protected virtual TeamGamePlayPlayerCollisionInfo CreateCollisionInfo(ContenderScript contender,
            ContenderColliderType colliderType)
        {
            // Ball position and trajectories are read from the ball singleton at the moment of the
            // collision.
            return new TeamGamePlayPlayerCollisionInfo
            {
                BallPosition = BallScript.Instance.transform.position,
                ColliderType = colliderType,
                Contender = contender,
                Stage = GetCurrentStage(),
                TeamTouchCount = CurrentTouchCount,
                Trajectories = BallScript.Instance.BallTrajectory
            };
        }

        public abstract void OnBallTrajectoryChangedEvent(TeamGamePlayController controller,
            TeamGamePlayTrajectoryChangedInfo trajectoryChangedInfo);

        public virtual void OnEventStart()
        {
            Working = true;
        }

        /// <summary>
        /// The array is built only on the first call, from the stage fields as they are then; later
        /// calls only rewind the index to Defense.
        /// </summary>
        protected virtual void ResetCurrentControllers()
        {
            if (CurrentControllers == null)
            {
                CurrentControllers = new TeamGamePlayBase[] { Defense, Pass, Strike };
            }

            CurrentControllerIndex = 0;
        }

        public virtual void OnEventStop()
        {
            Working = false;
        }

        /// <summary>
        /// Stops routing, rewinds to Defense, resets the three cycle stages and removes this side's
        /// crosshairs; Serve is not reset here.
        /// </summary>
        public void Reset()
        {
            OnEventStop();
            ResetCurrentControllers();
            Defense?.Reset();
            Pass?.Reset();
            Strike?.Reset();
            CrosshairsManager.DestroyAllCrosshairs(Team.IsTeamUp);
        }

        /// <summary>
        /// Creates a player list based on rules: If player list contains player with same id, he is excluded, player that are finishing action are also excluded.
        /// </summary>
        /// <param name="dataForPlayerToExclude"> Data to exclude player that last touched the ball(can be null if you are sure this wont be the case) </param>
        /// <param name="timeBallToTarget"> Excludes player that are finishing action</param>
        public List<ContenderScript> CreatePlayingPlayersList(TeamGamePlayTrajectoryChangedInfo dataForPlayerToExclude, float timeBallToTarget, bool removeBlockingPlayers, long excludePlayerId = -1)
        {
            // Capacity 6 is only a starting size; the list grows if more contenders play.
            List<ContenderScript> players = new List<ContenderScript>(6);
            float contenderIdLastTouch = -1;

            // The last toucher is excluded only when they play for this team, judged by comparing
            // their team id with that of the first playing contender; a touch by the opponent
            // excludes nobody.
            var idInfo = dataForPlayerToExclude?.TouchBallInfo?.ContenderTouched?.ContenderInfo;
            if (idInfo != null)
            {
                var contenderInfo = idInfo;
                if (Contenders != null && Contenders.Length > 0)
                {
                    var randContender = Contenders[0];
                    if (randContender.ContenderInfo.TeamId == contenderInfo.TeamId)
                    {
                        contenderIdLastTouch = contenderInfo.Id;
                    }
                }
            }

            foreach (var contender in Contenders)
            {
                int id = contender.ContenderInfo.Id;
                if (id == excludePlayerId || id == contenderIdLastTouch)
                {
                    continue;
                }

                // A busy contender is dropped only if their wait outlasts the ball's flight.
                // Example: with the ball arriving in 0.5 s, a contender who can act again in 0.8 s
                // is dropped, while one free in 0.3 s stays.
                if (!contender.CanPlayerUseNextAction() && contender.GetLeftTimeToUseNextAction() >= timeBallToTarget)
                {
                    continue;
                }

                if (removeBlockingPlayers)
                {
                    // With removeBlockingPlayers set, contenders standing in a real or an imitated
                    // block are left out.
                    var blockAction = Team.Positions.PositionBlock;
                    var blockActionImitated = Team.Positions.PositionBlockImitated;
                    if ((blockAction?.ContendersInBlock != null &&
                         blockAction.ContendersInBlock.Count > 0 &&
                         blockAction.ContendersInBlock.Contains(contender))
                        ||
                        (blockActionImitated?.ContendersInBlock != null &&
                         blockActionImitated.ContendersInBlock.Count > 0 &&
                         blockActionImitated.ContendersInBlock.Contains(contender)))
                    {
                        continue;
                    }
                }

                players.Add(contender);
            }

            return players;
        }

        /// <summary>
        /// Depending on net height, minimal distance or informations about last touch decides if ball should be defended and returns info about ball it should be defended.
        /// </summary>
        public Ball.BallTrajectoryInfo CheckBallShouldBeDefended(List<Ball.BallTrajectoryInfo> trajectories, float netHeight, float ballColliderRadius, ContenderTouchedBallInfo touchBallInfo)
        {
            // Last-touch rules come first: a strike by this team is never defended by it. When the
            // touch info reports a team touch count of 2, an opponent's pass aimed at the far half
            // is ignored, while this team's own pass aimed at its half is followed to that target.
            if (touchBallInfo != null)
            {
                if (touchBallInfo.TouchType == Touches.TouchType.Strike)
                {
                    if (touchBallInfo.ContenderTouched.TeamId == TeamId)
                    {
                        return null;
                    }
                }
                else if (touchBallInfo.TouchType == Touches.TouchType.Pass)
                {
                    if (touchBallInfo.TeamTouchCount == 2)
                    {
                        if (touchBallInfo.ContenderTouched.TeamId != TeamId && CheckIfTargetIsOnOtherSide(touchBallInfo.SupposedTarget))
                        {
                            return null;
                        }
                        else if (touchBallInfo.ContenderTouched.TeamId == TeamId && !CheckIfTargetIsOnOtherSide(touchBallInfo.SupposedTarget))
                        {
                            return Ball.BallTrajectoryInfo.FindBestTrajectoryForPosition(trajectories, touchBallInfo.SupposedTarget);
                        }
                    }
                }
            }


            // Otherwise the near-net trajectory decides: a ball passing there no higher than net
            // height plus ball radius is played there. Example: net 2.4 and radius 0.1 give a
            // limit of 2.5, so a ball at 2.45 is returned. A missing near-net trajectory makes the
            // nullable comparison false and falls through to the ground check.
            Ball.BallTrajectoryInfo endPositionTrajectory = Ball.BallTrajectoryInfo.FindTrajectoryNearNet(trajectories);
            Ball.BallTrajectoryInfo groundTrajectory =
                Ball.BallTrajectoryInfo.FindTrajectoryGround(trajectories);
            float? yPositionOfBall = endPositionTrajectory?.Position.y;
            float ballAndNetDiff = netHeight + ballColliderRadius;
            if (yPositionOfBall <= ballAndNetDiff)
            {
                return endPositionTrajectory;
            }

            // A ball landing on the far half is not this team's to defend.
            if (CheckIfTargetIsOnOtherSide(groundTrajectory.Position))
            {
                return null;
            }

            return groundTrajectory;
        }

        /// <summary>
        /// Returns false only for a point strictly inside the team's own half; a point exactly at z
        /// = 0 counts as the other side.
        /// </summary>
        protected virtual bool CheckIfTargetIsOnOtherSide(Vector3 targetBallPosition)
        {
            if (Team.IsTeamUp && targetBallPosition.z > 0.0f || (!Team.IsTeamUp && targetBallPosition.z < 0.0f))
            {
                return false;
            }

            return true;
        }
    }
}
