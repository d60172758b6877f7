/*
 * Decides, after each scored point, whether the team that lost the rally may challenge the judge's
 * call, and carries that exchange through until the point is settled. The TeamScoredPointEvent
 * handler checks the last judge decision and, for Field or Out calls only, queues a coroutine.
 * That coroutine either lets a bot decide or shows the challenge UI held in Challenge. The UI then
 * answers through OnChallengeTaken, OnChallengeNotTaken or AcceptOrCorrectJudgeDecision. Init must
 * run before any event arrives, since the handlers read _gameRules and the saved challenge
 * counters it installs.
 */
using System;
using System.Collections;
using Achievements;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.DI;
using Core.InternalCommunication;
using Match.InGameEvents;
using Rules;
using Saveable;
using UnityEngine;
using UI.Popups;

namespace Legacy.TeamsAndContenders
{
    [CoreRegister]
    public class GameRulesChallenge : IGameRules, IDisposable
    {
        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;
        private readonly GameSaveManager _gameSaveManager;
        private AchievementsManager _achievementsManager;
        /// <summary>
        /// Per-team remaining-challenge counters and the per-team maximum, read from the saved game
        /// in Init. While null, every challengeable point is simply accepted.
        /// </summary>
        private GameRulesChallengeInfo _challengeInfo;
        private GameRules _gameRules;

        public bool IsMultiplayer { get; private set; }
        /// <summary>
        /// Challenge UI script, assigned from outside this class. When it is null, a taken
        /// challenge falls back to accepting the point.
        /// </summary>
        public ChallengeScript Challenge;

        public GameRulesChallenge(CoreMainThreadActionsQueue coreMainThreadActionsQueue,
            GameSaveManager gameSaveManager, AchievementsManager achievementsManager)
        {
            // Registers the attributed handlers at once, so events can reach this object before
            // Init sets _gameRules.
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);

            _coreMainThreadActionsQueue = coreMainThreadActionsQueue;
            _gameSaveManager = gameSaveManager;
            _achievementsManager = achievementsManager;
        }

        /// <summary>
        /// Acceptance always goes through the main-thread queue and a 0.6 s wait, so UI callbacks,
        /// bots and event handlers all reach AcceptTeamPoints the same way.
        /// </summary>
        private void OnPointAccepted()
        {
            _coreMainThreadActionsQueue.Enqueue(CaroutinePointAccepted());
        }

        private IEnumerator CaroutinePointAccepted()
        {
            yield return new WaitForSeconds(0.6f);
            _gameRules.PointRules.AcceptTeamPoints();
        }

        /// <summary>
        /// Runs 0.5 s after the point. A team whose ChallengeDecision does not show judge-decision
        /// progress decides on its own after a random 0.5–2 s pause. It accepts when
        /// AcceptJudgeDecision is true or its counter is at or below 0, and takes the challenge
        /// otherwise. Every other team gets the UI with its remaining and maximum counts.
        /// </summary>
        private IEnumerator CaroutineShowChallengeTimerForTeamId(int teamId)
        {
            yield return new WaitForSeconds(0.5f);

            if (_challengeInfo == null)
            {
                OnPointAccepted();
            }
            else
            {
                var team = _gameRules.GetTeam(teamId);
                var showChallenge = true;
                if (team.ChallengeDecision != null && !team.ChallengeDecision.ShowProgressForJudgeDecision)
                {
                    //wait a while before the bot takes action
                    yield return new WaitForSeconds(Core.Collections.CollectionsExtension.Random.Range(0.5f, 2f));

                    var challengesLeft = _gameRules.IsTeamUp(teamId)
                        ? _challengeInfo.TeamUpChallengesLeft
                        : _challengeInfo.TeamDownChallengesLeft;
                    if (team.ChallengeDecision.AcceptJudgeDecision() || challengesLeft <= 0)
                    {
                        OnPointAccepted();
                    }
                    else
                    {
                        OnChallengeTaken(teamId);
                    }

                    showChallenge = false;
                }

                if (showChallenge)
                {
                    var totalChallengesLeft = _gameRules.IsTeamUp(teamId)
                        ? _challengeInfo.TeamUpChallengesLeft
                        : _challengeInfo.TeamDownChallengesLeft;

                    Challenge.ShowChallenge(totalChallengesLeft, _challengeInfo.MaxChallengesPerTeam, teamId);
                }
            }
        }

        /// <summary>
        /// Flags ChallengeTaken, publishes TeamTookChallengeEvent and shows the taking team; the
        /// verdict arrives separately through AcceptOrCorrectJudgeDecision.
        /// </summary>
        public void OnChallengeTaken(int teamId)
        {
            if (Challenge == null)
            {
                OnPointAccepted();
                return;
            }

            _gameRules.PointRules.PointsInfo.ChallengeTaken = true;
            CoreGameEventsManager.Publish(this, new TeamTookChallengeEvent(_gameRules.GetTeam(teamId), this));
            Challenge.TeamTakeInfo.ShowChallengeTakenInfo(_gameRules.GetTeam(teamId));
        }

        public void OnChallengeNotTaken()
        {
            _gameRules.PointRules.PointsInfo.ChallengeTaken = false;
            OnPointAccepted();
        }

        /// <summary>
        /// The challenge counts as failed when the judge cannot err, has no recorded decision, or
        /// its last decision was correct; then the team loses one challenge and the point is
        /// accepted. Only a decision flagged IsWrongDecision reverses the point via
        /// ChangeLastTeamPoint, leaving the counter untouched. Achievements are raised only when
        /// TeamDown is the challenger.
        /// </summary>
        public void AcceptOrCorrectJudgeDecision(int vrpTeamIdTakingChallenge)
        {
            if (!_gameRules.Judge.JudgeCanMakeErrorDecisions)
            {
                OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);
                OnPointAccepted();
                return;
            }

            var lastDecision = _gameRules.Judge.JudgeInfo.LastJudgeDecision;
            if (lastDecision == null)
            {
                OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);
                OnPointAccepted();
                return;
            }

            if (!lastDecision.IsWrongDecision)
            {
                OnChallengeFailedForTeam(vrpTeamIdTakingChallenge);
                OnPointAccepted();

                if (_gameRules.TeamDown.TeamId == vrpTeamIdTakingChallenge)
                {
                    var achievementInfo = AchievementInfo.CreateChallenge(
                        _gameSaveManager.CurrentGameSaveInfo.CompetitionType, _gameRules.RulesInfo.DifficultyLevel,
                        false, _gameRules.TeamDown.TeamInfo.Team.GenderType);
                    _achievementsManager.OnAchievementEvent(achievementInfo);
                }
            }
            else
            {
                _gameRules.PointRules.ChangeLastTeamPoint();

                if (_gameRules.TeamDown.TeamId == vrpTeamIdTakingChallenge)
                {
                    var achievementInfo = AchievementInfo.CreateChallenge(
                        _gameSaveManager.CurrentGameSaveInfo.CompetitionType, _gameRules.RulesInfo.DifficultyLevel,
                        true, _gameRules.TeamDown.TeamInfo.Team.GenderType);
                    _achievementsManager.OnAchievementEvent(achievementInfo);
                }
            }
        }

        /// <summary>
        /// Decrement then clamp, so a counter at 0 stays 0, e.g. 1 → 0, then 0 → -1 → 0.
        /// </summary>
        private void OnChallengeFailedForTeam(int teamIdTakingChallenge)
        {
            if (_gameRules.IsTeamUp(teamIdTakingChallenge))
            {
                _challengeInfo.TeamUpChallengesLeft--;
                _challengeInfo.TeamUpChallengesLeft = Mathf.Max(0, _challengeInfo.TeamUpChallengesLeft);
            }
            else
            {
                _challengeInfo.TeamDownChallengesLeft--;
                _challengeInfo.TeamDownChallengesLeft = Mathf.Max(0, _challengeInfo.TeamDownChallengesLeft);
            }
        }

        public void Init(GameRules rules, bool isMultiplayer)
        {
            IsMultiplayer = isMultiplayer;
            _gameRules = rules;
            _challengeInfo = _gameRules.SavedGame.Value.ChallengeInfo;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
        private void OnTeamScoredPointEvent(object sender, EventArgs arg)
        {
            var data = arg as TeamScoredPointEvent;
            // The challenger is the team other than LastScoredPointTeamId. ChallengeTaken is
            // cleared for every new point before anything else runs.
            var vrpTeamIdTakingChallenge = _gameRules.GetOtherTeamId(data.GameRulesPoints.PointsInfo.LastScoredPointTeamId);
            data.GameRulesPoints.PointsInfo.ChallengeTaken = false;

            if (!CanDecisionBeChallenged())
            {
                OnPointAccepted();
                return;
            }

            _coreMainThreadActionsQueue.Enqueue(CaroutineShowChallengeTimerForTeamId(vrpTeamIdTakingChallenge));
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
        private void TeamScoredSetEvent(object sender, EventArgs arg)
        {
            // Counters are refilled at each set; the null check covers events arriving while
            // _challengeInfo is unset.
            _challengeInfo?.ResetChallenges();
        }

        /// <summary>
        /// A missing judge, judge info or last decision defaults to PlayerError and so yields
        /// false, e.g. Judge null → PlayerError → not challengeable.
        /// </summary>
        private bool CanDecisionBeChallenged()
        {
            var currentDecision = _gameRules.Judge?.JudgeInfo?.LastJudgeDecision?.DecisionMade ?? JudgeDecision.PlayerError;
            return currentDecision == JudgeDecision.Field || currentDecision == JudgeDecision.Out;
        }

        ~GameRulesChallenge()
        {
            Dispose();
        }

        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
        }
    }
}
