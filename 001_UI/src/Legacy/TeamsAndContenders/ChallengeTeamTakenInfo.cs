/*
 * Plays the sequence that follows a taken challenge. First a label naming the team blinks, then
 * the camera zooms on the ball spot of the judge's last decision, then GameRulesChallenge takes
 * over. ShowChallengeTakenInfo clears players off that spot and starts a 0.6-second
 * forward-and-back lerp. The label shows on forward passes and hides on backward ones. When
 * _maxRepeatCount forward stops have been counted, the blinking ends and a second lerp holds the
 * zoom for _timeOnZoom seconds. When that lerp stops, the ball resets, the camera follows it again
 * and the judge decision is accepted or corrected for the stored team.
 */
using CommonNetworkLayer.Types;
using Core;
using Core.Attributes;
using LerpUtils;
using Localization;
using Match;
using Rules;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class ChallengeTeamTakenInfo : CoreBehaviour
    {
        [SerializeField] private int _maxRepeatCount = 3;
        [SerializeField] private float _timeOnZoom = 2.0f;
        [SerializeField] private BallShadowScript _ballShadow;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Text _infoLabel;
        [SerializeField] private CameraUtils.CameraOperator _cameraOperator;
        [SerializeField] private BallScript _ballScript;

        private LerpScript _lerpAlpha;
        private LerpScript _lerpTimeOnZoom;
        /// <summary>
        /// Counts forward stops of the label lerp; ShowChallengeTakenInfo resets it so each
        /// challenge gets the full number of blinks.
        /// </summary>
        private int _stateChangesCount;
        private int _teamIdTakenChallenge;


        [CoreInject] private GameRules _gameRules = null!;
        [CoreInject] private GameRulesChallenge _challenge = null!;

        protected override void OnAwake()
        {
            base.OnAwake();

            _lerpAlpha = new LerpScript(false, false, OnLerpValueChanged, OnLerpStateChanged);
            // This lerp has no value callback; it only times how long the zoom holds.
            _lerpTimeOnZoom = new LerpScript(false, false, null, OnLerpStateChanged);

            _infoLabel.gameObject.SetActive(false);
        }

        private void OnLerpValueChanged(LerpScript lerp, bool forward, float time)
        {
            _infoLabel?.gameObject.SetActive(forward);
        }

        private void OnLerpStateChanged(LerpScript lerp, bool forward, bool started)
        {
            if (started == true)
            {
                return;
            }

            // With the default of 3, the third counted forward stop starts the zoom.
            if (lerp == _lerpAlpha)
            {
                if (forward == true)
                {
                    _stateChangesCount++;
                    if (_stateChangesCount >= _maxRepeatCount)
                    {
                        ZoomToLastBallPosition();
                    }
                }
            }
            else if (lerp == _lerpTimeOnZoom)
            {
                _ballScript.ResetBallPosition();
                _cameraOperator.CameraState = CameraUtils.CameraState.FollowBall;
                _challenge.AcceptOrCorrectJudgeDecision(_teamIdTakenChallenge);
            }
        }

        public void ShowChallengeTakenInfo(TeamScript team)
        {
            _stateChangesCount = 0;
            if (_infoLabel != null)
            {
                // Uses the Polish team name for the Polish language and the English name for every
                // other language.
                string teamName = LanguagesManager.CurrentLanguage == GameLanguage.PL ? team.TeamInfo.Team.PolishName : team.TeamInfo.Team.EnglishName;
                _infoLabel.text =  "Challenge\n" + teamName;
            }

            _teamIdTakenChallenge = team.TeamId;
            _infoLabel?.gameObject.SetActive(true);
            _canvas?.gameObject.SetActive(true);

            FindAndMovePlayerAwayFromTargetPosition();

            _lerpAlpha.LerpForwardAndBackward = true;
            _lerpAlpha.StartLerp(0.6f);
        }

        /// <summary>
        /// Used, so all players will be "legally" avoiding the ball position.
        /// (avoiding distance is 2 "meters" but that won't look good,
        /// sometimes our contenders will jump out of the animation because they are controlled by navmesh)
        /// </summary>
        private void FindAndMovePlayerAwayFromTargetPosition()
        {
            // Without a judge decision there is no ball spot, so no player is moved.
            if (_gameRules.Judge.JudgeInfo.LastJudgeDecision == null)
            {
                return;
            }

            var teamDown = _gameRules.TeamDown;
            var teamUp = _gameRules.TeamUp;

            Vector3 ballPos = _gameRules.Judge.JudgeInfo.LastJudgeDecision.BallPosition;
            IteratePlayersAndMoveAwayFromPosition(teamDown, ballPos);
            IteratePlayersAndMoveAwayFromPosition(teamUp, ballPos);
        }

        /// <summary>
        /// Moving players away from position
        /// </summary>
        /// <param name="team">Team to iterate players in this team</param>
        /// <param name="position">Position to move away</param>
        private void IteratePlayersAndMoveAwayFromPosition(TeamScript team, Vector3 position)
        {
            foreach (var contender in team.CurrentlyPlayingPlayers)
            {
                if (contender == null)
                {
                    continue;
                }
                // we must "calculate" where player will be at the time of touch.
                bool isTooCloseNow = Mathf.Abs(Vector3.Distance(contender.transform.position, position)) < 2.0f;
                // A known movement end position replaces the current position in the test. A
                // player walking into the 2-unit radius is caught, and one walking out of it is
                // left alone.
                if (contender.Movement.EndPosition != null)
                {
                    isTooCloseNow = Mathf.Abs(Vector3.Distance(position, contender.Movement.EndPosition.Value)) < 2.0f;
                }

                if (isTooCloseNow == true)
                {
                    contender.Movement.StopMovement();
                    // The target keeps the player's x and takes the ball's y and z; for example, a
                    // ball at (1,0,4) and a player at x 2 give (2,0,4). MoveVectorInDirection then
                    // offsets it by 3, forward for the upper team and back for the lower one.
                    Vector3 target = position;
                    target.x = contender.transform.position.x;
                    Vector3 direction = team.IsTeamUp ? Vector3.forward : Vector3.back;
                    contender.Movement.MoveContenderToPosition(target.MoveVectorInDirection(direction, 3.0f), ContenderMovementType.Normal, false, false);
                }
            }
        }

        private void ZoomToLastBallPosition()
        {
            // Turning off ping-pong and lerping ends the blinking, so no more passes are counted.
            _lerpAlpha.Lerping = false;
            _lerpAlpha.LerpForwardAndBackward = false;
            _canvas?.gameObject.SetActive(false);

            // Falls back to the world origin when there is no judge decision.
            Vector3 targetPosition = Vector3.zero;
            if (_gameRules.Judge.JudgeInfo.LastJudgeDecision != null)
            {
                // we must override the shadow position with EXACT match with judge,
                // because when it is challenged it will be captured from an invalid position
                targetPosition = _gameRules.Judge.JudgeInfo.LastJudgeDecision.BallPosition;
            }

            _ballShadow.ShowShadowExactlyForJudgeCheck(targetPosition);
            _cameraOperator.ZoomTarget(targetPosition, 0.25f, 10.0f);
            _lerpTimeOnZoom.StartLerp(_timeOnZoom);
        }

        private void Update()
        {
            _lerpAlpha.OnUpdateFunctionCalled();
            _lerpTimeOnZoom.OnUpdateFunctionCalled();
        }
    }
}
