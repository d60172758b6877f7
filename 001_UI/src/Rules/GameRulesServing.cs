/*
 * Runs the serve phase of each rally. When a team is ready for the next play, it resets the ball,
 * chooses the serving side from the team that last scored unless a serving state is already set,
 * records the receiving team as the last ball toucher and enables the judge. It then subscribes to
 * the positions event and publishes a prepare-positions event for the serving team. Once both
 * teams report being on serving positions, it starts that team's serve. It then waits for the
 * serving contender's serve touch and publishes TeamServedBallEvent. Init must run first, since
 * every handler reads the GameRules it stores.
 */
using ClientNetworkLayer.Logic;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using System;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Rules
{
    [CoreRegister]
    public class GameRulesServing : IGameRules, IDisposable
    {
        [SerializeField] private NetScript _netScript;

        public bool IsMultiplayer { get; private set; }

        /// <summary>
        /// Assigned only in Init; every method below dereferences it.
        /// </summary>
        private GameRules _gameRules;
        /// <summary>
        /// The contender expected to serve, stored by WaitForEventPlayerServing and compared
        /// against each touch event.
        /// </summary>
        private ContenderScript _contenderScript;
        private readonly OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        public GameRulesServing(OutgoingClientRequestsQueue outgoingClientRequestsQueue)
        {
            _outgoingClientRequestsQueue = outgoingClientRequestsQueue;
        }

        public void Init(GameRules rules, bool isMultiplayer)
        {
            IsMultiplayer = isMultiplayer;
            _gameRules = rules;

            // Hooks up attribute-marked handlers such as OnTeamReadyForNextPlayEvent; Dispose
            // undoes this.
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
        }

        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayEvent))]
        private void OnTeamReadyForNextPlayEvent(object sender, EventArgs arg)
        {
            CheckTeamsAndPrepareForServing();
        }

        public void CheckTeamsAndPrepareForServing()
        {
            BallScript.Instance.ResetBallPosition();

            _gameRules.TeamDown.Celebration.Info.PlayersReady = false;
            _gameRules.TeamUp.Celebration.Info.PlayersReady = false;

            // A serving state set beforehand, for example by GameRulesSet.SetServeTeam, is kept as
            // is. Otherwise the last scorer serves: if LastScoredPointTeamId is TeamUp's id, the
            // ball goes to z 9 and the state becomes Serving_TeamUp.
            if (_gameRules.GameState != GameState.Serving_TeamDown && _gameRules.GameState != GameState.Serving_TeamUp)
            {
                if (_gameRules.IsTeamUp(_gameRules.PointRules.PointsInfo.LastScoredPointTeamId))
                {
                    SetCorrectBallPosition(true);
                    _gameRules.GameState = GameState.Serving_TeamUp;
                }
                else
                {
                    SetCorrectBallPosition(false);
                    _gameRules.GameState = GameState.Serving_TeamDown;
                }
            }

            // The receiving team counts as the last toucher. Serving_TeamDown gives TeamUp's id,
            // and any other state gives TeamDown's id.
            _gameRules.RulesInfo.LastBallTouchTeamId =
                _gameRules.GameState == GameState.Serving_TeamDown
                    ? _gameRules.TeamUp.TeamId
                    : _gameRules.TeamDown.TeamId;

            _gameRules.Judge.JudgeInfo.JudgeEnabled = true;

            PreapareTeamsForServing();
        }

        public void PreapareTeamsForServing()
        {
            CoreLogger.Log(this, "PreapareTeamsForServing: " + _gameRules.GameState,
                LogLevel.EditorInfo);

            // The handler is subscribed before the prepare event is published, so a positions
            // event raised in response is not missed. In a non-serving state only the subscription
            // is made.
            CoreGameEventsManager.Subscribe<GameServingOnPositionsEvent>(OnGameServingOnPositionsEvent);

            if (_gameRules.GameState == GameState.Serving_TeamDown)
            {
                _gameRules.PointRules.PointsInfo.LastServingTeamId = _gameRules.TeamDown.TeamId;
                SetDataForServing();
                CoreGameEventsManager.Publish(this,
                    new GameServingPreparePositionsEvent(_gameRules.TeamDown.TeamId));
            }
            else if (_gameRules.GameState == GameState.Serving_TeamUp)
            {
                _gameRules.PointRules.PointsInfo.LastServingTeamId = _gameRules.TeamUp.TeamId;
                SetDataForServing();
                CoreGameEventsManager.Publish(this,
                    new GameServingPreparePositionsEvent(_gameRules.TeamUp.TeamId));
            }
        }

        private void SetCorrectBallPosition(bool servingTeamUp)
        {
            // TeamUp serves from z 9 and TeamDown from z -9; x and y stay at 0 and -30.
            BallScript.Instance.transform.position = new Vector3(0, -30, servingTeamUp ? 9 : -9);
        }

        private void SetDataForServing()
        {
            CoreGameEventsManager.Publish(this, new SetServeHeightEvent(1.4f));

            // Both touch counts restart at zero for the new rally.
            _gameRules.RulesInfo.TeamUpTouchCount = 0;
            _gameRules.RulesInfo.TeamDownTouchCount = 0;
        }

        private void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
        {
            // The positions event may arrive several times. Serving starts only once both teams
            // are placed, and the check then unsubscribes, so it starts once.
            if (CheckTeamsOnServingPositions())
            {
                if (_gameRules.GameState == GameState.Serving_TeamDown)
                {
                    // The touch listener is armed and LastContenderTouchedBall is cleared before
                    // StartServing, so the serve touch itself is caught.
                    WaitForEventPlayerServing(_gameRules.TeamDown.ServePositions.ServingContender);
                    _gameRules.TeamDown.GamePlayController.Serve.StartServing(_gameRules.TeamDown.GamePlayController,
                        _gameRules.TeamDown.ServePositions.ServingContender);
                }
                else if (_gameRules.GameState == GameState.Serving_TeamUp)
                {
                    WaitForEventPlayerServing(_gameRules.TeamUp.ServePositions.ServingContender);
                    _gameRules.TeamUp.GamePlayController.Serve.StartServing(_gameRules.TeamUp.GamePlayController,
                        _gameRules.TeamUp.ServePositions.ServingContender);
                }
            }
        }

        private void WaitForEventPlayerServing(ContenderScript servingContender)
        {
            _contenderScript = servingContender;
            BallScript.Instance.LastContenderTouchedBall = null;

            CoreGameEventsManager.Subscribe<ContenderTouchBallEvent>(OnContenderTouchBallEvent);
        }

        private void OnContenderTouchBallEvent(object sender, EventArgs arg)
        {
            // Touches before the game is ready for play are ignored, and the subscription stays in
            // place.
            if (!_gameRules.IsGameReadyForPlay)
            {
                return;
            }
            ContenderTouchBallEvent contenderTouchBallEvent = arg as ContenderTouchBallEvent;
            // Only a Serve touch by the stored contender ends the wait. Unsubscribing before
            // publishing keeps TeamServedBallEvent to one per serve.
            if (contenderTouchBallEvent.Contender == _contenderScript &&
                contenderTouchBallEvent.TouchBallInfo.TouchType == Touches.TouchType.Serve)
            {
                CoreGameEventsManager.Unsubscribe<ContenderTouchBallEvent>(OnContenderTouchBallEvent);

                CoreGameEventsManager.Publish(this,
                    new TeamServedBallEvent(contenderTouchBallEvent.Contender, this));
            }
        }

        private bool CheckTeamsOnServingPositions()
        {
            if (_gameRules.TeamDown.ServePositions.IsTeamOnServingPositions &&
                _gameRules.TeamUp.ServePositions.IsTeamOnServingPositions)
            {
                CoreGameEventsManager.Unsubscribe<GameServingOnPositionsEvent>(OnGameServingOnPositionsEvent);
                return true;
            }

            return false;
        }
        ~GameRulesServing()
        {
            Dispose();
        }
        /// <summary>
        /// Removes the attribute handlers and both manual subscriptions; the finalizer calls this
        /// too.
        /// </summary>
        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
            CoreGameEventsManager.Unsubscribe<GameServingOnPositionsEvent>(OnGameServingOnPositionsEvent);
            CoreGameEventsManager.Unsubscribe<ContenderTouchBallEvent>(OnContenderTouchBallEvent);
        }
    }
}
