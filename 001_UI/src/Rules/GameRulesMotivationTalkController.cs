/*
 * Runs the break between sets and the optional mid-set break. When both teams report ready after a
 * change, it either asks for the break popup or lets play continue. After a set ends the popup is
 * always requested. Otherwise it is requested only in single player, and only at a saved score
 * threshold whose popup has not yet been shown. When a talk starts it zooms the camera to the
 * bullpen and walks the on-court players there, counting arrivals per team. Once both teams have
 * arrived it runs a randomly timed star animation on one team, boosts the most-starred players,
 * and after the same delay publishes the follow-up event and returns the camera to the ball.
 * _setFinished, set by the set-scored handler and cleared when the talk that follows ends, selects
 * which follow-up event is sent.
 */
using System.Collections;
using System.Collections.Generic;
using Saveable;
using System.Linq;
using System;
using Core;
using Core.DI;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Collections;
using Match.InGameEvents;
using Legacy.GameScene;
using Legacy.TeamsAndContenders;
using Analytics;
using UnityEngine.SceneManagement;
using CameraUtils;
using UnityEngine;

namespace Rules
{
    /// <summary>
    /// Event handlers are subscribed in the constructor, but they all dereference _gameRules, so
    /// Init must run before any of these events is published.
    /// </summary>
    [CoreRegister]
    public class GameRulesMotivationTalkController : IGameRules, IDisposable
    {
        private GameRules _gameRules;
        private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;

        public bool IsMultiplayer { get; private set; }

        /// <summary>
        /// Replaced in Init by the instance held in the saved game, so the popup-shown flags it
        /// carries are saved with the game.
        /// </summary>
        public GameRulesMotivationTalkInfo MotivationTalkInfo = new GameRulesMotivationTalkInfo();

        /// <summary>
        /// Arrival counts for the bullpen walk, reset in MovePlayersToBullpen and compared against
        /// each team's CurrentlyPlayingPlayers length.
        /// </summary>
        private int _playersTeamUpGotToTargetPoint;
        private int _playersTeamDownGotToTargetPoint;
        /// <summary>
        /// True from a set win that does not end the match until the talk that follows finishes; it
        /// forces the popup and picks the after-set event.
        /// </summary>
        private bool _setFinished;
        /// <summary>
        /// Copy of _setFinished taken when the stars start, used by MotivatePlayers to mark boosts
        /// that must survive the set change.
        /// </summary>
        private bool _talkAfterSetFinished;

        public GameRulesMotivationTalkController(CoreMainThreadActionsQueue coreMainThreadActionsQueue)
        {
            this._coreMainThreadActionsQueue = coreMainThreadActionsQueue;
            RuntimeDependencyProvider.SubscribeMyEventHandlers(this);
        }

        public void Init(GameRules rules, bool isMultiplayer)
        {
            this.IsMultiplayer = isMultiplayer;
            this._gameRules = rules;
            MotivationTalkInfo = _gameRules.SavedGame.Value.MotivationTalkInfo;
            // Thresholds are built only when the saved list is empty, so a loaded game keeps its
            // thresholds and their shown flags.
            if (MotivationTalkInfo.AvailableBreakOnPoints.Count == 0)
            {
                PrepareAvailableBreakOnPointsForSet();
            }
        }

        private void PrepareAvailableBreakOnPointsForSet()
        {
            int pointsInSet = _gameRules.PointRules.PointsInfo.MaxPointsInSet;
            bool isTieBreak = _gameRules.PointRules.IsTieBreak();
            MotivationTalkInfo.PrepareAvailableBreakOnPoints(pointsInSet, isTieBreak);
        }

        [CoreRegisterEventHandler(typeof(TeamReadyForNextPlayAfterChangeEvent), false)]
        void OnTeamReadyForNextPlayAfterChangeEvent(object sender, EventArgs arg)
        {
            var readyEvent = arg as TeamReadyForNextPlayAfterChangeEvent;
            // Whichever team's ready event arrives second triggers this block; clearing both flags
            // means the next change again needs both teams.
            if (_gameRules.TeamDown.TeamReadyForNextPlayAfterChange && _gameRules.TeamUp.TeamReadyForNextPlayAfterChange)
            {
                _gameRules.TeamDown.TeamReadyForNextPlayAfterChange = false;
                _gameRules.TeamUp.TeamReadyForNextPlayAfterChange = false;

                // A finished set shows the popup regardless of multiplayer or thresholds.
                if (_setFinished)
                {
                    CoreGameEventsManager.Publish(this, new TeamMotivationDialogWillShowEvent());
                    CoreGameEventsManager.Publish(this, new ShowBreakPopupEvent());
                }
                else if (CheckIfRequireShowBreakPopup())
                {
                    CoreGameEventsManager.Publish(this, new TeamMotivationDialogWillShowEvent());
                    CoreGameEventsManager.Publish(this, new ShowBreakPopupEvent());
                }
                else
                {
                    // Carries the team from the event that completed the pair.
                    CoreGameEventsManager.Publish(this, new TeamReadyForNextPlayAfterMotivationTalkEvent(readyEvent.Team));
                }
            }
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
        void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            // After the deciding set no thresholds are prepared and _setFinished stays false, so
            // no after-set talk is set up.
            if (_gameRules.PointRules.CheckMatchShouldEnd())
            {
                return;
            }
            PrepareAvailableBreakOnPointsForSet();
            _setFinished = true;
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationTalkStartedEvent), false)]
        void OnTeamMotivationTalkStartedEvent(object sender, EventArgs arg)
        {
            _gameRules.GameState = GameState.MotivationTalk;
            CoreGameEventsManager.Publish(this, new ZoomTargetEvent(BullpenHelper.BullpenPosition, 1f, 4f));
            MovePlayersToBullpen();
            ReportHelper.ReportUsedMotivationTalk();
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationTalkFinishedEvent), false)]
        void OnTeamMotivationTalkFinishedEvent(object sender, EventArgs arg)
        {
            // The after-set path clears the flag here, so a later mid-set talk takes the else
            // branch.
            if (_setFinished)
            {
                CoreGameEventsManager.Publish(this, new TeamReadyForNextPlayAfterScoredSetEvent(_gameRules.TeamUp));
                _setFinished = false;
            }
            else
            {
                CoreGameEventsManager.Publish(this, new TeamReadyForNextPlayAfterMotivationTalkEvent(_gameRules.TeamUp));
            }
        }

        private void MovePlayersToBullpen()
        {
            // Reset before any movement starts so arrivals from this walk are counted from zero.
            _playersTeamUpGotToTargetPoint = 0;
            _playersTeamDownGotToTargetPoint = 0;
            var playerPositionsTeamUp = BullpenHelper.GetRandomPlayersPositionOnBullpen(true, _gameRules.TeamUp.CurrentlyPlayingPlayers.Length);
            Development.Logging.CoreLogger.Log(this, "Team down player positions are retrieved from TeamUp. Isn't is mistake?", Development.Logging.LogLevel.Warning);
            var playerPositionsTeamDown = BullpenHelper.GetRandomPlayersPositionOnBullpen(false, _gameRules.TeamUp.CurrentlyPlayingPlayers.Length);
   
            for (int i = 0; i < playerPositionsTeamUp.Count; i++)
            {
                var contender = _gameRules.TeamUp.CurrentlyPlayingPlayers[i];
                var position = playerPositionsTeamUp[i];
                // Each callback unsubscribes itself, so a contender is counted once per walk.
                contender.Movement.OnPlayerGotToPosition += OnPlayerFromTeamUpGotToPosition;
                contender.Movement.MoveContenderToPosition(position, ContenderMovementType.Normal);
            }
            for (int i = 0; i < playerPositionsTeamDown.Count; i++)
            {
                var contender = _gameRules.TeamDown.CurrentlyPlayingPlayers[i];
                var position = playerPositionsTeamDown[i];
                contender.Movement.OnPlayerGotToPosition += OnPlayerFromTeamDownGotToPosition;
                contender.Movement.MoveContenderToPosition(position, ContenderMovementType.Normal);
            }
        }
        private void OnPlayerFromTeamDownGotToPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            contender.Movement.OnPlayerGotToPosition -= OnPlayerFromTeamDownGotToPosition;
            _playersTeamDownGotToTargetPoint++;
            // The talk starts on whichever team's last arrival completes both counts, e.g. the
            // sixth Down arrival when all six Up players are already in place.
            if (_playersTeamUpGotToTargetPoint == _gameRules.TeamUp.CurrentlyPlayingPlayers.Length && _playersTeamDownGotToTargetPoint == _gameRules.TeamDown.CurrentlyPlayingPlayers.Length)
            {
                _playersTeamDownGotToTargetPoint = 0;
                // Talk length is 2 plus a value from Range(0.2f, 1f), about 2.2 to 3 seconds,
                // shared by the star animation and the return delay.
                var motivationTalkDuration = 2 + CollectionsExtension.Random.Range(0.2f, 1f);

                StartMotivationTalk(motivationTalkDuration);
                _coreMainThreadActionsQueue.Enqueue(MovePlayersToStadiumDelay(motivationTalkDuration));
            }
        }
        private void StartMotivationTalk(float motivationTalkDuration)
        {
            // Snapshot so MotivatePlayers reads the value the talk began with even though
            // _setFinished is cleared when the talk finishes.
            _talkAfterSetFinished = _setFinished;
            AnimateStars(motivationTalkDuration);
        }

        private void MotivatePlayers(List<ContenderScript> contenders, List<ContenderMotivationTalkInfo> starsDisplayPerPlayersIndex)
        {
            // How many players get a boost; the loop below indexes the sorted star list directly,
            // so it needs at least this many distinct starred contenders.
            int boostPlayers = CollectionsExtension.Random.Range(1, 4);

            // Most-starred players first; paired with the descending boost lengths, the
            // most-starred player gets the longest boost.
            starsDisplayPerPlayersIndex = starsDisplayPerPlayersIndex
                .OrderByDescending(x => x.DisplayStar)
                .ToList();
            int[] boostLengthOnPlayers = GetBoostLengthOnPlayers(boostPlayers);

            for (int i = 0; i < boostPlayers; i++)
            {
                ContenderMotivationTalkInfo contenderStarInfo = starsDisplayPerPlayersIndex[i];
                // ContenderIndex is a position in the contenders list built in AnimateStars.
                ContenderScript contender = contenders[contenderStarInfo.ContenderIndex];

                contender.Strength.BoostLength = boostLengthOnPlayers[i];
                contender.Strength.IsMotivated = true;
                // True when the talk followed a finished set.
                contender.Strength.DontResetAfterSetChanged = _talkAfterSetFinished;

            }
        }

        private int[] GetBoostLengthOnPlayers(int boostPlayers)
        {
            int boostMin = 0;
            int boostMax = 0;
            int pointsInSet = _gameRules.PointRules.PointsInfo.MaxPointsInSet;
            // Boost range depends on set length; e.g. a 25-point set draws each length from
            // Range(4, 11). Any other length leaves both bounds 0, so every boost is 0.
            switch (pointsInSet)
            {
                case 12:
                    boostMin = 2;
                    boostMax = 6;
                    break;
                case 18:
                    boostMin = 3;
                    boostMax = 8;
                    break;
                case 25:
                    boostMin = 4;
                    boostMax = 10;
                    break;
                default:
                    
                    break;
            }

            int[] boostLengthOnPlayers = new int[boostPlayers];
            for (int i = 0; i < boostLengthOnPlayers.Length; i++)
            {
                boostLengthOnPlayers[i] = CollectionsExtension.Random.Range(boostMin, boostMax + 1);
            }
            // Sorted descending, e.g. draws 5, 9, 3 become 9, 5, 3, so index 0 matches the
            // most-starred player.
            return boostLengthOnPlayers.OrderByDescending(c => c).ToArray();

        }

        private void AnimateStars(float motivationTalkDuration)
        {
            // Uses TeamUp if it is not a bot, otherwise TeamDown whatever its flag. The array is
            // copied into a list for the coroutine.
            List<ContenderScript> contenders = new List<ContenderScript>(
                !_gameRules.TeamUp.IsBotAI
                    ? _gameRules.TeamUp.CurrentlyPlayingPlayers
                    : _gameRules.TeamDown.CurrentlyPlayingPlayers);

            _coreMainThreadActionsQueue.Enqueue(InternalAnimateStars(contenders, motivationTalkDuration));
        }

        /// <summary>
        /// Each tick picks a random contender, increments that contender's star tally keyed by list
        /// index, plays the animation, and waits 0.2 to 0.4 seconds. A 2.5 second talk yields
        /// roughly eight stars, and repeat picks accumulate on the same entry.
        /// </summary>
        private IEnumerator InternalAnimateStars(List<ContenderScript> contenders, float motivationTalkDuration)
        {
            var starsDisplayPerPlayersIndex = new List<ContenderMotivationTalkInfo>();

            float startTime = Time.time;
            while (true)
            {
                // Checked only at the top of a tick, so the talk can overrun its duration by up to
                // one wait before boosts are applied.
                if (Time.time - startTime > motivationTalkDuration)
                {
                    MotivatePlayers(contenders, starsDisplayPerPlayersIndex);
                    yield break;
                }
                int contenderPosition = CollectionsExtension.Random.Range(0, contenders.Count);
                ContenderScript playerScript = contenders[contenderPosition];

                var playerContenderMotivator =
                    starsDisplayPerPlayersIndex.Find(x => x.ContenderIndex == contenderPosition);
                if (playerContenderMotivator == null)
                {
                    playerContenderMotivator = new ContenderMotivationTalkInfo()
                    {
                        ContenderIndex = contenderPosition,
                        DisplayStar = 1
                    };
                    starsDisplayPerPlayersIndex.Add(playerContenderMotivator);
                }
                else
                {
                    playerContenderMotivator.DisplayStar += 1;
                }

                playerScript.MotivationAnimation.StartAnimate();
                playerScript.TextUi.BlinkText(ContenderTextUI.ColorTextMotivated);
                
                yield return new WaitForSeconds(CollectionsExtension.Random.Range(0.2f, 0.4f));
            }
        }

        /// <summary>
        /// Mirror of the TeamDown arrival handler for TeamUp.
        /// </summary>
        private void OnPlayerFromTeamUpGotToPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            contender.Movement.OnPlayerGotToPosition -= OnPlayerFromTeamUpGotToPosition;
            _playersTeamUpGotToTargetPoint++;
            if (_playersTeamUpGotToTargetPoint == _gameRules.TeamUp.CurrentlyPlayingPlayers.Length && _playersTeamDownGotToTargetPoint == _gameRules.TeamDown.CurrentlyPlayingPlayers.Length)
            {
                _playersTeamUpGotToTargetPoint = 0;
                var motivationTalkDuration = 2 + CollectionsExtension.Random.Range(0.2f, 1f);

                StartMotivationTalk(motivationTalkDuration);
                _coreMainThreadActionsQueue.Enqueue(MovePlayersToStadiumDelay(motivationTalkDuration));
            }
        }

        private IEnumerator MovePlayersToStadiumDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            MovePlayersToStadium();
        }

        private void MovePlayersToStadium()
        {
            // Calls the handler directly; it ignores sender and args, so nulls are acceptable.
            OnTeamMotivationTalkFinishedEvent(null, null);
            CoreGameEventsManager.Publish(this, new SetCameraStateEvent(CameraState.FollowBall));
        }

        private bool CheckIfRequireShowBreakPopup()
        {
            // In multiplayer only the after-set popup appears.
            if (IsMultiplayer)
            {
                return false;
            }
            // The higher of the two scores is the key, e.g. at 14–11 threshold 14 is checked.
            var maxScorePoints = Mathf.Max(_gameRules.PointRules.PointsInfo.TeamUpPoints,
                _gameRules.PointRules.PointsInfo.TeamDownPoints);
            var requiredToShowPopup = false;
            if (MotivationTalkInfo.AvailableBreakOnPointsDictionary == null)
            {
                MotivationTalkInfo.CreateDictionary();
            }

            // Each threshold triggers once; OnBreakPopupActionMade sets the shown flag.
            if (MotivationTalkInfo.AvailableBreakOnPointsDictionary.ContainsKey(maxScorePoints) && !MotivationTalkInfo.AvailableBreakOnPointsDictionary[maxScorePoints].MotivationTalkPopupShown)
            {
                requiredToShowPopup = true;
            }

            return requiredToShowPopup;
        }

        /// <summary>
        /// Marks the threshold for the current leading score as used. The score must not change
        /// between the popup check and this call, or a different key is marked.
        /// </summary>
        public void OnBreakPopupActionMade()
        {
            var maxScorePoints = Mathf.Max(_gameRules.PointRules.PointsInfo.TeamUpPoints,
                _gameRules.PointRules.PointsInfo.TeamDownPoints);

            if (MotivationTalkInfo.AvailableBreakOnPointsDictionary != null && MotivationTalkInfo.AvailableBreakOnPointsDictionary.ContainsKey(maxScorePoints))
            {
                MotivationTalkInfo.AvailableBreakOnPointsDictionary[maxScorePoints].MotivationTalkPopupShown = true;
            }
        }
        #region dispose

        /// <summary>
        /// The finalizer also unsubscribes, so handlers are removed even if Dispose is never
        /// called.
        /// </summary>
        ~GameRulesMotivationTalkController()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            RuntimeDependencyProvider.UnSubscribeMyEventHandlers(this);
        }
        #endregion

    }
}
