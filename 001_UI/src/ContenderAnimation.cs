/*
 * Drives a contender's Spine skeleton. It chooses which animation plays on track 0 and turns the
 * skeleton object to face the net, the ball or a point. Every start goes through StartAnimation,
 * either directly or after a coroutine delay, and a priority table there keeps lower-ranked
 * animations from cutting off higher ones. When a non-looping entry completes, it hands back to
 * run or idle. Facing goes through LookAt, which snaps small turns and hands larger ones to a lerp
 * that Update steps. Match events set the before-serve and team-scored flags, which decide where
 * the contender looks on reaching a position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Collections;
using Legacy.TeamsAndContenders;
using Match;
using Match.InGameEvents;
using Rules;
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(ContenderScript))]
public class ContenderAnimation : CoreBehaviour
{
    /// <summary>
    /// Raised through OnAnimationStarted only when StartAnimation actually sets a new track entry,
    /// with the type mapped back from the animation name.
    /// </summary>
    public delegate void OnAnimationStart(ContenderAnimation sender, ContenderAnimationType animationType);

    /// <summary>
    /// Speed multipliers set on each track entry; GetAnimationTime divides clip duration by the
    /// same value, so changing one changes both playback speed and the reported time.
    /// </summary>
    private const float IDLE_ANIMATION_TIME_SCALE = 1.2f;
    private const float RUN_ANIMATION_TIME_SCALE = 1f;
    private const float BALL_BOUNCE_TOP_ANIMATION_TIME_SCALE = 1.2f;
    private const float BALL_BOUNCE_BOTTOM_ANIMATION_TIME_SCALE = 1.4f;
    private const float ATTACK_ANIMATION_TIME_SCALE = 2.2f;
    private const float ATTACK_JUMP_ANIMATION_TIME_SCALE = 1.5f;
    private const float BLOCK_ANIMATION_TIME_SCALE = 1f;
    private const float TRICK_ANIMATION_TIME_SCALE = 1.3f;

    /// <summary>
    /// Reference lengths of the three block phases; each phase sets time scale to reference /
    /// requested duration, e.g. 0.51 / 0.255 = 2 plays the up phase twice as fast.
    /// </summary>
    private const float UP_BLOCK_ANIMATION_DURATION = 0.51f;
    private const float STAY_BLOCK_ANIMATION_DURATION = 0.1f;
    private const float DOWN_BLOCK_ANIMATION_DURATION = 0.157f;

    [SpineAnimation] public string Run;

    [SpineAnimation] public string BallBounceTop;

    [SpineAnimation] public string BallBounceBottom;

    [SpineAnimation] public string Attack;

    [SpineAnimation] public string AttackJump;

    [SpineAnimation] public string Block;

    [SpineAnimation] public string Trick;

    /// <summary>
    /// One entry is picked at random per idle start, and GetAnimationNameFromType uses index 0 for
    /// Idle, so the array must not be empty.
    /// </summary>
    [SpineAnimation] public string[] IdleAnimation;

    public GameObject SkeletonObject;

    [SerializeField] private ContenderScript _contenderScript;

    [SerializeField] private BallScript _ball;

    /// <summary>
    /// Seconds for a full 360-degree turn; LookAt scales it by the actual angle.
    /// </summary>
    private float _rotateAroundTime = 2f;
    /// <summary>
    /// Within this distance LookAtBall keeps the follow flag set but does not rotate.
    /// </summary>
    private float _minBallPlayerDistanceIgnore = 3f;
    /// <summary>
    /// Turns of this many degrees or fewer snap at once; larger ones are lerped.
    /// </summary>
    private int _lerpMinAngle = 25;

    /// <summary>
    /// Lets non-looping animations start even while the game rules report the game not ready.
    /// </summary>
    [SerializeField] private bool _forceAnimationPlay;
    /// <summary>
    /// Priority per animation name: block 3, ball and attack actions 2, run and idle 0. Built in
    /// OnAwake from the serialized names, so they must be set and distinct by then, since a
    /// duplicate key makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, int> _hierarchyLevel;

    [SerializeField] private SkeletonAnimation _skeletonAnimation;

    /// <summary>
    /// Set by StartBlockFullAnimation and read when the block completes to decide whether to clear
    /// the movement's CantMove flag.
    /// </summary>
    private bool _resetPlayerCantMoveFlagAfterAnimationEnd;
    private bool _lookAtBall;
    private bool _playerTeamScored;
    private bool _lockRotation;
    /// <summary>
    /// While set, Update stops following the ball; it clears itself once the movement reports it
    /// can move again.
    /// </summary>
    private bool _lookAtNetUntilCantMove;

    private LerpUtils.LerpScript _lookAtLerp;
    private Vector3 _lookEndPosition;
    private Vector3 _lookStartPosition;
    /// <summary>
    /// Holds only the newest delayed start, so ForceStopLastDelayedAnimation can cancel only that
    /// one; earlier pending coroutines still fire.
    /// </summary>
    private Coroutine _lastDelayedCorountine;
    /// <summary>
    /// Bumped on each delayed start; a coroutine compares its own id with this to know whether it
    /// is still the newest.
    /// </summary>
    private int _delayedCorountineCounter;

    [CoreInject] private GameRules _gameRules;

    /// <summary>
    /// True from serve positioning until a serve touch; chooses between facing the net and the ball
    /// on arrival.
    /// </summary>
    private bool _movementBeforeServe = true;

    public event OnAnimationStart OnAnimationStarted;

    /// <summary>
    /// Sixty percent of the scaled attack length; a 1.1 s clip at scale 2.2 lasts 0.5 s, giving 0.3
    /// s.
    /// </summary>
    public float TimeStrikeUp
    {
        get { return 0.6f * GetAnimationTime(ContenderAnimationType.Attack); }
    }

    /// <summary>
    /// Checked only for non-looping starts in StartAnimation; run and idle loops start regardless.
    /// </summary>
    private bool CanPlayAnimation
    {
        get { return _gameRules.IsGameReadyForPlay || _forceAnimationPlay; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        
        InitHierarchyAnimation();

        // The lerp is advanced by hand from Update, and each step calls OnLookAtLerpValueChanged.
        _lookAtLerp = new LerpUtils.LerpScript(false, false, OnLookAtLerpValueChanged);
    }

    private void Start()
    {
        _contenderScript.Movement.OnPlayerGotToPosition += OnPlayerGotToPosition;
        // Resets the pose whenever any entry starts, so bones keyed by the previous animation do
        // not carry over.
        _skeletonAnimation.state.Start += entry => { _skeletonAnimation.skeleton.SetToSetupPose(); };
    }

    private void Update()
    {
        // Re-aims at the ball every frame while following; resetLerp false leaves a turn already
        // in progress untouched.
        if (_lookAtBall && !_lookAtNetUntilCantMove)
        {
            LookAtBall(false);
        }

        if (_lookAtNetUntilCantMove && !_contenderScript.Movement.CantMove)
        {
            _lookAtNetUntilCantMove = false;
        }

        _lookAtLerp.OnUpdateFunctionCalled();
    }

    private void InitHierarchyAnimation()
    {
        // Capacity covers the seven named actions plus each idle clip.
        _hierarchyLevel = new Dictionary<string, int>((7 + IdleAnimation.Length));
        _hierarchyLevel.Add(Block, 3);
        _hierarchyLevel.Add(BallBounceBottom, 2);
        _hierarchyLevel.Add(BallBounceTop, 2);
        _hierarchyLevel.Add(Attack, 2);
        _hierarchyLevel.Add(AttackJump, 2);
        _hierarchyLevel.Add(Trick, 2);
        _hierarchyLevel.Add(Run, 0);

        foreach (string idleAnim in IdleAnimation)
        {
            _hierarchyLevel.Add(idleAnim, 0);
        }
    }

    private void OnPlayerGotToPosition(ContenderScript contender, Vector3 position, bool canceled)
    {
        // Any arrival, canceled or not, drops to idle; during trainer time facing is left as it
        // is.
        StartIdleAnimation();
        
        if (_gameRules.GameState == GameState.TrainerTime)
        {
            return;
        }

        // Before the serve the contender faces the net; afterwards it tracks the ball unless its
        // team just scored.
        if (_movementBeforeServe)
        {
            LookAtNet();
        }
        else if (!_playerTeamScored)
        {
            LookAtBall(true);
        }
    }

    public ContenderAnimationType CurrentAnimationType
    {
        get
        {
            var current = _skeletonAnimation.AnimationState.GetCurrent(0);
            // A completed one-shot entry is reported as Idle even though it is still on the track;
            // a looping one counts as complete after its first cycle and is still playing.
            if (current.Loop || !current.IsComplete)
            {
                return GetAnimationTypeFromName(current.Animation.Name);
            }

            return ContenderAnimationType.Idle;
        }
    }

    public void LookAtNet()
    {
        _lookAtBall = false;
        // Picks a point on the z = 0 line within 0.8 of centre, so the exact turn varies per call.
        var randomX = UnityEngine.Random.Range(-0.8f, 0.8f);
        LookAt(new Vector3(randomX, _contenderScript.transform.position.y, 0f), true);
    }

    public void LookAtNetUntilCantMove()
    {
        _lookAtNetUntilCantMove = true;
        // Target lies on the z = 0 line straight ahead of the contender's current x.
        LookAt(new Vector3(_contenderScript.transform.position.x, _contenderScript.transform.position.y, 0f), true);
    }

    public void LookForward()
    {
        _lookAtBall = false;
        var lookForwardVector = _contenderScript.transform.position;
        lookForwardVector.z = 0f;
        LookAt(lookForwardVector, true);
    }

    /// <summary>
    /// Also stops ball following so Update does not re-aim; while locked, LookAt returns before
    /// doing anything.
    /// </summary>
    public void SetLookLocked(bool locked)
    {
        _lookAtBall = false;
        _lockRotation = locked;
    }

    public void LookAtBall(bool resetLerp)
    {
        var ballPosition = _ball.transform.position;
        var distance = Vector3.Distance(_contenderScript.transform.position, ballPosition);
        // Too close: keep the follow state but skip rotating this frame.
        if (distance < _minBallPlayerDistanceIgnore)
        {
            _lookAtBall = true;
            return;
        }

        LookAt(_ball.transform.position, resetLerp);
        _lookAtBall = true;
    }

    /// <summary>
    /// forceReset unlocks first so a locked contender still turns; forceLookAfter locks afterwards
    /// so later look calls are ignored until unlocked.
    /// </summary>
    public void LookAtPoint(Vector3 point, bool forceReset = false, bool forceLookAfter = false)
    {
        _lookAtBall = false;

        if (forceReset)
        {
            _lockRotation = false;
        }

        LookAt(point, true);

        if (forceLookAfter)
        {
            _lockRotation = true;
        }
    }

    private void LookAt(Vector3 target, bool resetLerp = false)
    {
        if (_lockRotation)
        {
            return;
        }

        // The target is moved to the contender's height before the look vector is taken, so the
        // turn stays about the vertical axis.
        target.y = _contenderScript.transform.position.y;

        if (resetLerp)
        {
            _lookAtLerp.Lerping = false;
        }

        // Without a reset, a turn already in progress wins and this request is dropped.
        if (_lookAtLerp.Lerping)
        {
            return;
        }

        var lookVector = target - SkeletonObject.transform.position;

        if (lookVector != Vector3.zero)
        {
            var endLookRotation = Quaternion.LookRotation(lookVector);
            var angle = Quaternion.Angle(SkeletonObject.transform.rotation, endLookRotation);

            // Example: 90 degrees at 2 s per full turn lerps for 90 × 2 / 360 = 0.5 s; 20 degrees
            // snaps instead.
            if (angle > _lerpMinAngle)
            {
                _lookStartPosition = SkeletonObject.transform.position;
                _lookEndPosition = target;

                var lerpTime = angle * _rotateAroundTime / 360f;
                _lookAtLerp.StartLerp(lerpTime);
            }
            else
            {
                _lookEndPosition = target;
                SkeletonObject.transform.LookAt(_lookEndPosition, Vector3.up);
            }
        }
    }

    private void OnLookAtLerpValueChanged(LerpUtils.LerpScript lerpScript, bool forward, float time)
    {
        if (_lookEndPosition - _lookStartPosition != Vector3.zero)
        {
            // Each step moves from the current rotation toward the target by the lerp's time
            // value, not from a fixed start rotation.
            var targetRotation = Quaternion.LookRotation(_lookEndPosition - _lookStartPosition);
            SkeletonObject.transform.rotation =
                Quaternion.LerpUnclamped(
                    SkeletonObject.transform.rotation,
                    targetRotation,
                    time);
        }
    }

    private IEnumerator StartAnimationWithDelay(string animationName, bool loop, float delayTime, float baseTimeScale,
        bool forceReset = false)
    {
        // The id is claimed before waiting, so later delayed starts will have higher ids.
        int corountineId = ++_delayedCorountineCounter;
        yield return new WaitForSeconds(delayTime);

        // Cleared before starting when this is the latest delayed start, so
        // ForceStopLastDelayedAnimation does not stop a coroutine that has already fired.
        if (corountineId == _delayedCorountineCounter)
            _lastDelayedCorountine = null;

        StartAnimation(animationName, loop, baseTimeScale, forceReset);
    }

    /// <summary>
    /// Decides whether the current entry may be replaced: normally by priority, and with forceReset
    /// by whether the current entry has finished.
    /// </summary>
    private void StartAnimation(string animationName, bool loop, float baseTimeScale, bool forceReset = false)
    {
        _contenderScript.Costume.UpdateCostume();

        if (!forceReset)
        {
            // Both names must be keys of _hierarchyLevel, or the indexer throws
            // KeyNotFoundException.
            var currentAnimationName = _skeletonAnimation.AnimationName;
            var currentLevel = _hierarchyLevel[currentAnimationName];
            var toStartLevel = _hierarchyLevel[animationName];

            // Equal levels replace each other: Attack (2) can interrupt Trick (2) but not Block
            // (3), and any action interrupts run or idle.
            if (currentLevel > toStartLevel)
            {
                return;
            }
        }
        else
        {
            // The forced path ignores priority: a block is ended early, another one-shot still
            // running prevents the start, and loops or finished entries are replaced.
            var currentTrackEntry = _skeletonAnimation.AnimationState.GetCurrent(0);

            if (currentTrackEntry.Animation.Name.Equals(Block))
            {
                // Fires the block's completion, whose handler unsubscribes before its own forced
                // restart, so this does not recurse.
                BlockAnimationComplete();
            }
            else if (!currentTrackEntry.Loop && !currentTrackEntry.IsComplete)
            {
                return;
            }
        }

        var timeScale = baseTimeScale;
        // Pose and costume are reset on both sides of SetAnimation so the new entry starts from
        // the setup pose with the costume reapplied.
        _skeletonAnimation.skeleton.SetToSetupPose();
        _contenderScript.Costume.UpdateCostume();

        // Only one-shots wait for the game to be ready; loops still start.
        if (!loop && !CanPlayAnimation)
        {
            return;
        }

        var vrpTrackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
        vrpTrackEntry.TimeScale = timeScale;

        _skeletonAnimation.skeleton.SetToSetupPose();
        _contenderScript.Costume.UpdateCostume();

        if (!loop)
        {
            // Subscribed per entry; the handler removes itself, so each entry triggers it at most
            // once.
            vrpTrackEntry.Complete += OnNoLoopAnimationComplete;
        }

        OnAnimationStarted?.Invoke(this, GetAnimationTypeFromName(animationName));
    }

    /// <summary>
    /// A nonzero delay starts a coroutine whose handle replaces _lastDelayedCorountine; a zero
    /// delay starts at once. The other Start methods follow the same pattern.
    /// </summary>
    public void StartBallBounceTop(float delay = 0f)
    {
        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(BallBounceTop, false, delay,
                BALL_BOUNCE_TOP_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(BallBounceTop, false, BALL_BOUNCE_TOP_ANIMATION_TIME_SCALE);
        }
    }

    public void StartBallBounceBottom(float delay = 0f)
    {
        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(BallBounceBottom, false, delay,
                BALL_BOUNCE_BOTTOM_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(BallBounceBottom, false, BALL_BOUNCE_BOTTOM_ANIMATION_TIME_SCALE);
        }
    }

    public void StartAttackAnimation(float delay = 0f)
    {
        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine =
                StartCoroutine(StartAnimationWithDelay(Attack, false, delay, ATTACK_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(Attack, false, ATTACK_ANIMATION_TIME_SCALE);
        }
    }

    public void StartAttackWithJumpAnimation(float delay = 0f)
    {
        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(AttackJump, false, delay,
                ATTACK_JUMP_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(AttackJump, false, ATTACK_JUMP_ANIMATION_TIME_SCALE);
        }
    }

    public void StartTrickAnimation(float delay = 0f)
    {
        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine =
                StartCoroutine(StartAnimationWithDelay(Trick, false, delay, TRICK_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(Trick, false, TRICK_ANIMATION_TIME_SCALE);
        }
    }

    /// <summary>
    /// The serve reuses the attack clips, with or without the jump.
    /// </summary>
    public void StartServeAnimation(bool withJump, float delay = 0f)
    {
        if (withJump)
        {
            StartAttackWithJumpAnimation(delay);
        }
        else
        {
            StartAttackAnimation(delay);
        }
    }

    public void StartRunAnimation(float delay = 0f, bool forceReset = false)
    {
        // Outside live play the run skips the priority check, so it can replace idle or a finished
        // one-shot, though not one still running.
        if (_gameRules.GameState != GameState.Playing)
        {
            forceReset = true;
        }

        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine = StartCoroutine(
                StartAnimationWithDelay(Run, true, delay, RUN_ANIMATION_TIME_SCALE, forceReset));
        }
        else
        {
            StartAnimation(Run, true, RUN_ANIMATION_TIME_SCALE, forceReset);
        }
    }

    public float GetAnimationTime(ContenderAnimationType vrpAnimType)
    {
        var vrpAnimName = GetAnimationNameFromType(vrpAnimType);
        // Idle's scale is the default for Idle and any type without a case.
        var vrpTimeScale = IDLE_ANIMATION_TIME_SCALE;
        switch (vrpAnimType)
        {
            case ContenderAnimationType.Run:
                vrpTimeScale = RUN_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.BallBounceTop:
                vrpTimeScale = BALL_BOUNCE_TOP_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.BallBounceBottom:
                vrpTimeScale = BALL_BOUNCE_BOTTOM_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.Attack:
                vrpTimeScale = ATTACK_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.AttackJump:
                vrpTimeScale = ATTACK_JUMP_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.Block:
                vrpTimeScale = BLOCK_ANIMATION_TIME_SCALE;
                break;
            case ContenderAnimationType.Trick:
                vrpTimeScale = TRICK_ANIMATION_TIME_SCALE;
                break;
        }

        // Real seconds = clip duration / time scale; a 2.2 s attack clip at 2.2 lasts 1 s.
        return _skeletonAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(vrpAnimName).Duration /
               vrpTimeScale;
    }

    public void StartBlockFullAnimation(float delay = 0f, bool resetFlagCantMove = true)
    {
        // Stored before any delay, so a later call overwrites it even for a block still pending.
        _resetPlayerCantMoveFlagAfterAnimationEnd = resetFlagCantMove;

        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine =
                StartCoroutine(StartAnimationWithDelay(Block, false, delay, BLOCK_ANIMATION_TIME_SCALE));
        }
        else
        {
            StartAnimation(Block, false, BLOCK_ANIMATION_TIME_SCALE);
        }
    }

    public void StartBlockUpAnimation(float animationDuration, float delay = 0f)
    {
        LookForward();
        // Rotation stays locked after facing forward until the block's completion unlocks it.
        _lockRotation = true;
        // Fits the up phase to the requested duration; 1.02 s gives 0.51 / 1.02 = 0.5, half speed.
        var timeScale = UP_BLOCK_ANIMATION_DURATION / animationDuration;

        if (delay != 0f)
        {
            _lastDelayedCorountine =
                StartCoroutine(StartAnimationWithDelay(Block, false, delay, timeScale));
        }
        else
        {
            StartAnimation(Block, false, timeScale);
        }
    }

    public void StartBlockStayAnimation(float animationDuration)
    {
        // Only retimes a Block entry already playing; otherwise nothing happens. For example, a
        // 0.2 s stay gives 0.1 / 0.2 = 0.5.
        var currentTrackEntry = _skeletonAnimation.AnimationState.GetCurrent(0);

        if (currentTrackEntry.Animation.Name.Equals(Block))
        {
            currentTrackEntry.TimeScale = STAY_BLOCK_ANIMATION_DURATION / animationDuration;
        }
    }

    public void StartBlockDownAnimation(float animationDuration)
    {
        var currentTrackEntry = _skeletonAnimation.AnimationState.GetCurrent(0);

        if (currentTrackEntry.Animation.Name.Equals(Block))
        {
            currentTrackEntry.TimeScale = DOWN_BLOCK_ANIMATION_DURATION / animationDuration;
        }
    }

    public void BlockAnimationComplete()
    {
        var currentTrackEntry = _skeletonAnimation.AnimationState.GetCurrent(0);

        if (currentTrackEntry.Animation.Name.Equals(Block))
        {
            // Speeds the entry up and invokes its completion handlers immediately instead of
            // waiting for the clip to end.
            currentTrackEntry.TimeScale = 100f;
            currentTrackEntry.OnComplete();
        }
    }

    public void StartIdleAnimation(float delay = 0f, bool forceReset = false, string idleAnimationName = "")
    {
        // Null or empty picks a random idle clip.
        if (string.IsNullOrEmpty(idleAnimationName))
        {
            idleAnimationName = IdleAnimation.GetRandomElement();
        }

        if (!Mathf.Approximately(0f, delay))
        {
            _lastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(idleAnimationName, true, delay,
                IDLE_ANIMATION_TIME_SCALE, forceReset));
        }
        else
        {
            StartAnimation(idleAnimationName, true, IDLE_ANIMATION_TIME_SCALE, forceReset);
        }
    }

    public void ForceStopLastDelayedAnimation()
    {
        // Stops only the last started coroutine; the field is not cleared here, but a coroutine
        // that already fired cleared it itself.
        if (null != _lastDelayedCorountine)
        {
            StopCoroutine(_lastDelayedCorountine);
        }
    }

    private void OnNoLoopAnimationComplete(TrackEntry trackEntry)
    {
        // A finished block restores movement if requested and always unlocks rotation.
        if (trackEntry.Animation.Name.Equals(Block))
        {
            if (_resetPlayerCantMoveFlagAfterAnimationEnd)
            {
                _contenderScript.Movement.CantMove = false;
            }
            
            _lockRotation = false;
        }

        // Removed before restarting so the forced start below, which completes a current block
        // early, cannot call this again.
        trackEntry.Complete -= OnNoLoopAnimationComplete;

        if (_contenderScript.Movement.IsMovement)
        {
            // forceReset lets the finished one-shot, still current, give way regardless of
            // priority.
            StartRunAnimation(0f, true);
        }
        else
        {
            StartIdleAnimation(0f, true);
        }
    }

    private ContenderAnimationType GetAnimationTypeFromName(string vrpName)
    {
        // Names matching no action, including every idle clip, map to Idle.
        if (string.Compare(vrpName, Run) == 0)
        {
            return ContenderAnimationType.Run;
        }

        if (string.Compare(vrpName, BallBounceTop) == 0)
        {
            return ContenderAnimationType.BallBounceTop;
        }

        if (string.Compare(vrpName, BallBounceBottom) == 0)
        {
            return ContenderAnimationType.BallBounceBottom;
        }

        if (string.Compare(vrpName, Attack) == 0)
        {
            return ContenderAnimationType.Attack;
        }

        if (string.Compare(vrpName, AttackJump) == 0)
        {
            return ContenderAnimationType.AttackJump;
        }

        if (string.Compare(vrpName, Block) == 0)
        {
            return ContenderAnimationType.Block;
        }

        if (string.Compare(vrpName, Trick) == 0)
        {
            return ContenderAnimationType.Trick;
        }

        return ContenderAnimationType.Idle;
    }

    private string GetAnimationNameFromType(ContenderAnimationType vrpType)
    {
        switch (vrpType)
        {
            case ContenderAnimationType.Run:
                return Run;
            case ContenderAnimationType.BallBounceTop:
                return BallBounceTop;
            case ContenderAnimationType.BallBounceBottom:
                return BallBounceBottom;
            case ContenderAnimationType.Attack:
                return Attack;
            case ContenderAnimationType.AttackJump:
                return AttackJump;
            case ContenderAnimationType.Block:
                return Block;
            case ContenderAnimationType.Trick:
                return Trick;
            default:
                // Idle maps to the first idle clip, which is what GetAnimationTime measures.
                return IdleAnimation[0];
        }
    }

    [CoreRegisterEventHandler(typeof(GameServingPreparePositionsEvent), false)]
    private void OnGameServingPreparePositions(object sender, EventArgs arg)
    {
        // Serve positioning resets both per-rally flags.
        _playerTeamScored = false;

        _movementBeforeServe = true;
    }

    [CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent), false)]
    private void OnGameServingOnPositions(object sender, EventArgs arg)
    {
        var serveEvent = arg as GameServingOnPositionsEvent;
        // Only contenders of the team carried by the event face the net.
        if (serveEvent?.Team == _contenderScript.TeamScript)
        {
            LookAtNet();
        }
    }

    [CoreRegisterEventHandler(typeof(TeamScoredPointEvent), false)]
    private void OnTeamScoredPoint(object sender, EventArgs arg)
    {
        // Stops ball facing on later arrivals until serve positioning resets it.
        _playerTeamScored = true;
    }

    [CoreRegisterEventHandler(typeof(ContenderTouchBallEvent), false)]
    private void PlayerTouchBall(object sender, EventArgs arg)
    {
        // Only a serve touch ends the pre-serve phase.
        if (((ContenderTouchBallEvent) arg).TouchBallInfo.TouchType != Touches.TouchType.Serve)
        {
            return;
        }

        _movementBeforeServe = false;
    }
}
