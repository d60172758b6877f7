/*
 * Keeps the match score in the saved PointsInfo and turns score changes into events.
 * AddPointToTeam increments a team's points, records the point in ScoredPointEvent so it can be
 * re-sent after a load, and publishes TeamScoredPointEvent. AcceptTeamPoints clears that record,
 * publishes the update, and credits a set when a team reaches the target with a two-point lead;
 * ChangeLastTeamPoint first moves the last point to the other team. CommitSetPointToTeam then
 * zeroes points unless the match is over and arranges for TeamScoredSetEvent to be published a
 * frame later. A match ends when either side's set count equals MaxSets.
 */
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using System;
using System.Collections;
using Saveable;
using Match.InGameEvents;
using System.Collections.Generic;
using Core.Collections;
using Multi;
using VolleyballChampionshipsMultiCommonTypes;
using ClientNetworkLayer.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Rules
{
    [CoreRegister]
    public class GameRulesPoints : IGameRules, IDisposable
    {
        /// <summary>
        /// Taken from the saved game in Init; every count and the set history live here, so they
        /// persist with the save.
        /// </summary>
        public GameRulesPointsInfo PointsInfo;

        private GameRules _gameRules;
        private readonly MultiplayerMatchCache _multiplayerMatchCache;

        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

        public GameRulesPoints(CoreMainThreadActionsQueue coreMainThreadActionsQueue, MultiplayerMatchCache multiplayerMatchCache)
        {
            this._coreMainThreadActionsQueue = coreMainThreadActionsQueue;
            this._multiplayerMatchCache = multiplayerMatchCache;
        }

        public bool IsMultiplayer { get; private set; }

        /// <summary>
        /// Reachable only through IGameRules; subscriptions happen here rather than in the
        /// constructor.
        /// </summary>
        void IGameRules.Init(GameRules rules, bool isMultiplayer)
        {
            this.IsMultiplayer = isMultiplayer;
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
            this._gameRules = rules;
            PointsInfo = rules.SavedGame.Value.RulesPoints;
            if (isMultiplayer)
            {
                CoreGameEventsManager.Subscribe<TeamScoredSetRequestEvent>(OnTeamScoredSetRequestEvent, false);
            }
        }

        public bool IsMyPointLastScored
        {
            get
            {
                // True when the last scorer is the team chosen in the multiplayer match cache.
                return PointsInfo.LastScoredPointTeamId == _multiplayerMatchCache.ChosenTeamId;
            }
        }

        [CoreRegisterEventHandler(typeof(AfterGameLoadedEvent), false)]
        void OnAfterGameLoadedEvent(object sender, EventArgs arg)
        {
            // Removes itself so the re-send happens at most once per load.
            CoreGameEventsManager.Unsubscribe<AfterGameLoadedEvent>(OnAfterGameLoadedEvent);
            // A point that was published but not accepted before saving is published again with
            // its stored score.
            if (PointsInfo.ScoredPointEvent.IsNeedToResentEvent())
            {
                CoreGameEventsManager.Publish(this, new TeamScoredPointEvent(PointsInfo.ScoredPointEvent.CurrentPoints, this));
            }
        }

        /// <summary>
        /// Order matters: decrement the old scorer, flip the id, add to the other team, then
        /// accept. E.g. Up 10, Down 9 credited to Up becomes Up 9, Down 10.
        /// </summary>
        public void ChangeLastTeamPoint()
        {
            RemoveLastPoint();
            PointsInfo.LastPointChanged = true;
            int teamId = _gameRules.GetOtherTeamId(PointsInfo.LastScoredPointTeamId);
            PointsInfo.LastScoredPointTeamId = teamId;
            AddPointToTeamInternal(teamId);
            AcceptTeamPoints();
        }

        private void RemoveLastPoint()
        {
            // LastScoredPointTeamId alone decides which counter is decremented.
            if (_gameRules.IsTeamUp(PointsInfo.LastScoredPointTeamId))
            {
                PointsInfo.TeamUpPoints--;
            }
            else
            {
                PointsInfo.TeamDownPoints--;
            }
        }

        public void AcceptTeamPoints()
        {
            // Clearing the pending record first stops OnAfterGameLoadedEvent from re-sending an
            // accepted point.
            PointsInfo.ScoredPointEvent.ResetToDefault();
            CoreGameEventsManager.Publish(this, new TeamScoredPointUpdateEvent(this));
            PointsInfo.LastPointChanged = false;
            // The set is credited before the set-point check, while the final point totals are
            // still in place.
            if (CheckSetShouldEnd())
            {
                AddSetPointToTeam(_gameRules.IsTeamUp(PointsInfo.LastScoredPointTeamId));
            }
            if (IsSetPoint())
            {
                IsMatchPoint();
            }
        }

        public void AddPointToTeam(int teamId)
        {
            // The previous scorer is copied only when the stored id matches one of the two teams.
            if (PointsInfo.LastScoredPointTeamId == _gameRules.TeamDown.TeamId || PointsInfo.LastScoredPointTeamId == _gameRules.TeamUp.TeamId)
            {
                PointsInfo.TeamScoredPointBeforeCurrent = PointsInfo.LastScoredPointTeamId;
            }
            var currentPoints = AddPointToTeamInternal(teamId);
            // Recorded before publishing, so a save made while the event is handled includes the
            // pending point.
            PointsInfo.ScoredPointEvent.SetSentPointScored(teamId, currentPoints);
            CoreGameEventsManager.Publish(this, new TeamScoredPointEvent(currentPoints, this));
        }

        private int AddPointToTeamInternal(int teamId)
        {
            if (PointsInfo.LastScoredPointTeamId != teamId)
            {
                PointsInfo.LastScoredPointTeamId = teamId;
            }
            int points = 0;
            if (_gameRules.IsTeamUp(teamId))
            {
                PointsInfo.TeamUpPoints++;
                points = PointsInfo.TeamUpPoints;
            }
            else
            {
                PointsInfo.TeamDownPoints++;
                points = PointsInfo.TeamDownPoints;
            }
            return points;
        }

        public bool IsZeroScore
        {
            get
            {
                return PointsInfo.TeamDownPoints == 0 && PointsInfo.TeamUpPoints == 0;
            }
        }

        /// <summary>
        /// History uses the point totals as they stand; CommitSetPointToTeam zeroes them later.
        /// </summary>
        private void AddSetPointToTeam(bool teamUp)
        {
            if (teamUp)
            {
                PointsInfo.TeamUpSets++;
            }
            else
            {
                PointsInfo.TeamDownSets++;
            }

            CoreGameEventsManager.Publish(this, new GameTeamScoredSetPreviousEvent(this));
            AddSetHistoryEntry(teamUp);
        }

        public void CommitSetPointToTeam()
        {
            // Evaluated before any reset, so the final set's score is kept when the match has
            // ended.
            bool isMatchEnded = CheckMatchShouldEnd();
            if (!isMatchEnded)
            {
                PointsInfo.TeamDownPoints = 0;
                PointsInfo.TeamUpPoints = 0;
            }
            if (IsMultiplayer)
            {
                // Only the client with AmIDown sends the request, carrying a default
                // TeamScoredSetRequest. The set event is published from the
                // TeamScoredSetRequestEvent handler.
                if (ClientCache.AmIDown)
                {
                    _gameRules.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.TeamScoredSet, ZeroFormatterSerializer.Serialize(default(TeamScoredSetRequest))));
                }
            }
            else
            {
                InternalPublishTeamScoredSetEvent();
            }
            if (isMatchEnded)
            {
                // The won-match preview event follows one second later through the main-thread
                // queue.
                _coreMainThreadActionsQueue.EnqueueWithDelay(Publish(new TeamWonMatchPreviousEvent(this)), 1f);
            }
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetRequestEvent), false)]
        private void OnTeamScoredSetRequestEvent(object sender, EventArgs arg)
        {
            InternalPublishTeamScoredSetEvent();
        }

        private void InternalPublishTeamScoredSetEvent()
        {
            // Delayed by one frame via the queue rather than published immediately.
            _coreMainThreadActionsQueue.EnqueueWithFrameDelay(
                Publish(new TeamScoredSetEvent(this)));
        }

        public void CommitMatchPoint()
        {
            if (CheckMatchShouldEnd())
            {
                CoreGameEventsManager.Publish(this, new TeamWonMatchEvent(this));
            }
        }

        /// <summary>
        /// Sets played so far; when AddSetHistoryEntry runs it already includes the set just won,
        /// e.g. 1–1 followed by a win records set 3.
        /// </summary>
        public int CurrentSetNumber { get { return PointsInfo.TeamDownSets + PointsInfo.TeamUpSets; } }

        private void AddSetHistoryEntry(bool teamUpWon)
        {
            int winTeamId = teamUpWon ? _gameRules.TeamUp.TeamId : _gameRules.TeamDown.TeamId;
            int winTeamPoint = teamUpWon ? PointsInfo.TeamUpPoints : PointsInfo.TeamDownPoints;
            int loseTeamPoint = teamUpWon ? PointsInfo.TeamDownPoints : PointsInfo.TeamUpPoints;
            var entry = new GameRulesSetHistoryEntry(CurrentSetNumber, winTeamPoint, loseTeamPoint, winTeamId);
            PointsInfo.SetsHistory.Add(entry);
        }

        public bool CheckMatchShouldEnd()
        {
            // E.g. MaxSets 3 ends the match as soon as either side has 3 sets.
            return PointsInfo.TeamDownSets == PointsInfo.MaxSets || PointsInfo.TeamUpSets == PointsInfo.MaxSets;
        }

        private int GetMaxPointsInCurrentSet()
        {
            return IsTieBreak()
                ? PointsInfo.MaxPointsInTieBreak
                : PointsInfo.MaxPointsInSet;
        }

        public bool IsTieBreak()
        {
            // E.g. with MaxSets 3 the set played at 2–2 is the tie-break.
            return PointsInfo.TeamUpSets == PointsInfo.MaxSets - 1 && PointsInfo.TeamDownSets == PointsInfo.MaxSets - 1;
        }

        public bool CheckSetShouldEnd()
        {
            // With a 25-point set, 25–23 ends it, 25–24 does not, and 27–25 does.
            return Math.Abs(PointsInfo.TeamUpPoints - PointsInfo.TeamDownPoints) >= 2 &&
                (PointsInfo.TeamDownPoints >= GetMaxPointsInCurrentSet() || PointsInfo.TeamUpPoints >= GetMaxPointsInCurrentSet());
        }

        public bool IsSetPoint()
        {
            int maxPointsInCurrentSet = GetMaxPointsInCurrentSet();
            // With a 25-point set, Up at 24 returns true whatever Down has; Down at 24 with Up at
            // 23 returns true, with Up at 22 false.
            return PointsInfo.TeamUpPoints >= maxPointsInCurrentSet - 1 ||
              (PointsInfo.TeamDownPoints >= maxPointsInCurrentSet - 1 && Math.Abs(PointsInfo.TeamDownPoints - PointsInfo.TeamUpPoints) == 1);
        }

        public bool IsMatchPoint()
        {
            // True when either side holds exactly two sets and IsSetPoint holds.
            return (PointsInfo.TeamUpSets == 2 || PointsInfo.TeamDownSets == 2) && IsSetPoint();
        }

        #region debug feature
        /// <summary>
        /// Down receives playerSetsWin sets and Up receives opponentSetsWin sets, the losing side's
        /// entries written first, or Down's on a tie. The winner scores the set maximum, or the
        /// tie-break maximum when the totals add to five. The last scorer becomes the winner, or Up
        /// on a tie.
        /// </summary>
        public void DebugFinishMatch(int playerSetsWin, int opponentSetsWin)
        {
            if (opponentSetsWin < playerSetsWin)
            {
                for (int i = 0; i < opponentSetsWin; i++)
                {
                    PointsInfo.TeamUpPoints = PointsInfo.MaxPointsInSet;
                    // The loser's score comes from Range(0, MaxPointsInSet - 2).
                    PointsInfo.TeamDownPoints = CollectionsExtension.Random.Range(0, PointsInfo.MaxPointsInSet - 2);
                    PointsInfo.TeamUpSets++;
                    AddSetHistoryEntry(true);
                }
            }
            else
            {
                for (int i = 0; i < playerSetsWin; i++)
                {
                    PointsInfo.TeamDownPoints = PointsInfo.MaxPointsInSet;
                    PointsInfo.TeamUpPoints = CollectionsExtension.Random.Range(0, PointsInfo.MaxPointsInSet - 2);
                    PointsInfo.TeamDownSets++;
                    AddSetHistoryEntry(false);
                }
            }
            if (playerSetsWin > opponentSetsWin)
            {
                for (int i = 0; i < playerSetsWin; i++)
                {
                    int maxPoints = playerSetsWin + opponentSetsWin == 5
                        ? PointsInfo.MaxPointsInTieBreak
                        : PointsInfo.MaxPointsInSet;

                    PointsInfo.TeamDownPoints = maxPoints;
                    PointsInfo.TeamUpPoints = CollectionsExtension.Random.Range(0, maxPoints - 2);
                    PointsInfo.TeamDownSets++;
                    AddSetHistoryEntry(false);
                }
                PointsInfo.LastScoredPointTeamId = _gameRules.TeamDown.TeamId;
            }
            else
            {
                for (int i = 0; i < opponentSetsWin; i++)
                {
                    int maxPoints = playerSetsWin + opponentSetsWin == 5
                        ? PointsInfo.MaxPointsInTieBreak
                        : PointsInfo.MaxPointsInSet;

                    PointsInfo.TeamUpPoints = maxPoints;
                    PointsInfo.TeamDownPoints = CollectionsExtension.Random.Range(0, maxPoints - 2);
                    PointsInfo.TeamUpSets++;
                    AddSetHistoryEntry(true);
                }
                PointsInfo.LastScoredPointTeamId = _gameRules.TeamUp.TeamId;
            }

            // Published directly, without the one-second delay used by CommitSetPointToTeam.
            CoreGameEventsManager.Publish(this, new TeamWonMatchPreviousEvent(this));
        }

        #endregion

        #region dispose

        ~GameRulesPoints()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
            // The explicit multiplayer subscription from Init is removed separately.
            if (IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<TeamScoredSetRequestEvent>(OnTeamScoredSetRequestEvent);
            }
        }

        /// <summary>
        /// Wraps a publish as a one-step coroutine so the queue's delayed methods can schedule it;
        /// the event fires when the coroutine is first advanced.
        /// </summary>
        IEnumerator Publish<T>(T e) where T : CoreGameEvent
        {
            CoreGameEventsManager.Publish(this, e);
            yield return null;
        }
        #endregion

    }
}
