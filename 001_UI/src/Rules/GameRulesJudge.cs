/*
 * Referees a volleyball rally. Handlers registered through RuntimeDependencyProvider react to ball
 * and contender events, pick the team that earns the point, and record the reasoning as a
 * GameRulesJudgeEntry in JudgeInfo.LastJudgeDecision. Awarding a point disables the judge and sets
 * PointPause. Offline, the score change is queued as a delayed routine on the main-thread queue;
 * in multiplayer a request goes out over TCP and the local award happens only when an
 * AcceptTeamPointsRequestEvent arrives. Landing calls may use a randomly shifted boundary, with
 * the strict boundary result stored alongside, and the static GetJudgeDecision turns a stored
 * entry into a JudgeDecisionPointType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Match;
using Match.InGameEvents;
using Saveable;
using UnityEngine;
using Legacy.TeamsAndContenders;
using Multi;
using VolleyballChampionshipsMultiCommonTypes;

namespace Rules
{
    [Serializable]
    [CoreRegister]
    public class GameRulesJudge : IGameRules, IDisposable
    {
        public GameRulesJudgeInfo JudgeInfo { get; private set; }
        public bool IsMultiplayer { get; private set; }

        /// <summary>
        /// When true, landing calls go through a random margin. When false,
        /// IsBallInRangeOfFieldWithPossibleError falls back to the strict check, so the
        /// DecisionShouldBeMade override in OnBallTouchedArena never triggers.
        /// </summary>
        public bool JudgeCanMakeErrorDecisions = true;

        /// <summary>
        /// Full court width along x. Checks halve it because x is measured from the centre line, so
        /// the sideline sits at |x| = 4.6.
        /// </summary>
        public const float ARENA_WIDTH = 9.2f;
        /// <summary>
        /// Depth of one team's half along z, measured from the net at z = 0. Both halves are
        /// checked with |z| against this value, so the court spans -9.16 to 9.16.
        /// </summary>
        public const float ARENA_TEAM_FIELD_HEIGHT = 9.16f;

        /// <summary>
        /// Request type code sent with the serialized AcceptTeamPointsRequest in multiplayer.
        /// </summary>
        private const byte AcceptTeamPointsRequestType = 21;

        /// <summary>
        /// Reason for a point. It is only sent as an int in the multiplayer request and logged when
        /// the acceptance arrives; the offline path ignores it.
        /// </summary>
        enum PointPurpose
        {
            BallPassedNet,
            AntenaTouch,
            ContenderTrickFromSecondLine,
            BallTouchedStadium,
            BallTouchedArena
        }
        
        private GameRules _gameRules;

        private readonly MultiplayerMatchCache _multiplayerMatchCache;
        private readonly OutgoingClientRequestsQueue _outgoingClientRequestsQueue;
        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

        /// <summary>
        /// Only stores the queues. Event handlers, rules and JudgeInfo are all set up in Init,
        /// which must run before any judging.
        /// </summary>
        public GameRulesJudge(CoreMainThreadActionsQueue coreMainThreadActionsQueue,
            OutgoingClientRequestsQueue outgoingClientRequestsQueue)
        {
            _coreMainThreadActionsQueue = coreMainThreadActionsQueue;
            _outgoingClientRequestsQueue = outgoingClientRequestsQueue;
        }
        
        public void Init(GameRules rules, bool isMultiplayer)
        {
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);

            IsMultiplayer = isMultiplayer;
            _gameRules = rules;

            // Judge state (last decision, CanCheckNet, JudgeEnabled) comes from the saved game, so
            // it starts from whatever that value holds.
            JudgeInfo = _gameRules.SavedGame.Value.JudgeInfo;
            if (IsMultiplayer)
            {
                // Only multiplayer listens for point acceptances. Dispose unsubscribes under the
                // same IsMultiplayer check.
                CoreGameEventsManager.Subscribe<AcceptTeamPointsRequestEvent>(OnAcceptTeamPointsRequestEvent);
            }
        }

        /// <summary>
        /// Calls Dispose so handler subscriptions are removed even if the owner never disposes
        /// explicitly.
        /// </summary>
        ~GameRulesJudge()
        {
            Dispose();
        }
        
        #region Callback Functions

        [CoreRegisterEventHandler(typeof(BallPassedNetEvent))]
        private void OnBallPassedNetEvent(object sender, EventArgs arg)
        {
            var args = arg as BallPassedNetEvent;
            
            // Crossings reported with the ball below y = -10 are ignored, as are crossings while
            // the game or judge is not ready.
            if (!IsGameReadyForPlay || args.Ball.transform.position.y < -10)
            {
                CoreLogger.Log(this, "OnBallPassedNetEvent return. Game state == " + _gameRules.GameState);
                return;
            }

            // A crossing outside the sideline, e.g. x = -4.7 against the 4.6 half-width, is judged
            // as passing outside the antenna. The point goes to the team that did not touch last.
            if (Mathf.Abs(args.Position.x) > ARENA_WIDTH / 2)
            {
                int team = _gameRules.GetOtherTeamId(_gameRules.RulesInfo.LastBallTouchTeamId);
                JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(args.Position, JudgeDecision.AntennaOutside,
                    IsAfterBlock(args.Ball), IsAfterServer(args.Ball), IsAfterStrike(args.Ball), IsAfterTrickyStrike(args.Ball), args.Ball.LastContenderTouchInfo);
                AddPointToTeam(team, PointPurpose.BallPassedNet);
            }
            else if (JudgeInfo.CanCheckNet)
            {
                // A crossing inside the antennas during a serve ends the serving state.
                // CanCheckNet is set by the serve event and cleared when a point is scored, so
                // crossings outside that window change nothing.
                if (_gameRules.GameState == GameState.Serving_TeamDown || _gameRules.GameState == GameState.Serving_TeamUp)
                {
                    _gameRules.GameState = GameState.Playing;
                }
            }
        }

        [CoreRegisterEventHandler(typeof(BallTouchedAntennaEvent))]
        private void OnBallTouchedAntennaEvent(object sender, EventArgs arg)
        {
            if (!IsGameReadyForPlay)
            {
                CoreLogger.Log(this, "OnBallTouchedAntennaEvent return. GameState == " + _gameRules.GameState, LogLevel.ServiceNetworkError);
                return;
            }
            
            var args = arg as BallTouchedAntennaEvent;

            // An antenna touch costs the team that touched the ball last. The entry is built from
            // the BallScript singleton rather than from the event.
            int team = _gameRules.GetOtherTeamId(_gameRules.RulesInfo.LastBallTouchTeamId);
            JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(args.Position, JudgeDecision.Antenna,
                IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance), BallScript.Instance.LastContenderTouchInfo);
            AddPointToTeam(team, PointPurpose.AntenaTouch);
        }

        [CoreRegisterEventHandler(typeof(BallTouchedArenaEvent))]
        private void OnBallTouchedArenaEvent(object sender, EventArgs arg)
        {
            var args = arg as BallTouchedArenaEvent;
            // Readiness is checked inside OnBallTouchedArena, not here.
            OnBallTouchedArena(args.CollidedPosition);
        }

        [CoreRegisterEventHandler(typeof(ContenderTrickMadeFromSecondLineEvent))]
        private void OnContenderTrickMadeFromSecondLine(object sender, EventArgs arg)
        {
            if (!IsGameReadyForPlay)
            {
                CoreLogger.Log(this, "OnContenderTrickMadeFromSecondLine return. GameState == " + _gameRules.GameState, LogLevel.ServiceNetworkError);
                return;
            }
            ContenderScript contender = (arg as ContenderTrickMadeFromSecondLineEvent).Contender;
            // The contender's own team is penalised regardless of who touched the ball last. The
            // recorded position is the contender's, not the ball's.
            int team = _gameRules.GetOtherTeamId(contender.TeamId);
            JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(contender.transform.position, JudgeDecision.PlayerError, 
                IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance), 
                BallScript.Instance.LastContenderTouchInfo);
            AddPointToTeam(team, PointPurpose.ContenderTrickFromSecondLine);
        }

        [CoreRegisterEventHandler(typeof(BallTouchedStadiumEvent))]
        private void OnBallTouchedStadiumEvent(object sender, EventArgs arg)
        {
            if (!IsGameReadyForPlay)
            {
                return;
            }

            var args = arg as BallTouchedStadiumEvent;

            // A stadium hit that still lies within the strict field bounds is rerouted through the
            // arena handler and judged as a landing.
            if (IsBallInRangeOfField(args.CollidedPosition))
            {
                OnBallTouchedArenaEvent(this, new BallTouchedArenaEvent(args.CollidedPosition));
            }
            else
            {
                BallScript.Instance.CompareRealStoredValues(args.CollidedPosition);

                JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(args.CollidedPosition, JudgeDecision.Out,
                    IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance), BallScript.Instance.LastContenderTouchInfo);

                // Outside the field, the point goes to the team opposite the last toucher.
                int team = _gameRules.GetOtherTeamId(_gameRules.RulesInfo.LastBallTouchTeamId);
                AddPointToTeam(team, PointPurpose.BallTouchedStadium);
            }
        }

        [CoreRegisterEventHandler(typeof(TeamServedBallEvent))]
        private void OnTeamServedBallEvent(object sender, EventArgs arg)
        {
            JudgeInfo.CanCheckNet = true;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
        private void OnTeamScoredPointEvent(object sender, EventArgs arg)
        {
            JudgeInfo.CanCheckNet = false;
        }
        #endregion

        /// <summary>
        /// Judges a landing by which side of the net it hit, relative to the team that touched
        /// last. On the opponent's half, the possibly randomised check makes the call and the
        /// strict check fills DecisionShouldBeMade and SuffererTeam when they disagree. On the
        /// toucher's own half, the other team always scores and TeamWithBallMadeError is set. A
        /// contact at exactly z = 0 falls into the own-half branch for either team.
        /// </summary>
        private void OnBallTouchedArena(Vector3 collidedPosition)
        {
            if (!IsGameReadyForPlay)
            {
                CoreLogger.Log(this, "OnBallTouchedArena return. GameState == " + _gameRules.GameState);
                return;
            }
            BallScript.Instance.CompareRealStoredValues(collidedPosition);

            int lastball_touch_team_id = _gameRules.RulesInfo.LastBallTouchTeamId;
            int anotherTeamId = _gameRules.GetOtherTeamId(lastball_touch_team_id);

            // For the up team the opponent's half is z < 0. The else branch mirrors this with z >
            // 0 for the other team.
            if (_gameRules.IsTeamUp(lastball_touch_team_id))
            {
                if (collidedPosition.z < 0.0f)
                {
                    // Example: with a sampled half-width of 4.8, a landing at x = 4.75 is called
                    // in and scores for the toucher. If the strict check rejects it, the entry
                    // records Out as the call that should have been made and the opponent as the
                    // team that suffered.
                    if (IsBallInRangeOfFieldWithPossibleError(collidedPosition))
                    {
                        JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition, JudgeDecision.Field,
                            IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance), 
                            BallScript.Instance.LastContenderTouchInfo);
                        if (!IsBallInRangeOfField(collidedPosition))
                        {
                            JudgeInfo.LastJudgeDecision.DecisionShouldBeMade = JudgeDecision.Out;
                            JudgeInfo.LastJudgeDecision.SuffererTeam = anotherTeamId;
                        }
                        AddPointToTeam(lastball_touch_team_id, PointPurpose.BallTouchedArena);
                    }
                    else
                    {
                        // The reverse case: the call is Out and the opponent scores. If the strict
                        // check accepts the landing, the entry records Field and the toucher as
                        // the sufferer.
                        JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition, JudgeDecision.Out,
                            IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance),
                            BallScript.Instance.LastContenderTouchInfo);
                        if (IsBallInRangeOfField(collidedPosition))
                        {
                            JudgeInfo.LastJudgeDecision.DecisionShouldBeMade = JudgeDecision.Field;
                            JudgeInfo.LastJudgeDecision.SuffererTeam = lastball_touch_team_id;
                        }
                        AddPointToTeam(anotherTeamId, PointPurpose.BallTouchedArena);
                    }
                }
                else
                {
                    // Own-half landing. Field or Out only records where the ball hit; the opponent
                    // scores either way.
                    var inRange = IsBallInRangeOfField(collidedPosition);
                    JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition,
                        inRange ? JudgeDecision.Field : JudgeDecision.Out,
                        IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance),
                        BallScript.Instance.LastContenderTouchInfo);
                    JudgeInfo.LastJudgeDecision.TeamWithBallMadeError = true;
                    AddPointToTeam(anotherTeamId, PointPurpose.BallTouchedArena);
                }
            }
            else
            {
                // Mirror of the up-team branch. The down team's opponent half is z > 0.
                if (collidedPosition.z > 0.0f)
                {
                    if (IsBallInRangeOfFieldWithPossibleError(collidedPosition))
                    {
                        JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition, JudgeDecision.Field,
                            IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance), 
                            BallScript.Instance.LastContenderTouchInfo);
                        if (!IsBallInRangeOfField(collidedPosition))
                        {
                            JudgeInfo.LastJudgeDecision.DecisionShouldBeMade = JudgeDecision.Out;
                            JudgeInfo.LastJudgeDecision.SuffererTeam = anotherTeamId;
                        }
                        AddPointToTeam(lastball_touch_team_id, PointPurpose.BallTouchedArena);
                    }
                    else
                    {
                        JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition, JudgeDecision.Out,
                            IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance),
                            BallScript.Instance.LastContenderTouchInfo);
                        if (IsBallInRangeOfField(collidedPosition))
                        {
                            JudgeInfo.LastJudgeDecision.DecisionShouldBeMade = JudgeDecision.Field;
                            JudgeInfo.LastJudgeDecision.SuffererTeam = lastball_touch_team_id;
                        }
                        AddPointToTeam(anotherTeamId, PointPurpose.BallTouchedArena);
                    }
                }
                else
                {
                    var inRange = IsBallInRangeOfField(collidedPosition);
                    JudgeInfo.LastJudgeDecision = new GameRulesJudgeEntry(collidedPosition, inRange ? JudgeDecision.Field : JudgeDecision.Out,
                        IsAfterBlock(BallScript.Instance), IsAfterServer(BallScript.Instance), IsAfterStrike(BallScript.Instance), IsAfterTrickyStrike(BallScript.Instance),
                        BallScript.Instance.LastContenderTouchInfo);
                    JudgeInfo.LastJudgeDecision.TeamWithBallMadeError = true;
                    AddPointToTeam(anotherTeamId, PointPurpose.BallTouchedArena);
                }
            }
        }

        /// <summary>
        /// Boundary check with a fresh random margin per call. The half-width is 4.6 plus a value
        /// in [-0.2, 0.21] (4.4 to 4.81), and the depth is 9.16 plus an independent value (8.96 to
        /// 9.37). Unlike the strict check, the ball radius is not subtracted.
        /// </summary>
        public bool IsBallInRangeOfFieldWithPossibleError(Vector3 vrpCollidedPosition)
        {
            if (!JudgeCanMakeErrorDecisions)
            {
                return IsBallInRangeOfField(vrpCollidedPosition);
            }
            
            float length = ARENA_WIDTH / 2 + UnityEngine.Random.Range(-0.2f, 0.21f);
            float height = ARENA_TEAM_FIELD_HEIGHT + UnityEngine.Random.Range(-0.2f, 0.21f);
            return Mathf.Abs(vrpCollidedPosition.z) <= height && Mathf.Abs(vrpCollidedPosition.x) <= length;
        }

        /// <summary>
        /// Strict check. The ball radius is subtracted from each coordinate, so a ball overlapping
        /// the line counts as in. With radius 0.11, x = 4.7 gives 4.59 and is in, while x = 4.72
        /// gives 4.61 and is out.
        /// </summary>
        private bool IsBallInRangeOfField(Vector3 collidedPosition)
        {
            float ball_radius = BallScript.Instance.ColliderRadius;
            float height = Mathf.Abs(collidedPosition.z) - ball_radius;
            float length = Mathf.Abs(collidedPosition.x) - ball_radius;
            return (height <= ARENA_TEAM_FIELD_HEIGHT && length <= ARENA_WIDTH / 2);
        }

        /// <summary>
        /// Routes by the rules' IsMultiplayer flag, not the judge's own, to either the networked or
        /// the local award.
        /// </summary>
        private void AddPointToTeam(int teamId, PointPurpose purpose = PointPurpose.BallPassedNet)
        {
            if (_gameRules.IsMultiplayer)
            {
                AddPointToTeamMulti(teamId, purpose);
                return;
            }
            
            AddPointToTeamInternal(teamId);
        }
        
        private void AddPointToTeamMulti(int teamId, PointPurpose purpose)
        {
            // Only when the ball sits at z < 0 does this pause play and send the request.
            // Otherwise the call does nothing, and any award here comes only through
            // OnAcceptTeamPointsRequestEvent.
            if (BallScript.Instance.transform.position.z < 0.0f)
            {
                JudgeInfo.JudgeEnabled = false;
                _gameRules.GameState = GameState.PointPause;
                // The request carries the team id and the PointPurpose as an int, serialized with
                // ZeroFormatter and queued for TCP.
                _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest(AcceptTeamPointsRequestType, ZeroFormatterSerializer.Serialize(new AcceptTeamPointsRequest(teamId, (int)purpose))));
            }
        }
        
        private void AddPointToTeamInternal(int teamId)
        {
            CoreLogger.Log(this, "AddPointToTeamInternal");
            // Clearing JudgeEnabled makes IsGameReadyForPlay false, so further ball events are
            // ignored until it is set again.
            JudgeInfo.JudgeEnabled = false;
            _gameRules.GameState = GameState.PointPause;
            // The award is deferred: the enumerator is handed to the main-thread queue, and
            // PointRules is updated only after its wait.
            _coreMainThreadActionsQueue.Enqueue(CaroutineAddPointToTeam(teamId));
        }

        private void OnAcceptTeamPointsRequestEvent(object sender, EventArgs arg)
        {
            CoreLogger.Log(this, "OnAcceptTeamPointsRequestEvent");
            var realArg = arg as AcceptTeamPointsRequestEvent;
            CoreLogger.Log(this, ((PointPurpose)realArg.Request.PointPurpose).ToString());
            // Accepted points take the same local path as offline ones; the purpose is only
            // logged.
            AddPointToTeamInternal(realArg.Request.ScoredPointTeamId);
        }

        private IEnumerator CaroutineAddPointToTeam(int teamId)
        {
            // Waits a delay drawn from the 0.4 to 0.6 second range before scoring.
            yield return new WaitForSeconds(CollectionsExtension.Random.Range(0.4f, 0.6f));
            _gameRules.PointRules.AddPointToTeam(teamId);
        }

        private bool IsAfterBlock(BallScript ball)
		{
            bool result = false;
			// A touch counts as after a block only when a last contender exists and the last touch
			// was a Block.
			if (ball.LastContenderTouchedBall != null && ball.LastContenderTouchInfo.TouchType == Touches.TouchType.Block)
			{
				result = true;
			}
            return result;
        }

        private bool IsAfterServer(BallScript ball)
        {
            // Looks at the touch before the last distinct one. A null entry makes the lifted
            // comparison false.
            return ball.BeforeLastContenderTouchInfoDistinct?.TouchType == Touches.TouchType.Serve;
        }

        private bool IsAfterStrike(BallScript ball)
        {
            return ball.BeforeLastContenderTouchInfoDistinct?.TouchType == Touches.TouchType.Strike;
        }

        private bool IsAfterTrickyStrike(BallScript ball)
        {
            var info = ball.BeforeLastContenderTouchInfoDistinct;
            // True only for a strike flagged as tricky. The flag is stored in entries, but
            // GetJudgeDecision does not read it.
            return info != null && info.TouchType == Touches.TouchType.Strike && info.IsTrickyStrike;
        }
        
        /// <summary>
        /// Needs both the rules' readiness and JudgeEnabled. Each award through
        /// AddPointToTeamInternal clears JudgeEnabled.
        /// </summary>
        private bool IsGameReadyForPlay => _gameRules.IsGameReadyForPlay && JudgeInfo.JudgeEnabled;
        
        /// <summary>
        /// Mirrors Init by removing the attribute-registered handlers and, in multiplayer, the
        /// acceptance subscription. It can also run from the finalizer.
        /// </summary>
        public void Dispose()
        {
            CoreLogger.Log(this, "GameRulesJudge Disposing", LogLevel.ServiceNetworkError);
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
            if (IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<AcceptTeamPointsRequestEvent>(OnAcceptTeamPointsRequestEvent);
            }
        }

        /// <summary>
        /// Maps a stored entry to a point type. useAfterChallenge switches from the call that was
        /// made to DecisionShouldBeMade, and a null entry yields JUDGE_DECISION_ERROR.
        /// </summary>
        public static JudgeDecisionPointType GetJudgeDecision(GameRulesJudgeEntry lastJudgeDecision, bool useAfterChallenge)
        {
            if (lastJudgeDecision == null)
            {
                Debug.Log("Last judge decision is null..");
                return JudgeDecisionPointType.JUDGE_DECISION_ERROR;
            }
            JudgeDecision decision = lastJudgeDecision.DecisionMade;
            if (useAfterChallenge)
            {
                decision = lastJudgeDecision.DecisionShouldBeMade;
            }

            bool afterBlock = lastJudgeDecision?.AfterBlock ?? false;
            bool afterServe = lastJudgeDecision?.AfterServe ?? false;
            bool afterAttack = lastJudgeDecision?.AfterAttack ?? false;
            bool teamWithBallMadeError = lastJudgeDecision?.TeamWithBallMadeError ?? false;

            switch (decision)
            {
                case JudgeDecision.PlayerError:
                    return JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                case JudgeDecision.Field:
                    // Equal flags, meaning neither a block nor an own-half error or both, give
                    // plain FIELD. Otherwise a block gives BLOCK_FIELD, an own-half landing after
                    // a serve or attack gives FIELD, and any other own-half landing gives ERROR.
                    if (teamWithBallMadeError == afterBlock)
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_FIELD;
                    }
                    else
                    {
                        if (afterBlock)
                        {
                            return JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD;
                        }
                        else if(afterServe || afterAttack)
                        {
                            return JudgeDecisionPointType.JUDGE_DECISION_FIELD;
                        }
                        else
                        {
                            return JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                        }
                    }
                case JudgeDecision.Out:
                    // A block takes priority over an own-half error, which in turn takes priority
                    // over plain OUT.
                    if (afterBlock)
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT;
                    }
                    else if (teamWithBallMadeError)
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_ERROR;
                    }
                    else
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_OUT;
                    }
                case JudgeDecision.Antenna:
                    if (!afterBlock)
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_ANTENNA;
                    }
                    else
                    {
                        return JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA;
                    }
				// Outside-antenna crossings read as ANTENNA, or as BLOCK_OUT when the last touch
				// was a block.
				case JudgeDecision.AntennaOutside:
					if (!afterBlock)
					{
						return JudgeDecisionPointType.JUDGE_DECISION_ANTENNA;
					}
					else
					{
						return JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT;
					}
				// PlayerError and any unlisted decision both map to ERROR.
				default:
                    return JudgeDecisionPointType.JUDGE_DECISION_ERROR;
            }
        }
    }

    public class ContenderMotivationTalkInfo
    {
        public int ContenderIndex;
        public int DisplayStar;
    }


}
