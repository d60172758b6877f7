/*
 * Moves one team's players into serve or receive positions before each rally and reports when they
 * have all arrived. A prepare-positions trigger reaches OnGameServingPreparePositionsEventInternal
 * in one of two ways: directly in single player, or in multiplayer after our team's instance sends
 * a request to the server and the matching request event comes back. The serving side puts its
 * chosen server on the serving layout, and the other side takes the defend-serve layout.
 * MoveContenderToPosition records how many players it sends off, and each arrival callback raises
 * a confirmation count. When the count reaches that target, a GameServingOnPositionsEvent is
 * published after a short delay.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using System;
using System.Linq;
using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// Only one instance per team.
    /// </summary>
    public class TeamServePositions : CoreBehaviour
    {
        #region Dependency Injection Fields

        /// <summary>
        /// Injected and read only on the multiplayer paths, where requests are queued over TCP.
        /// </summary>
        [CoreInject]
        // we use it in multiplayer only.
        private ClientNetworkLayer.Logic.OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        /// <summary>
        /// Read only by the R key handler in Update.
        /// </summary>
        [CoreInject]
        private Rules.GameRules _gameRules;

        #endregion Dependency Injection Fields

        #region Editor public fields

        /// <summary>
        /// Chooses between local handling and the server round trip, and also decides whether
        /// OnAwake subscribes to the server request events.
        /// </summary>
        [SerializeField]
        private bool _isMultiplayer;

        /// <summary>
        /// Sent unchanged inside the prepare-positions request.
        /// </summary>
        [SerializeField]
        private bool _isTeamDown;

        #endregion Editor public fields

        #region Public fields

        /// <summary>
        /// Set by every prepare-positions pass: true when the serving team id matches this team. It
        /// is also passed to the arrow drawer on each arrival.
        /// </summary>
        public bool IsServingTeam { get; private set; }

        /// <summary>
        /// Set only on the serving side, either from the current position set or from a contender
        /// id received from the server. A receiving pass leaves it unchanged.
        /// </summary>
        public ContenderScript ServingContender { get; private set; }

        /// <summary>
        /// Validate if team is on the positions and after that we can go to the serving team.
        /// it will serve to fill general data like lSum rSum etc..
        /// </summary>
        public bool IsTeamOnServingPositions
        {
            get
            {
                // Both counters start at 0, so this is true before the first move. Example: with
                // five filled slots the target is 5, and it turns true on the fifth arrival.
                return _contendersCountEvents == _contendersEventsConfirmed;
            }
        }

        #endregion Public fields

        #region Private fields

        /// <summary>
        /// Assigned by OnInit and read by every positioning method, so OnInit must run before any
        /// prepare event arrives.
        /// </summary>
        private TeamScript _team;

        /// <summary>
        /// Number of arrivals expected for the current move. MoveContenderToPosition recomputes it
        /// on every move.
        /// </summary>
        private int _contendersCountEvents;

        /// <summary>
        /// Arrivals counted since the last move. The server confirmation path jumps it straight to
        /// the target.
        /// </summary>
        private int _contendersEventsConfirmed;

        #endregion Private fields

        #region Public Methods

        public void OnInit(TeamScript team)
        {
            _team = team;
        }

        #endregion Public Methods

        #region Overridden Methods

        protected override void OnAwake()
        {
            base.OnAwake();
            if (_isMultiplayer)
            {
                // These three server request events drive the multiplayer flow, and BeforeDispose
                // releases them under the same flag.
                CoreGameEventsManager.Subscribe<GameServingPreparePositionsRequestEvent>(OnGameServingPreparePositionsRequestEvent);
                CoreGameEventsManager.Subscribe<GameServingOnPositionsRequestEvent>(OnGameServingOnPositionsRequestEvent);
                CoreGameEventsManager.Subscribe<SetServingContenderRequestEvent>(OnSetServingContenderRequestEvent);
            }
        }

        #endregion Overridden Methods

        #region Designed Actions Methods

        #region network events.

        private void OnGameServingPreparePositionsRequestEvent(object sender, EventArgs arg)
        {
            GameServingPreparePositionsRequestEvent positionsEvent = arg as GameServingPreparePositionsRequestEvent;
            // Server reply path: applies the serving team id without sending anything back.
            OnGameServingPreparePositionsEventInternal(positionsEvent.ServingTeamId);
        }

        /// <summary>
        /// Local trigger. In multiplayer, only our team's instance forwards it to the server and
        /// nothing moves until the reply. In single player, positions are applied at once.
        /// </summary>
        [CoreRegisterEventHandler(typeof(Match.InGameEvents.GameServingPreparePositionsEvent))]
        private void OnGameServingPreparePositionsEvent(object sender, EventArgs arg)
        {
            Match.InGameEvents.GameServingPreparePositionsEvent positionsEvent = arg as Match.InGameEvents.GameServingPreparePositionsEvent;

            CoreLogger.Log(this, $"OnGameServingPreparePositionsEvent", LogLevel.EditorInfo);
            if (_isMultiplayer)
            {
                // Both teams' instances receive the local event, so gating on IsOurTeam sends a
                // single request per prepare.
                if (_team.IsOurTeam)
                {
                    _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.GameServingPreparePositions,
                        ZeroFormatterSerializer.Serialize(new GameServingPreparePositionsRequest(positionsEvent.ServingTeamId, _isTeamDown))));
                }
            }
            else
            {
                OnGameServingPreparePositionsEventInternal(positionsEvent.ServingTeamId);
            }
        }

        private void OnGameServingPreparePositionsEventInternal(int teamId)
        {
            // Example: serving team id 2 makes team 2 place its server, while the same event makes
            // team 1 send its players to receive.
            if (teamId == _team.TeamId)
            {
                IsServingTeam = true;
                PositionContenderToServe();
            }
            else
            {
                IsServingTeam = false;
                PositionPlayersToReceiveServe();
            }
        }

        #endregion network events.

        /// <summary>
        /// Called when a new serve should be done.
        /// </summary>
        public void PositionPlayersToReceiveServe()
        {
            Vector3[] positions = _team.Positions.CurrentPositionSet.GetPositionsForTeamDefendServe();
            MoveContenderToPosition(positions);
        }

        /// <summary>
        /// In multi gameplay- we send an event to the server of set serving contender.
        /// </summary>
        private void PositionContenderToServe()
        {
            // The position set decides who serves. In multiplayer the local move starts first, and
            // then the chosen contender's id is queued to the server.
            ContenderScript contendersToServe = _team.Positions.CurrentPositionSet.GetServingContender();
            if (_isMultiplayer)
            {
                PositionContenderToServe(contendersToServe);

                _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.SetServingContender,
                    ZeroFormatterSerializer.Serialize(new SetServingContenderRequest(_team.TeamId, contendersToServe.ContenderInfo.Id))));
            }
            else
            {
                PositionContenderToServe(contendersToServe);
            }
        }

        private void PositionContenderToServe(ContenderScript contender)
        {
            // ServingContender is set before the move so it is already in place when arrivals and
            // the final event occur.
            Vector3[] positions = _team.Positions.CurrentPositionSet.GetPositionForServingTeam();
            ServingContender = contender;
            MoveContenderToPosition(positions);
        }

        private void OnSetServingContenderRequestEvent(object sender, EventArgs arg)
        {
            SetServingContenderRequestEvent requestEvent = arg as SetServingContenderRequestEvent;
            // Instances of the other team ignore this event. Here the contender is looked up by id
            // among all of the team's contenders.
            if (_team.TeamId == requestEvent.Request.TeamId)
            {
                ContenderScript contender = _team.Contenders.FirstOrDefault(c => c.ContenderInfo.Id == requestEvent.Request.ContenderId);
                PositionContenderToServe(contender);
            }
        }

        private void MoveContenderToPosition(Vector3[] positions)
        {
            // The target is the number of filled slots among the first six, the players moved
            // below.
            _contendersCountEvents = _team.CurrentlyPlayingPlayers == null ? 0 : _team.CurrentlyPlayingPlayers.Take(6).Count(c => c != null);
            _contendersEventsConfirmed = 0;
            // Walks six slots, skipping slots past the array end or holding null, which matches
            // how the target was counted. positions must have an entry for every filled index.
            for (int i = 0; i < 6; i++)
            {
                if (_team.CurrentlyPlayingPlayers != null && _team.CurrentlyPlayingPlayers.Length - 1 >= i)
                {
                    ContenderScript contender = _team.CurrentlyPlayingPlayers[i];
                    if (contender != null)
                    {
                        // Detaching first keeps one handler per contender even when a previous
                        // move never finished. It also means any callback raised during
                        // StopMovement is not counted.
                        contender.Movement.OnPlayerGotToPosition -= OnEventPlayerGotToPosition;
                        contender.Movement.StopMovement();
                        // The contender is cleared to move before the new target is issued.
                        contender.Movement.CantMove = false;
                        contender.Movement.OnPlayerGotToPosition += OnEventPlayerGotToPosition;
                        ContenderMovementType movementType;
                        // Contenders whose x is above 7 use the ContenderChange movement type; all
                        // others move normally.
                        if (contender.transform.position.x > 7)
                        {
                            movementType = ContenderMovementType.ContenderChange;
                        }
                        else
                        {
                            movementType = ContenderMovementType.Normal;
                        }

                        contender.Movement.MoveContenderToPosition(positions[i], movementType, true, false);
                    }
                }
            }
        }

        private void OnEventPlayerGotToPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            CoreLogger.Log(this, $"Contender {contender.ContenderInfo.Info.Name} OnEventPlayerGotToPosition.", LogLevel.EditorInfo);
            // The handler detaches itself, so each contender confirms once per move. An arrival
            // flagged as canceled is counted the same way.
            contender.Movement.OnPlayerGotToPosition -= OnEventPlayerGotToPosition;
            _contendersEventsConfirmed++;

            // Set an arrow and check if we can move to send an event, coroutine with delay, serve ball.
            contender.ContenderArrowDrawer.DrawArrowNextPosition(IsServingTeam);
            HandleTeamOnServingPositions();
        }

        private void HandleTeamOnServingPositions()
        {
            if (IsTeamOnServingPositions)
            {
                // Runs 0.7 seconds after the last arrival. In multiplayer it also tells the server
                // the team is placed; in both modes it publishes the local event.
                StartCoroutine(InvokeWithDelayCoroutine(() =>
                {
                    if (_isMultiplayer)
                    {
                        OnEventPlayerGoToPositionFinalizeMulti();
                    }
                    Publish(new Match.InGameEvents.GameServingOnPositionsEvent(_team, this));
                }, 0.7f));
            }
        }

        #region Multi - Event Single Player GOT TO POSITION after delay.

        private void OnGameServingOnPositionsRequestEvent(object sender, EventArgs arg)
        {
            GameServingOnPositionsRequestEvent serveEvent = arg as GameServingOnPositionsRequestEvent;

            // Server confirmation for this team. Forcing the confirmed count up to the target
            // makes IsTeamOnServingPositions true even if local arrivals are still pending.
            if (serveEvent.Request.TeamId == _team.TeamId)
            {
                // We set this & just invoke the game serving position event.
                _contendersEventsConfirmed = _contendersCountEvents;
                Publish(new Match.InGameEvents.GameServingOnPositionsEvent(_team, this));
            }
        }

        /// <summary>
        /// Used when all the players symbolize as they are placed on the positions.
        /// Needs to be invoke when we wanna serve.
        /// </summary>
        private void OnEventPlayerGoToPositionFinalizeMulti()
        {
            // Tells the server, by team id, that this team has reached its positions.
            _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.GameServingOnPositions,
                ZeroFormatterSerializer.Serialize(new GameServingOnPositionsRequest(_team.TeamId))));
        }

        #endregion Multi - Event Single Player GOT TO POSITION after delay.

        #endregion Designed Actions Methods

        #region MONO Methods

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            if (_isMultiplayer)
            {
                // Mirrors the subscriptions made in OnAwake under the same flag.
                CoreGameEventsManager.Unsubscribe<GameServingPreparePositionsRequestEvent>(OnGameServingPreparePositionsRequestEvent);
                CoreGameEventsManager.Unsubscribe<GameServingOnPositionsRequestEvent>(OnGameServingOnPositionsRequestEvent);
                CoreGameEventsManager.Unsubscribe<SetServingContenderRequestEvent>(OnSetServingContenderRequestEvent);
            }
        }

        private void Update()
        {
            // Pressing R calls the game rules' serving preparation directly.
            if (Input.GetKeyDown(KeyCode.R))
            {
                _gameRules.GameRulesServing.PreapareTeamsForServing();
            }
        }

        #endregion MONO Methods
    }
}
