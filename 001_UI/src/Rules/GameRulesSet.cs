/*
 * Chooses which team serves when a set begins, whether at game start, after a load, or after a set
 * is scored. Play may resume from a saved serving team when OnSetServingTeamId is not -1.
 * Otherwise a serving team is picked: at random in sets 0 and 4, and in other sets the team that
 * did not start the previous one. In single player the choice is applied at once. In multiplayer,
 * only the client where ClientCache.AmIDown is true sends a SetServeTeam request over TCP, and the
 * choice is applied when SetServeTeamRequestEvent arrives. Applying it writes the team id into the
 * point-tracking fields and hands off to GameRulesServing.CheckTeamsAndPrepareForServing.
 */
using System;
using ClientNetworkLayer.Logic;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;
using Random = Core.Collections.CollectionsExtension.Random;

namespace Rules
{
    [CoreRegister]
    public class GameRulesSet : IGameRules, IDisposable
    {
        public bool IsMultiplayer { get; private set; }

        private GameRules _gameRules;

        public void Init(GameRules rules, bool isMultiplayer)
        {
            IsMultiplayer = isMultiplayer;
            _gameRules = rules;

            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);

            if (isMultiplayer)
            {
                // In multiplayer, the serving team is applied only from this event.
                CoreGameEventsManager.Subscribe<SetServeTeamRequestEvent>(OnSetServeTeamRequestEvent);
            }
        }

        private void OnSetServeTeamRequestEvent(object sender, EventArgs arg)
        {
            // The cast assumes the argument is a SetServeTeamRequestEvent.
            SetServeTeam(((SetServeTeamRequestEvent) arg).TeamId);
        }
        
        [CoreRegisterEventHandler(typeof(GameIsReadyEvent))]
        private void OnGameIsReadyEvent(object sender, EventArgs arg)
        {
            CheckIfLoadFromState();
        }

        [CoreRegisterEventHandler(typeof(GameLoadedEvent))]
        private void OnGameLoadedEvent(object sender, EventArgs arg)
        {
            // Unsubscribes on the first call, so a load is handled once. In GamePrepare no serving
            // team is chosen here.
            CoreGameEventsManager.Unsubscribe<GameLoadedEvent>(OnGameLoadedEvent);

            if(_gameRules.GameState == GameState.GamePrepare)
                return;
            
            CheckIfLoadFromState();
        }

        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayAfterScoredSetEvent))]
        private void OnTeamReadyForNextPlayAfterScoredSetEvent(object sender, EventArgs arg)
        {
            // After a set ends, a new first server is chosen only if the match continues.
            if (!_gameRules.PointRules.CheckMatchShouldEnd())
            {
                if(IsMultiplayer)
                    SetServeTeamMulti();
                else
                {
                    SetServeTeamSinglePlayer();
                }
            }
        }

        private void CheckIfLoadFromState()
        {
            // While the scored-point event still needs resending, no serving team is chosen.
            if (!_gameRules.PointRules.PointsInfo.ScoredPointEvent.IsNeedToResentEvent())
            {
                // A value of -1 means no set-opening server has been recorded yet.
                if (_gameRules.PointRules.PointsInfo.OnSetServingTeamId == -1)
                {
                    if(IsMultiplayer)
                        SetServeTeamMulti();
                    else
                    {
                        SetServeTeamSinglePlayer();
                    }
                }
                else
                {
                    SetServeTeamFromSavedState();
                }
            }
        }

        private void SetServeTeamFromSavedState()
        {
            // Resumes from LastServingTeamId, not OnSetServingTeamId.
            TeamScript teamScript = _gameRules.GetTeam(_gameRules.PointRules.PointsInfo.LastServingTeamId);
            _gameRules.GameState = teamScript.IsTeamUp ? GameState.Serving_TeamUp : GameState.Serving_TeamDown;

            _gameRules.RulesInfo.LastBallTouchTeamId = _gameRules.PointRules.PointsInfo.LastServingTeamId;

            _gameRules.GameRulesServing.CheckTeamsAndPrepareForServing();
        }

        private void SetServeTeamMulti()
        {
            // Other clients do nothing here and wait for the request event.
            if (!ClientCache.AmIDown)
                return;

            CoreLogger.Log(this, "SetServeTeamMulti", LogLevel.EditorInfo);

            int servingTeamId = GetServingTeamId(UnityEngine.Random.Range(0, 1f));
            _gameRules.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.SetServeTeam,
                ZeroFormatterSerializer.Serialize(new SetServeTeamRequest(servingTeamId))));
        }

        private void SetServeTeamSinglePlayer()
        {
            int servingTeamId = GetServingTeamId(Random.Range(0, 1f));
            SetServeTeam(servingTeamId);
        }

        private int GetServingTeamId(float random)
        {
            int currentSetNumber = _gameRules.PointRules.CurrentSetNumber;
            // In sets 0 and 4, a draw of 0.7 gives TeamUp while 0.5 gives TeamDown. Other sets
            // return the team that did not open the previous set, for example TeamDown if TeamUp
            // opened it.
            if (currentSetNumber == 0 || currentSetNumber == 4)
            {
                if (random > 0.5f)
                {
                    return _gameRules.TeamUp.TeamId;
                }

                return _gameRules.TeamDown.TeamId;
            }
            else
            {
                return _gameRules.GetOtherTeamId(_gameRules.PointRules.PointsInfo.OnSetServingTeamId);
            }
        }

        private void SetServeTeam(int teamId)
        {
            CoreLogger.Log(this, "SetServeTeam: " + teamId, LogLevel.EditorInfo);
            // The serving state is set here, so CheckTeamsAndPrepareForServing keeps it instead of
            // deriving it from the last scorer.
            _gameRules.GameState = _gameRules.IsTeamUp(teamId) ? GameState.Serving_TeamUp : GameState.Serving_TeamDown;

            _gameRules.RulesInfo.LastBallTouchTeamId = teamId;
            _gameRules.PointRules.PointsInfo.TeamScoredPointBeforeCurrent = teamId;
            _gameRules.PointRules.PointsInfo.LastScoredPointTeamId = teamId;
            // This is the value GetServingTeamId alternates from in the next set.
            _gameRules.PointRules.PointsInfo.OnSetServingTeamId = teamId;
            _gameRules.PointRules.PointsInfo.LastServingTeamId = teamId;

            _gameRules.GameRulesServing.CheckTeamsAndPrepareForServing();
        }
        
        ~GameRulesSet()
        {
            Dispose();
        }

        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);

            // Matches Init, which subscribes only in multiplayer.
            if (IsMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<SetServeTeamRequestEvent>(OnSetServeTeamRequestEvent);
            }
        }
    }
}
