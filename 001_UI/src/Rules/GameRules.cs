/*
 * Coordinates a volleyball match's shared rule state. Init stores both teams, loads the saved
 * match record and calls Init on the sub-rule components. It then waits until both teams report
 * that they are initiated, then marks the game loaded and announces it on the core event bus. In
 * single player that happens at once. In multiplayer it first sends a ContendersInitiated request
 * over TCP and waits for BothPlayersInitiatedRequestEvent. While the match runs, registered
 * handlers track pause flags and per-team touch counts in RulesInfo. The CompetitionType
 * extensions map each competition to localization tags, image names and display flags.
 */
using System;
using Achievements;
using Autofac;
using CameraUtils;
using ClientNetworkLayer.Logic;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Core.Reflection;
using Development.Logging;
using Legacy.TeamsAndContenders;
using Match.InGameEvents;
using Saveable;
using Touches;
using UI;
using UnityEngine;
using UnityEngine.UI;
using VolleyballChampionshipsMultiCommonTypes;
using static Saveable.GameSaver;

namespace Rules
{
    /// <summary>
    /// Its CoreRegisterEventHandler methods only start receiving events after Init calls
    /// SubscribeMyEventHandlers. ClearSubscription, Dispose and the finalizer remove them again.
    /// </summary>
    [CoreRegister]
    public class GameRules: IUnsubsciber, IDisposable
    {
        /// <summary>
        /// Normal and tutorial pauses are tracked separately, so resuming one does not cancel the
        /// other. Example: a tutorial pause, then a normal pause, then GameResumedEvent still
        /// leaves IsPaused true until GameResumedTutorialEvent arrives.
        /// </summary>
        public bool IsPaused => _gamePausedNormal || _gamePausedTutorial;

        /// <summary>
        /// Written by InitIGameRules from Init's argument. It decides whether OnTeamsInited waits
        /// for the server and whether Dispose removes the multiplayer subscription.
        /// </summary>
        public bool IsMultiplayer;
        /// <summary>
        /// Stays false until LoadGameStateAfterTeamInitiated. While false, GameStateSetterInternal
        /// changes the state without publishing GameStateChangedEvent.
        /// </summary>
        public bool GameLoaded { get; private set; }

        /// <summary>
        /// Read and written only by the obsolete OnTeamsInitiatedMultiplayer. Both flags must be
        /// true before loading continues there.
        /// </summary>
        private bool _multiplayerBottomPlayerMatchLoaded;
        private bool _multiplayerTopPlayerMatchLoaded;
        private bool _gamePausedNormal;
        private bool _gamePausedTutorial;

        /// <summary>
        /// Assigned in Init. IsTeamUp, GetTeam, GetOtherTeam and LastScoredPointTeam dereference
        /// both teams, so they need Init to have run.
        /// </summary>
        public TeamScript TeamUp { get; private set; }

        public TeamScript TeamDown { get; private set; }

        private readonly GameSaveManager _gameSaveManager;
        private readonly TeamsDataManager _teamsDataManager;
        private readonly AchievementsManager _achievementsManager;
        
        /// <summary>
        /// These sub-rule objects arrive through the constructor. InitIGameRules passes this
        /// instance to each field the reflection helper reports as assignable to IGameRules.
        /// </summary>
        public readonly GameRulesPoints PointRules;
        public readonly GameRulesContendersChanges ContenderChanges;
        public readonly GameRulesChallenge GameRulesChallenge;
        public readonly GameRulesServing GameRulesServing;
        public readonly GameRulesMotivationTalkController MotivationTalk;
        public readonly Coach.GameRulesCoachTimeController CoachTimeController;
        public readonly GameRulesSet RulesSet;
        private readonly OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        /// <summary>
        /// Reads through SavedGame. After a successful LoadGameState this is the same GameRulesInfo
        /// object that RulesInfo points to, so it agrees with GetValuesForCurrentDifficulty.
        /// </summary>
        public TeamsAndContenders.Single.DifficultyLevel DifficultyLevel => SavedGame.Value.GameRulesInfo.DifficultyLevel;

        /// <summary>
        /// Points at the GameRulesInfo object inside the saved match record. Changes to game state
        /// and touch counts therefore land in that record's object.
        /// </summary>
        public GameRulesInfo RulesInfo;

        /// <summary>
        /// Any id other than TeamDown's maps to TeamUp, including an id no team has. Example:
        /// TeamUp 1, TeamDown 2 and a stored id of 0 gives TeamUp.
        /// </summary>
        public TeamScript LastScoredPointTeam => PointRules.PointsInfo.LastScoredPointTeamId != TeamDown.TeamId ? TeamUp : TeamDown;

        public readonly GameRulesJudge Judge;

        /// <summary>
        /// Only stores the dependencies. The teams, save data and sub-rules are set up later by
        /// Init.
        /// </summary>
        public GameRules(GameSaveManager gameSaveManager, TeamsDataManager teamsDataManager, GameRulesPoints pointRules, GameRulesContendersChanges changes, GameRulesChallenge gameRulesChallenge, GameRulesServing gameRulesServing, GameRulesMotivationTalkController gameRulesMotivationTalkController, Coach.GameRulesCoachTimeController coachTimeController, AchievementsManager achievementsManager, GameRulesSet rulesSet, GameRulesJudge gameRulesJudge, OutgoingClientRequestsQueue outgoingClientRequestsQueue)
        {
            GameRulesServing = gameRulesServing;
            GameRulesChallenge = gameRulesChallenge;
            _gameSaveManager = gameSaveManager;
            _teamsDataManager = teamsDataManager;
            _achievementsManager = achievementsManager;
            ContenderChanges = changes;
            PointRules = pointRules;
            CoachTimeController = coachTimeController;
            MotivationTalk = gameRulesMotivationTalkController;
            RulesSet = rulesSet;
            Judge = gameRulesJudge;
            _outgoingClientRequestsQueue = outgoingClientRequestsQueue;
        }

        /// <summary>
        /// Thin pass-through to the shared outgoing queue. The caller chooses TCP when delivery
        /// matters and UDP otherwise.
        /// </summary>
        public void EnqueueTcp(NetworkRequest request)
        {
            _outgoingClientRequestsQueue.EnqueueTcp(request);
        }

        public void EnqueueUdp(NetworkRequest request)
        {
            _outgoingClientRequestsQueue.EnqueueUdp(request);
        }

        #region Const Values

        #region Serve Values

        /// <summary>
        /// Each tuning group below has an unsuffixed value plus _NORMAL and _HARD variants. Nothing
        /// in this class reads them. All serve offsets are zero, so serve timing does not vary
        /// across these levels.
        /// </summary>
        public const float MAX_SERVE_ACTION_TIME_ADD = 0.0f;
        public const float MAX_SERVE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_SERVE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MAX_AI_SERVE_ACTION_TIME_ADD = 0.0f;
        public const float MAX_AI_SERVE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_AI_SERVE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MIN_SERVE_ACTION_TIME_ADD = 0.0f;
        public const float MIN_SERVE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_SERVE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MIN_AI_SERVE_ACTION_TIME_ADD = 0.0f;
        public const float MIN_AI_SERVE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_AI_SERVE_ACTION_TIME_ADD_HARD = 0.0f;

        #endregion

        #region Defend Values

        /// <summary>
        /// Defend offsets step down by 0.5 per level, 0.5 to 0.0 to -0.5, for both player and AI.
        /// </summary>
        public const float MAX_DEFEND_ACTION_TIME_ADD = 0.5f;
        public const float MAX_DEFEND_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_DEFEND_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MAX_AI_DEFEND_ACTION_TIME_ADD = 0.5f;
        public const float MAX_AI_DEFEND_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_AI_DEFEND_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MIN_DEFEND_ACTION_TIME_ADD = 0.5f;
        public const float MIN_DEFEND_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_DEFEND_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MIN_AI_DEFEND_ACTION_TIME_ADD = 0.5f;
        public const float MIN_AI_DEFEND_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_AI_DEFEND_ACTION_TIME_ADD_HARD = -0.5f;

        #endregion

        #region Pass Values

        /// <summary>
        /// Pass offsets follow the same 0.5-step pattern, except that MAX_AI_PASS_ACTION_TIME_ADD
        /// starts at 0.0 instead of 0.5.
        /// </summary>
        public const float MAX_PASS_ACTION_TIME_ADD = 0.5f;
        public const float MAX_PASS_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_PASS_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MAX_AI_PASS_ACTION_TIME_ADD = 0.0f;
        public const float MAX_AI_PASS_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_AI_PASS_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MIN_PASS_ACTION_TIME_ADD = 0.5f;
        public const float MIN_PASS_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_PASS_ACTION_TIME_ADD_HARD = -0.5f;
        public const float MIN_AI_PASS_ACTION_TIME_ADD = 0.5f;
        public const float MIN_AI_PASS_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_AI_PASS_ACTION_TIME_ADD_HARD = -0.5f;

        #endregion

        #region Strike Values

        public const float MAX_STRIKE_ACTION_TIME_ADD = 0.0f;
        public const float MAX_STRIKE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_STRIKE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MAX_AI_STRIKE_ACTION_TIME_ADD = 0.0f;
        public const float MAX_AI_STRIKE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MAX_AI_STRIKE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MIN_STRIKE_ACTION_TIME_ADD = 0.0f;
        public const float MIN_STRIKE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_STRIKE_ACTION_TIME_ADD_HARD = 0.0f;
        public const float MIN_AI_STRIKE_ACTION_TIME_ADD = 0.0f;
        public const float MIN_AI_STRIKE_ACTION_TIME_ADD_NORMAL = 0.0f;
        public const float MIN_AI_STRIKE_ACTION_TIME_ADD_HARD = 0.0f;

        #endregion

        #region AI

        /// <summary>
        /// The defend-ball chance shrinks from 0.02 to 0.01 to 0.0. Pass and strike min-to-max
        /// additions shrink from 2.0 to 1.0 to 0.0.
        /// </summary>
        public const float AI_CHANCES_DEFEND_BALL = 0.02f;
        public const float AI_CHANCES_DEFEND_BALL_NORMAL = 0.01f;
        public const float AI_CHANCES_DEFEND_BALL_HARD = 0.0f;
        public const float AI_DEFEND_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 0.0f;
        public const float AI_DEFEND_TIME_FROM_MIN_TO_MAX_ADD_VALUE_NORMAL = 0.0f;
        public const float AI_DEFEND_TIME_FROM_MIN_TO_MAX_ADD_VALUE_HARD = 0.0f;
        public const float AI_PASS_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 2.0f;
        public const float AI_PASS_TIME_FROM_MIN_TO_MAX_ADD_VALUE_NORMAL = 1.0f;
        public const float AI_PASS_TIME_FROM_MIN_TO_MAX_ADD_VALUE_HARD = 0.0f;
        public const float AI_STRIKE_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 2.0f;
        public const float AI_STRIKE_TIME_FROM_MIN_TO_MAX_ADD_VALUE_NORMAL = 1.0f;
        public const float AI_STRIKE_TIME_FROM_MIN_TO_MAX_ADD_VALUE_HARD = 0.0f;
        public const float AI_SERV_TIME_FROM_MIN_TO_MAX_ADD_VALUE = 0.0f;
        public const float AI_SERV_TIME_FROM_MIN_TO_MAX_ADD_VALUE_NORMAL = 0.0f;
        public const float AI_SERV_TIME_FROM_MIN_TO_MAX_ADD_VALUE_HARD = 0.0f;
        /// <summary>
        /// The force-progress values shrink across the three variants: 0.8, 0.65, 0.5.
        /// </summary>
        public const float FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN = 0.8f;
        public const float FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN_NORMAL = 0.65f;
        public const float FORCE_PROGRESS_TIME_FROM_MAX_TO_MIN_HARD = 0.5f;

        #endregion

        #region Block Jump Values

        /// <summary>
        /// Jump time is the same for all three variants. Stay-in-air time shrinks from 0.3 to 0.1.
        /// Land time is 0.2, then 0.4, then 0.2.
        /// </summary>
        public const float BLOCK_JUMP_TIME = 0.08f;
        public const float BLOCK_JUMP_TIME_NORMAL = 0.08f;
        public const float BLOCK_JUMP_TIME_HARD = 0.08f;
        public const float BLOCK_STAY_IN_AIR_TIME = 0.3f;
        public const float BLOCK_STAY_IN_AIR_TIME_NORMAL = 0.2f;
        public const float BLOCK_STAY_IN_AIR_TIME_HARD = 0.1f;
        public const float BLOCK_LAND_TIME = 0.2f;
        public const float BLOCK_LAND_TIME_NORMAL = 0.4f;
        public const float BLOCK_LAND_TIME_HARD = 0.2f;

        #endregion

        #region Stars values

        /// <summary>
        /// Per-star adjustments are signed. Attack and serve use -0.04, while defense run and block
        /// air time use positive values.
        /// </summary>
        public const float STAR_ATTACK_MODIFICATOR = -0.04f;
        public const float STAR_DEFENSE_RUN_MODIFICATOR = 0.1f;
        public const float STAR_SERVE_MODIFICATOR = -0.04f;
        public const float STAR_BLOCK_STAY_IN_AIR_MODIFICATOR = 0.02f;
        
        public const float BLOCK_COLLIDER_MAX_X_POS = 0.35f;
        public const float BLOCK_COLLIDER_MIN_X_POS = 0.15f;
        
        public const float MIN_PASS_SPEED_METERS_PER_SECOND_ONE_STAR = 4f;
        public const float MAX_PASS_SPEED_METERS_PER_SECOND_ONE_STAR = 9f;
        public const float PASS_SPEED_METERS_PER_SECOND_STAR_MODIFICATOR = 0.4f;

        /// <summary>
        /// The setup weights for blocking a swipe attack come in success, failure and mixed
        /// variants, each with its own per-star adjustment.
        /// </summary>
        public const float BLOCK_SWIPE_ATTACK_SETUP_SUCCESS = 0.3f;
        public const float BLOCK_SWIPE_ATTACK_SETUP_FAILURE = 0.1f;
        public const float BLOCK_SWIPE_ATTACK_SETUP_MIXED = 0.5f;
        public const float STAR_BLOCK_SWIPE_ATTACK_SETUP_SUCCESS = 0.1f;
        public const float STAR_BLOCK_SWIPE_ATTACK_SETUP_FAILURE = -0.02f;
        public const float STAR_BLOCK_SWIPE_ATTACK_SETUP_MIXED = 0.05f;

        /// <summary>
        /// These are whole numbers (50, 30, 10), unlike the 0-to-1 fractions used by
        /// AI_CHANCES_DEFEND_BALL.
        /// </summary>
        public const float AI_BASE_SWIPE_CHANCES = 50;
        public const float AI_BASE_SWIPE_CHANCES_NORMAL = 30;
        public const float AI_BASE_SWIPE_CHANCES_HARD = 10;

        #endregion

        #endregion

        #region Difficulty level values

        /// <summary>
        /// Public fields that nothing in this class assigns or reads.
        /// </summary>
        public TeamsAndContenders.Single.DifficultyLevel EasyValue;
        public TeamsAndContenders.Single.DifficultyLevel NormalValue;
        public TeamsAndContenders.Single.DifficultyLevel HardValue;

        #endregion

        #region IGameRulesFunction

        /// <summary>
        /// Reads RulesInfo directly, so it throws if LoadGameState has not yet assigned RulesInfo.
        /// </summary>
        public TeamsAndContenders.Single.DifficultyLevel GetValuesForCurrentDifficulty()
        {
            return RulesInfo.DifficultyLevel;
        }

        /// <summary>
        /// Set only by LoadGameState, to the save manager's current record.
        /// </summary>
        public GameSaver.SaveRecord<GameSaveMatchData> SavedGame { get; private set; }

        /// <summary>
        /// These three predicates go through GameState, so before RulesInfo exists they evaluate
        /// against GamePrepare.
        /// </summary>
        public bool IsGameReadyForPlay => GameState.IsGameReadyForPlay();

        public bool IsGameServing => GameState.IsGameServing();

        public bool IsGamePlaying => GameState.IsGamePlaying();

        /// <summary>
        /// The getter tolerates a null RulesInfo, but the setter dereferences it. Assigning the
        /// current value does nothing, which prevents duplicate GameStateChangedEvent messages.
        /// </summary>
        public GameState GameState
        {
            get => RulesInfo?.GameState ?? GameState.GamePrepare;
            set
            {
                if (value != RulesInfo.GameState)
                {
                    RulesInfo.GameState = value;
                    GameStateSetterInternal(value);
                }
            }
        }

        /// <summary>
        /// Also reached from OnSetGameStateRequestEvent, which skips the equality check. A request
        /// that repeats the current state still republishes once the game is loaded.
        /// </summary>
        private void GameStateSetterInternal(GameState value)
        {
            RulesInfo.GameState = value;
            if (GameLoaded)
            {
                CoreGameEventsManager.Publish(this, new GameStateChangedEvent(value));
            }
        }

        /// <summary>
        /// Every exception is logged and swallowed, so Init carries on after a failed load. In that
        /// case RulesInfo keeps whatever value it had before.
        /// </summary>
        public void LoadGameState()
        {
            try
            {
                // The null-conditional means a missing record and a record with no value both lead
                // to a default game state.
                if (_gameSaveManager.CurrentGame?.Value == null)
                    _gameSaveManager.CreateDefaultGameState();

                SavedGame = _gameSaveManager.CurrentGame;

                // Each saved team info is bound to its team data by id before RulesInfo is taken
                // from the record.
                var tmp = _teamsDataManager.GetTeam(SavedGame.Value.PlayerTeamInfo.Id);
                SavedGame.Value.PlayerTeamInfo.InitInGame(tmp);
                var tmp2 = _teamsDataManager.GetTeam(SavedGame.Value.OpponentTeamInfo.Id);
                SavedGame.Value.OpponentTeamInfo.InitInGame(tmp2);
                // Assigned last, so a failure in either team lookup leaves RulesInfo unchanged.
                RulesInfo = SavedGame.Value.GameRulesInfo;
            }
            catch (Exception ex)
            {
                CoreLogger.Log(this, "Exception occur during loading game state: " + ex, LogLevel.Error);
            }
        }

        /// <summary>
        /// Compares only against TeamUp, so any unknown id counts as not up.
        /// </summary>
        public bool IsTeamUp(int id) => TeamUp.TeamId == id;

        public int GetOtherTeamId(int id) => GetOtherTeam(id).TeamId;

        /// <summary>
        /// An id that is not TeamDown's returns TeamDown. Example: TeamUp 1, TeamDown 2 gives
        /// GetOtherTeam(1) = TeamDown, GetOtherTeam(2) = TeamUp, GetOtherTeam(7) = TeamDown.
        /// </summary>
        public TeamScript GetOtherTeam(int id) => TeamDown.TeamId != id ? TeamDown : TeamUp;

        /// <summary>
        /// An id that is not TeamUp's returns TeamDown, so an unknown id yields TeamDown here as
        /// well.
        /// </summary>
        public TeamScript GetTeam(int teamId) => TeamUp.TeamId != teamId ? TeamDown : TeamUp;

        #endregion
        
        /// <summary>
        /// Subscribes only to teams that are still initializing. If both are already done, it
        /// continues at once; otherwise the last team to finish triggers OnTeamsInited.
        /// </summary>
        private void InitTeams()
        {
            if (!TeamUp.TeamInitiated)
                TeamUp.OnTeamInitFinished += OnEventTeamsInitFinished;

            if (!TeamDown.TeamInitiated)
                TeamDown.OnTeamInitFinished += OnEventTeamsInitFinished;

            if (TeamUp.TeamInitiated && TeamDown.TeamInitiated)
                OnTeamsInited();
        }

        /// <summary>
        /// LoadGameState runs before InitIGameRules, so SavedGame and RulesInfo are already set
        /// when each sub-rule receives this instance. Handlers are registered only after InitTeams.
        /// In single player with both teams already initiated, GameLoadedEvent is therefore
        /// published before this object's own handlers are listening.
        /// </summary>
        public void Init(TeamScript teamUp, TeamScript teamDown, bool isMultiplayer)
        {
            _gamePausedNormal = false;
            _gamePausedTutorial = false;
            TeamUp = teamUp;
            TeamDown = teamDown;
            LoadGameState();
            InitIGameRules(isMultiplayer);
            InitTeams();
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
        }

        /// <summary>
        /// The team argument is ignored because OnTeamsInited rechecks both teams.
        /// </summary>
        private void OnEventTeamsInitFinished(TeamScript team)
        {
            OnTeamsInited();
        }

        private void OnTeamsInited()
        {
            // The first of two teams to finish fails this check, so loading continues only when
            // the second one completes. Both handlers are detached; removing a delegate that was
            // never added is a no-op for C# events.
            if (TeamDown.TeamInitiated && TeamUp.TeamInitiated)
            {
                TeamUp.OnTeamInitFinished -= OnEventTeamsInitFinished;
                TeamDown.OnTeamInitFinished -= OnEventTeamsInitFinished;

                CoreLogger.Log(this, "Zmienić coś po załadowaniu zespołów w wersji multi?", LogLevel.ToDo);
                // The handler is subscribed before the request is enqueued, so it is in place
                // before the request leaves the client.
                if (IsMultiplayer)
                {
                    CoreGameEventsManager.Subscribe<BothPlayersInitiatedRequestEvent>(OnBothPlayersInitiatedRequestEvent, false);
                    _outgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest((byte)NetworkRequestId.ContendersInitiated, ZeroFormatterSerializer.Serialize(new ContendersInitiatedRequest())));
                }
                else
                    LoadGameStateAfterTeamInitiated();
            }
        }
        
        /// <summary>
        /// A one-shot handler: it unsubscribes first, then announces camera and game readiness,
        /// then finishes loading.
        /// </summary>
        private void OnBothPlayersInitiatedRequestEvent(object sender, EventArgs arg)
        {
            CoreGameEventsManager.Unsubscribe<BothPlayersInitiatedRequestEvent>(OnBothPlayersInitiatedRequestEvent);
            
            CoreGameEventsManager.Publish(this, new CameraIsReadyEvent());
            CoreGameEventsManager.Publish(this, new GameIsReadyEvent());
            LoadGameStateAfterTeamInitiated();
        }

        /// <summary>
        /// Once both flags are set, every later call finishes loading again, because nothing here
        /// resets them.
        /// </summary>
        [Obsolete]
        public void OnTeamsInitiatedMultiplayer(bool bottom)
        {
            if (bottom)
                _multiplayerBottomPlayerMatchLoaded = true;
            else
                _multiplayerTopPlayerMatchLoaded = true;

            if (_multiplayerBottomPlayerMatchLoaded && _multiplayerTopPlayerMatchLoaded)
                LoadGameStateAfterTeamInitiated();
        }

        #region InitIGameRules

        /// <summary>
        /// IsMultiplayer is set before the try block, so it holds even if a sub-rule fails. An
        /// exception ends the loop, leaving any later sub-rules uninitialized; the error is only
        /// logged.
        /// </summary>
        private void InitIGameRules(bool isMultiplayer)
        {
            IsMultiplayer = isMultiplayer;
            try
            {
                foreach (var f in this.GetAssignableFields<GameRules, IGameRules>())
                {
                    (f.GetValue(this) as IGameRules)?.Init(this, isMultiplayer);
                }
            }
            catch (Exception ex)
            {
                CoreLogger.Log(this, "Exception occur during Initiation IGameRules." + ex, LogLevel.Error);
            }
        }

        #endregion


        #region Players

        /// <summary>
        /// Counts consecutive touches per side and writes the count back onto the touch info for
        /// later consumers. A block resets both counters and is not counted itself. Example: Up
        /// touches twice (Up = 1, then 2), Down touches (Down = 1, Up = 0), Down blocks (both 0,
        /// reported count 0), Down touches again (Down = 1).
        /// </summary>
        [CoreRegisterEventHandler(typeof(ContenderTouchBallPreviousEvent))]
        private void OnContenderTouchBallPreviousEvent(object sender, EventArgs arg)
        {
            var x = arg as ContenderTouchBallPreviousEvent;
            RulesInfo.LastBallTouchTeamId = x.Contender.TeamId;
            if (x.TouchBallInfo.TouchType == TouchType.Block)
            {
                RulesInfo.TeamUpTouchCount = 0;
                RulesInfo.TeamDownTouchCount = 0;
            }

            if (IsTeamUp(RulesInfo.LastBallTouchTeamId))
            {
                if (x.TouchBallInfo.TouchType != TouchType.Block)
                {
                    RulesInfo.TeamUpTouchCount++;
                }
                RulesInfo.TeamDownTouchCount = 0;
                x.TouchBallInfo.TeamTouchCount = RulesInfo.TeamUpTouchCount;
            }
            else
            {
                if (x.TouchBallInfo.TouchType != TouchType.Block)
                {
                    RulesInfo.TeamDownTouchCount++;
                }
                RulesInfo.TeamUpTouchCount = 0;
                x.TouchBallInfo.TeamTouchCount = RulesInfo.TeamDownTouchCount;
            }
        }

        #endregion

        /// <summary>
        /// Each pause handler flips only its own flag. IsPaused combines the two.
        /// </summary>
        [CoreRegisterEventHandler(typeof(GameResumedEvent))]
        private void OnGameResumedEvent(object sender, EventArgs arg)
        {
            _gamePausedNormal = false;
        }

        [CoreRegisterEventHandler(typeof(GamePausedTutorialEvent))]
        private void OnGamePausedTutorialEvent(object sender, EventArgs arg)
        {
            _gamePausedTutorial = true;
        }

        [CoreRegisterEventHandler(typeof(GamePausedEvent))]
        private void OnGamePausedEvent(object sender, EventArgs arg)
        {
            _gamePausedNormal = true;
        }

        [CoreRegisterEventHandler(typeof(GameResumedTutorialEvent))]
        private void OnGameResumedTutorialEvent(object sender, EventArgs arg)
        {
            _gamePausedTutorial = false;
        }
        
        /// <summary>
        /// Builds a played-match achievement from the competition type, difficulty, both teams'
        /// sets and the max points per set. The gender comes from a scene parameter cast to
        /// GenderType.
        /// </summary>
        [CoreRegisterEventHandler(typeof(TeamWonMatchEvent))]
        private void OnTeamWonMatchEvent(object sender, EventArgs arg)
        {
            var x = arg as TeamWonMatchEvent;
            var info = AchievementInfo.CreatePlayedMatch(_gameSaveManager.CurrentGame.Value.CompetitionType, RulesInfo.DifficultyLevel,
                x.Points.PointsInfo.TeamDownSets, x.Points.PointsInfo.TeamUpSets, x.Points.PointsInfo.MaxPointsInSet,
                (Gender.GenderType)CoreSceneManager.GetParam("currentGender"));
            _achievementsManager.OnAchievementEvent(info);
        }
        
        /// <summary>
        /// Goes straight to GameStateSetterInternal, bypassing the property's equality check.
        /// </summary>
        [CoreRegisterEventHandler(typeof(SetGameStateRequestEvent))]
        private void OnSetGameStateRequestEvent(object sender, EventArgs arg)
        {
            var x = arg as SetGameStateRequestEvent;
            GameStateSetterInternal(x.State);
        }

        /// <summary>
        /// The finalizer is a fallback that removes the event-handler registrations if Dispose was
        /// never called.
        /// </summary>
        ~GameRules()
        {
            ClearSubscription();
        }

        /// <summary>
        /// In multiplayer it also removes the one-shot BothPlayersInitiated handler, which is still
        /// attached if the server reply never arrived.
        /// </summary>
        public void Dispose()
        {
            ClearSubscription();
            if (IsMultiplayer)
                CoreGameEventsManager.Unsubscribe<BothPlayersInitiatedRequestEvent>(OnBothPlayersInitiatedRequestEvent);
        } 

        /// <summary>
        /// GameLoaded is set before publishing, so state changes made by handlers of these events
        /// already raise GameStateChangedEvent.
        /// </summary>
        public void LoadGameStateAfterTeamInitiated()
        {
            GameLoaded = true;
            CoreGameEventsManager.Publish(this, new GameLoadedEvent());
            CoreGameEventsManager.Publish(this, new AfterGameLoadedEvent());
        }

        public void ClearSubscription()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
        }
    }

    /// <summary>
    /// Converts CompetitionType values into UI data: localization tags, sprite names and display
    /// flags. Types without a case get an empty string or false.
    /// </summary>
    public static class CompeTitionTypeExtension
    {
        /// <summary>
        /// PlusLiga and QuickMatch get tags here. NationsCupWomen shares the NationsCup tag, and
        /// anything unlisted returns "".
        /// </summary>
        public static string GetCompetitionDisplayTag(this Rules.CompetitionType competitionType)
        {
            switch (competitionType)
            {
                case Rules.CompetitionType.CEV:
                    return "TEAM_COMPETITION_TYPE_CEV";
                case Rules.CompetitionType.PlusLiga:
                    return "TEAM_COMPETITION_TYPE_PLUSLIGA";
                case Rules.CompetitionType.QuickMatch:
                    return "TEAM_COMPETITION_TYPE_QUICKMATCH";
                case Rules.CompetitionType.NationsCup:
                    return "TEAM_COMPETITION_TYPE_NATIONS_CUP";
                case Rules.CompetitionType.WorldChampionship2018:
                    return "TEAM_COMPETITION_TYPE_WORLD_CHAMPIONSHIP_2018";
                case Rules.CompetitionType.NationsCupWomen:
                    return "TEAM_COMPETITION_TYPE_NATIONS_CUP";
                case Rules.CompetitionType.CEVWomen:
                    return "TEAM_COMPETITION_TYPE_CEV_WOMEN";
            }
            return "";
        }

        /// <summary>
        /// PlusLiga and QuickMatch have no case and return "". The CEV pair share one image, as do
        /// the NationsCup pair.
        /// </summary>
        public static string GetCompetitionImageName(this Rules.CompetitionType competitionType)
        {
            switch (competitionType)
            {
                case Rules.CompetitionType.CEV:
                    return "euro2019";
                case Rules.CompetitionType.NationsCup:
                    return "menu_select_tournament_nations_cup_resize";
                case Rules.CompetitionType.WorldChampionship2018:
                    return "menu_select_tournament_it-bul-2018_resize";
                case Rules.CompetitionType.NationsCupWomen:
                    return "menu_select_tournament_nations_cup_resize";
                case Rules.CompetitionType.CEVWomen:
                    return "euro2019";
            }
            return "";
        }

        /// <summary>
        /// Like the regular tag, except that NationsCup types and WorldChampionship2018 get _FINAL
        /// variants. CEVWomen maps to the plain CEV tag.
        /// </summary>
        public static string GetCompetitionFinalDisplayTag(this Rules.CompetitionType competitionType)
        {
            switch (competitionType)
            {
                case Rules.CompetitionType.CEV:
                    return "TEAM_COMPETITION_TYPE_CEV";
                case Rules.CompetitionType.PlusLiga:
                    return "TEAM_COMPETITION_TYPE_PLUSLIGA";
                case Rules.CompetitionType.QuickMatch:
                    return "TEAM_COMPETITION_TYPE_QUICKMATCH";
                case Rules.CompetitionType.NationsCup:
                    return "TEAM_COMPETITION_TYPE_NATIONS_CUP_FINAL";
                case Rules.CompetitionType.WorldChampionship2018:
                    return "TEAM_COMPETITION_TYPE_WORLD_CHAMPIONSHIP_2018_FINAL";
                case Rules.CompetitionType.NationsCupWomen:
                    return "TEAM_COMPETITION_TYPE_NATIONS_CUP_FINAL";
                case Rules.CompetitionType.CEVWomen:
                    return "TEAM_COMPETITION_TYPE_CEV";
            }
            return "";
        }

        /// <summary>
        /// Returns true only for CEV, WorldChampionship2018 and CEVWomen.
        /// </summary>
        public static bool IsOfficial(this Rules.CompetitionType competitionType)
        {
            switch (competitionType)
            {
                case Rules.CompetitionType.CEV:
                case Rules.CompetitionType.WorldChampionship2018:
                    return true;
                case Rules.CompetitionType.CEVWomen:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only NationsCup hides the stadium name; NationsCupWomen still shows it.
        /// </summary>
        public static bool CanDisplayStadiumName(this Rules.CompetitionType competitionType)
        {
            return competitionType != Rules.CompetitionType.NationsCup;
        }

        /// <summary>
        /// Only NationsCup uses a logo specific to the third-place match. The other listed types
        /// reuse their final logo, and unlisted types get string.Empty.
        /// </summary>
        public static string GetFinalSceneThirdPlaceIndicatorImagePath(this CompetitionType competitionType)
        {
            return competitionType switch
            {
                CompetitionType.CEVWomen => "final_krakow_logo_woman",
                CompetitionType.CEV => "final_krakow_logo",
                CompetitionType.NationsCup => "final_default_third_place_logo",
                CompetitionType.WorldChampionship2018 => "final_torino_logo",
                _ => string.Empty
            };
        }

        /// <summary>
        /// The same mapping as the third-place path, except NationsCup gets its final logo.
        /// </summary>
        public static string GetFinalSceneFinalIndicatorImagePath(this CompetitionType competitionType)
        {
            return competitionType switch
            {
                CompetitionType.CEVWomen => "final_krakow_logo_woman",
                CompetitionType.CEV => "final_krakow_logo",
                CompetitionType.NationsCup => "final_default_final_logo",
                CompetitionType.WorldChampionship2018 => "final_torino_logo",
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Wraps an AcceptTeamPointsRequest so it can be published on the core event bus.
    /// </summary>
    public class AcceptTeamPointsRequestEvent : CoreGameEvent
    {
        public AcceptTeamPointsRequest Request { get; }

        public AcceptTeamPointsRequestEvent(AcceptTeamPointsRequest request)
        {
            Request = request;
        }
    }

    
}
