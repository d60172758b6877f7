/*
 * Keeps per-contender volleyball statistics and raises achievements by listening to match events.
 * Touches in the current rally go into _actions, which is cleared when a team is ready for the
 * next play. Serves, strikes and blocks add attempts as they happen. When a point is scored, the
 * judge's decision and the most recent touch by each team decide whose serve, attack, block or
 * opponent-error tally gains a win. In multiplayer the decision first goes out as a network
 * request, and the tally runs when the matching ChallengeJudgeDecisionRequestEvent is handled.
 */
using Core.Attributes;
using Core.DI;
using System;
using System.Collections.Generic;

namespace Legacy.TeamsAndContenders.Stats
{
    /// <summary>
    /// Created through the dependency container with its four collaborators; its event handlers are
    /// private and reached only through the subscription made in the constructor.
    /// </summary>
    [CoreRegister]
    public class StatisticsController : IDisposable
    {
        /// <summary>
        /// Supplies the teams, the judge info, the difficulty and whether the match is multiplayer;
        /// TeamDown is treated as the local player's team.
        /// </summary>
        private readonly Rules.GameRules _gameRules;
        private readonly Saveable.GameSaveManager _gameSaveManager;
        private readonly Achievements.AchievementsManager _achievementsManager;
        private readonly ClientNetworkLayer.Logic.OutgoingClientRequestsQueue _outgoingNetworkRequestsQueue;

        /// <summary>
        /// Touches recorded since the last TeamReadyForNextPlayEvent, oldest first; the 60 is only
        /// the starting capacity, and the list grows past it if a rally runs longer.
        /// </summary>
        private List<ContenderTouchedBallInfo> _actions = new List<ContenderTouchedBallInfo>(60);

        public StatisticsController(Rules.GameRules gameRules,
                                    Saveable.GameSaveManager gameSaveManager,
                                    Achievements.AchievementsManager achievementsManager,
                                    ClientNetworkLayer.Logic.OutgoingClientRequestsQueue outgoingNetworkRequestsQueue)
        {
            _gameRules = gameRules;
            _gameSaveManager = gameSaveManager;
            _achievementsManager = achievementsManager;
            _outgoingNetworkRequestsQueue = outgoingNetworkRequestsQueue;

            // Registers every method marked with CoreRegisterEventHandler on this instance, so the
            // handlers below start receiving events only from here on.
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
        }

        /// <summary>
        /// Calls Dispose so the handlers are unsubscribed even when Dispose was never called
        /// explicitly.
        /// </summary>
        ~StatisticsController()
        {
            Dispose();
        }

        /// <summary>
        /// Removes the event subscriptions made in the constructor; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
        }

        /// <summary>
        /// Starts a new rally: clears the touch history that the scoring logic searches, and resets
        /// the last score-action markers on whoever touched the ball last.
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamReadyForNextPlayEvent), false)]
        private void OnTeamReadyForNextPlayEvent(object sender, EventArgs arg)
        {
            _actions.Clear();

            var lastContenderTouchedBall = BallScript.Instance.LastContenderTouchedBall;
            if (lastContenderTouchedBall != null)
            {
                lastContenderTouchedBall.Stats.LastScoreActionAttempt = LastScoreStatsAction.NONE;
                lastContenderTouchedBall.Stats.LastScoreActionWin = LastScoreStatsAction.NONE;
            }
        }

        /// <summary>
        /// Adds one block attempt to each contender listed as taking part in the block that has
        /// just started.
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamStartedBlockEvent), false)]
        private void OnTeamStartedBlockEvent(object sender, EventArgs arg)
        {
            var blockCountContenders = (arg as Match.InGameEvents.TeamStartedBlockEvent).Controller.ContendersInBlock;
            foreach (var c in blockCountContenders)
            {
                c.Stats.AddBlockAttempt(1);
            }
        }

        /// <summary>
        /// Records every touch so it can be found again when a point is scored, but counts an
        /// attack attempt only for Strike touches.
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.ContenderTouchBallEvent), false)]
        private void OnContenderTouchBallEvent(object sender, EventArgs arg)
        {
            var contenderInfo = arg as Match.InGameEvents.ContenderTouchBallEvent;

            _actions.Add(contenderInfo.TouchBallInfo);

            if (contenderInfo.TouchBallInfo.TouchType == Touches.TouchType.Strike)
            {
                contenderInfo.Contender.Stats.AddAttackAttempt(1);
            }
        }

        /// <summary>
        /// Counts a serve attempt for the serving contender; the matching win is added only when
        /// the point resolves in the server's favour.
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamServedBallEvent), false)]
        private void OnTeamServedBallEvent(object sender, EventArgs arg)
        {
            var contender = (arg as Match.InGameEvents.TeamServedBallEvent).Contender;
            contender.Stats.AddServeAttempt(1);
        }

        /// <summary>
        /// Reached in multiplayer after the request sent by OnTeamScoredPointUpdateEvent; the
        /// decision arrives as an int and is cast back to the point type before tallying with the
        /// local judge info.
        /// </summary>
        [CoreRegisterEventHandler(typeof(ChallengeJudgeDecisionRequestEvent), false)]
        private void OnChallengeJudgeDecisionRequestEvent(object sender, EventArgs arg)
        {
            var request = (arg as ChallengeJudgeDecisionRequestEvent).Request;
            var judgeDecission = (Rules.JudgeDecisionPointType)request.JudgeDecisionPointType;
            OnTeamScoredPointUpdateEventInternal(judgeDecission, _gameRules.Judge.JudgeInfo, request.LastScoredTeamPointId);
        }

        /// <summary>
        /// Converts the judge's last recorded decision into a point type, then either tallies at
        /// once (single player) or sends it over the network (multiplayer).
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamScoredPointUpdateEvent), false)]
        private void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
        {
            var teamScoredPointArgs = arg as Match.InGameEvents.TeamScoredPointUpdateEvent;

            var judgeInfo = _gameRules.Judge.JudgeInfo;
            var judgeDecission = Rules.GameRulesJudge.GetJudgeDecision(judgeInfo.LastJudgeDecision, useAfterChallenge: true);

            if (_gameRules.IsMultiplayer)
            {
                if (teamScoredPointArgs.Points.IsMyPointLastScored)
                {
                    // Only the client for which IsMyPointLastScored holds sends the request,
                    // carrying the scoring team's id and the decision as an int, and it doesn't
                    // tally here; the tally runs when ChallengeJudgeDecisionRequestEvent is
                    // handled.
                    _outgoingNetworkRequestsQueue.EnqueueTcp(new VolleyballChampionshipsMultiCommonTypes.NetworkRequest(41, VolleyballChampionshipsMultiCommonTypes.ZeroFormatterSerializer.Serialize(new VolleyballChampionshipsMultiCommonTypes.ChallengeJudgeDecisionRequest(teamScoredPointArgs.Points.PointsInfo.LastScoredPointTeamId, (int)judgeDecission))));
                }
            }
            else
            {
                OnTeamScoredPointUpdateEventInternal(judgeDecission, judgeInfo, teamScoredPointArgs.Points.PointsInfo.LastScoredPointTeamId);
            }
        }

        /// <summary>
        /// Credits the point to contenders' stats according to the decision type, using the most
        /// recent touch by the scoring team and by the other team, and raises achievements only
        /// when TeamDown scored.
        /// </summary>
        private void OnTeamScoredPointUpdateEventInternal(Rules.JudgeDecisionPointType judgeDecission, Saveable.GameRulesJudgeInfo judgeInfo, int lastScoredPointTeamId)
        {
            // When the judge has no recorded decision yet, a default entry is built from the last
            // scoring team's first contender, so the After* flags read below always come from some
            // entry.
            var lastJudgeDecision = judgeInfo.LastJudgeDecision ?? new Saveable.GameRulesJudgeEntry(UnityEngine.Vector3.zero, Rules.JudgeDecision.PlayerError, false, true, false, false,
                new ContenderTouchedBallInfo(new VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData(3, false, default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3),
                    new VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int(_gameRules.LastScoredPointTeam.TeamId, _gameRules.LastScoredPointTeam.Contenders[0].ContenderInfo.Id),
                    0f, false, default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3), 1, default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3), 0f, false, false, 0f, 0f, 0f)));

            var wasAttackLast = lastJudgeDecision.AfterAttack;
            var wasServeLast = lastJudgeDecision.AfterServe;
            var wasStrikeTrickyLast = lastJudgeDecision.AfterTrickyAttack;

            var lastScoredPointTeamID = lastScoredPointTeamId;
            // Achievements below are raised only when this is true, since TeamDown is the local
            // player's team.
            var scoredPointForCurrentPlayer = lastScoredPointTeamID == _gameRules.TeamDown.TeamId;

            var difficulty = _gameRules.RulesInfo.DifficultyLevel;
            var competitionType = _gameSaveManager.CurrentGameSaveInfo.CompetitionType;

            // Both lookups search only the current rally's touches and can return null, for
            // example when one team never touched the ball before the point ended.
            var lastPlayerInfo = GetLastPlayerInfoTouchedBallFromTeam(lastScoredPointTeamID);
            var enemyLastTouchInfo = GetLastPlayerInfoTouchedBallFromTeam(_gameRules.GetOtherTeamId(lastScoredPointTeamID));

            switch (judgeDecission)
            {
                // The ball landed in the field: the scoring team's last toucher earns a serve win
                // or an attack win, chosen by that touch's type.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_FIELD:
                    {
                        if (lastPlayerInfo == null)
                        {
                            break;
                        }

                        switch (lastPlayerInfo.TouchType)
                        {
                            case Touches.TouchType.Serve:
                                {
                                    lastPlayerInfo.ContenderTouched.Stats.AddServeWin(1);

                                    if (!scoredPointForCurrentPlayer)
                                    {
                                        return;
                                    }

                                    // The ace count is taken after AddServeWin above, so it
                                    // already includes this serve; for example, two earlier aces
                                    // by TeamDown's contenders give 3.
                                    var serveAce = Achievements.AchievementInfo.CreateServeAce(competitionType, difficulty, GetAcesCountForTeamDown(_gameRules), _gameRules.TeamDown.TeamInfo.Team.GenderType);
                                    Achievements.AchievementsExtension.OnAchievementEvent(_achievementsManager, serveAce);
                                }
                                break;
                            case Touches.TouchType.Strike:
                                {
                                    lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);

                                    if (!scoredPointForCurrentPlayer)
                                    {
                                        return;
                                    }

                                    var strikePoint = Achievements.AchievementInfo.CreateStrikePoint(competitionType, difficulty, _gameRules.TeamDown.TeamInfo.Team.GenderType);
                                    Achievements.AchievementsExtension.OnAchievementEvent(_achievementsManager, strikePoint);
                                }
                                break;
                            default:
                                {
                                    // Non-strike touches never received an attempt in
                                    // OnContenderTouchBallEvent, so one is added here together
                                    // with the win to keep wins from outnumbering attempts.
                                    lastPlayerInfo.ContenderTouched.Stats.AddAttackAttempt(1);
                                    lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                }
                                break;
                        }
                    }
                    break;

                // The block put the ball down in the field, so the scoring team's last toucher,
                // the blocker, gets the block win; the achievement records whether the blocked
                // attack was a tricky one.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD:
                    {
                        if (lastPlayerInfo == null)
                        {
                            break;
                        }

                        lastPlayerInfo.ContenderTouched.Stats.AddBlockWin(1);

                        if (!scoredPointForCurrentPlayer)
                        {
                            return;
                        }

                        var serveAce = Achievements.AchievementInfo.CreateBlock(competitionType, wasStrikeTrickyLast, difficulty, _gameRules.TeamDown.TeamInfo.Team.GenderType);
                        Achievements.AchievementsExtension.OnAchievementEvent(_achievementsManager, serveAce);
                    }
                    break;

                // The point came from an error. The other team's last touch and its TeamTouchCount
                // decide whether the scoring team's last touch is credited or the other team's
                // toucher gets an opponent error.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_ERROR:
                    {
                        if (enemyLastTouchInfo == null)
                        {
                            break;
                        }

                        // TeamTouchCount 0 on a non-serve touch credits the scoring team's last
                        // touch by its type, just as in the field case, but without achievements.
                        if (enemyLastTouchInfo.TeamTouchCount == 0 && enemyLastTouchInfo.TouchType != Touches.TouchType.Serve)
                        {
                            if (lastPlayerInfo != null)
                            {
                                switch (lastPlayerInfo.TouchType)
                                {
                                    case Touches.TouchType.Serve:
                                        {
                                            lastPlayerInfo.ContenderTouched.Stats.AddServeWin(1);
                                        }
                                        break;
                                    case Touches.TouchType.Strike:
                                        {
                                            lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                        }
                                        break;
                                    default:
                                        {
                                            lastPlayerInfo.ContenderTouched.Stats.AddAttackAttempt(1);
                                            lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                        }
                                        break;
                                }
                            }
                        }
                        else if (enemyLastTouchInfo.TeamTouchCount == 1 && enemyLastTouchInfo.TouchType != Touches.TouchType.Serve)
                        {
                            // TeamTouchCount 1 on a non-serve touch uses the judge entry's flags
                            // instead: a serve win or an attack win for the scoring team's last
                            // toucher, otherwise an opponent error for the other team.
                            if (lastPlayerInfo != null)
                            {
                                if (wasServeLast)
                                {
                                    lastPlayerInfo.ContenderTouched.Stats.AddServeWin(1);
                                }
                                else if (wasAttackLast)
                                {
                                    lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                }
                                else
                                {
                                    enemyLastTouchInfo.ContenderTouched.Stats.AddOpponentError(1);
                                }
                            }
                        }
                        else
                        {
                            // Any other count, or a serve by the other team, is booked as that
                            // team's opponent error.
                            enemyLastTouchInfo.ContenderTouched.Stats.AddOpponentError(1);
                        }
                    }
                    break;

                // The ball went out off the block: only a strike by the scoring team is credited,
                // as an attack win; other touch types change no stats.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT:
                    {
                        if (lastPlayerInfo != null && lastPlayerInfo.TouchType == Touches.TouchType.Strike)
                        {
                            lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                        }
                    }
                    break;

                // Same rules as the error case's TeamTouchCount 1 branch, but with no
                // TeamTouchCount 0 branch, so every other case counts as the other team's opponent
                // error.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_OUT:
                    {
                        if (enemyLastTouchInfo != null)
                        {
                            if (enemyLastTouchInfo.TeamTouchCount == 1 && enemyLastTouchInfo.TouchType != Touches.TouchType.Serve)
                            {
                                if (lastPlayerInfo != null)
                                {
                                    if (wasServeLast)
                                    {
                                        lastPlayerInfo.ContenderTouched.Stats.AddServeWin(1);
                                    }
                                    else if (wasAttackLast)
                                    {
                                        lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                    }
                                    else
                                    {
                                        enemyLastTouchInfo.ContenderTouched.Stats.AddOpponentError(1);
                                    }
                                }
                            }
                            else
                            {
                                enemyLastTouchInfo.ContenderTouched.Stats.AddOpponentError(1);
                            }
                        }
                    }
                    break;

                // The ball hit the antenna off the block, and the scoring team's last toucher gets
                // an attack win; for a non-strike touch an attempt is added as well.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA:
                    {
                        if (lastPlayerInfo != null)
                        {
                            switch (lastPlayerInfo.TouchType)
                            {
                                case Touches.TouchType.Strike:
                                    {
                                        lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);
                                    }
                                    break;
                                default:
                                    {
                                        lastPlayerInfo.ContenderTouched.Stats.AddAttackAttempt(1);
                                        lastPlayerInfo.ContenderTouched.Stats.AddAttackWin(1);

                                    }
                                    break;
                            }
                        }
                    }
                    break;

                // The other team hit the antenna, which counts as an error by that team's last
                // toucher.
                case Rules.JudgeDecisionPointType.JUDGE_DECISION_ANTENNA:
                    {
                        if (enemyLastTouchInfo != null)
                        {
                            enemyLastTouchInfo.ContenderTouched.Stats.AddOpponentError(1);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Searches the rally backwards and returns that team's latest touch, or null if it has
        /// none; with touches [A1, B1, B2, A2], team A yields A2 and team B yields B2.
        /// </summary>
        private ContenderTouchedBallInfo GetLastPlayerInfoTouchedBallFromTeam(int teamId)
        {
            for (int i = _actions.Count - 1; i >= 0; i--)
            {
                var info = _actions[i];
                if (info.ContenderTouched.TeamId == teamId)
                {
                    return info;
                }
            }

            return null;
        }
        /// <summary>
        /// Totals the serve wins of all TeamDown contenders, giving 0 when the team has no
        /// contender list.
        /// </summary>
        private int GetAcesCountForTeamDown(Rules.GameRules gameRules)
        {
            var contenders = gameRules.TeamDown.Contenders;
            if(contenders == null)
            {
                return 0;
            }

            // GetServeWinAll is summed per contender, so the total is for the whole team, not just
            // the current server.
            return System.Linq.Enumerable.Sum(contenders, (c) => c.Stats.GetServeWinAll());
        }
    }
}
