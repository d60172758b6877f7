/*
 * Drives a player's Spine skeleton in two ways: it starts animations on track 0, each at its own
 * speed, and it turns SkeletonObj to face the net, the ball or a given point. Every start goes
 * through StartAnimation. Unless forced, that method drops a request whose level in
 * vrcHierarchyLevel is below the playing one. Non-looping clips hook their completion so the
 * player falls back to run or idle. Delayed starts run as coroutines, and a counter lets only the
 * newest one clear vrcLastDelayedCorountine. Facing follows game events and Update: large turns
 * are spread over time by a LerpScript, small ones snap, and Block has phases whose speed is
 * rescaled to fit requested durations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class PlayerAnimation : EventsBase {

	public SkeletonAnimation SkeletonAnimation;
    [SpineAnimation]
    public string Run;
    [SpineAnimation]
    public string BallBounceTop;
    [SpineAnimation]
    public string BallBounceBottom;
    [SpineAnimation]
    public string Attack;
    [SpineAnimation]
    public string AttackJump;
    [SpineAnimation]
    public string Block;
    [SpineAnimation]
    public string Trick;
    /// <summary>
    /// Must hold at least one name: StartIdleAnimation picks from it at random and
    /// GetAnimationNameFromType returns element 0 for Idle.
    /// </summary>
    [SpineAnimation]
    public string[] IdleAnimation;


	/// <summary>
	/// Playback speeds per clip; GetAnimationTime divides clip length by these, so a 1.1 s attack
	/// clip at 2.2 lasts 0.5 s.
	/// </summary>
	private float IdleAnimationTimeScale = 1.2f;
	private float RunAnimationTimeScale = 1f;
	private float BallBounceTopAnimationTimeScale = 1.2f;
	private float BallBounceBottomAnimationTimeScale = 1.4f;
	private float AttackAnimationTimeScale = 2.2f;
	private float AttackJumpAnimationTimeScale = 1.5f;
	private float BlockAnimationTimeScale = 1f;
	private float TrickAnimationTimeScale = 1.3f;

	/// <summary>
	/// Priority per animation name: Block 3, hits and tricks 2, run and idle clips 0.
	/// Dictionary.Add throws on a repeated key, so all configured names must differ.
	/// </summary>
	private Dictionary<string, int> vrcHierarchyLevel;

    public delegate void OnAnimationStarted(PlayerAnimation vrpSender, En_PlayerAnimationType vrpType);
    public event OnAnimationStarted Ev_OnAnimationStarted;

	public GameObject SkeletonObj;

	/// <summary>
	/// A looping entry, or a one-shot still running on track 0, is reported by type; a finished
	/// one-shot reads as Idle. Names matching no field also give Idle.
	/// </summary>
	public En_PlayerAnimationType Pr_CurrentAnimation {
        get {
			TrackEntry vrlTrackEntry = SkeletonAnimation.AnimationState.GetCurrent(0);
            if (vrlTrackEntry.Loop || !vrlTrackEntry.IsComplete) {
                return GetAnimationTypeFromName(vrlTrackEntry.Animation.name);
			}

			return En_PlayerAnimationType.Idle;
		}
    }

    private PlayerScript Pr_Player { get; set; }
    private BallScript Pr_Ball { get; set; }

    private GameRules vrcGameRules;
	public bool ForceAnimationPlay;
	public bool AnimationEnable;

	/// <summary>
	/// Set by StartBlockFullAnimation and read when Block completes, to decide whether Pr_CantMove
	/// is cleared.
	/// </summary>
	private bool ResetPlayerCantMoveFlagAfterAnimEnd;

    private bool vrcLookAtBall;
    private bool vrcPlayerTeamScored;
    private bool vrcLockRotation;
    /// <summary>
    /// While set, Update stops following the ball; Update clears it as soon as Pr_CantMove is
    /// false.
    /// </summary>
    private bool vrcLookAtNetUntilCantMove;
    /// <summary>
    /// True from serve preparation until a Strike touch; OnPlayerGotToPosition faces the net while
    /// it holds and the ball after.
    /// </summary>
    private bool vrcMovementBeforeServe = true;

	/// <summary>
	/// Seconds for a full 360 degree turn; a lerped turn takes the matching share of it.
	/// </summary>
	public float RotateAroundTime = 2f;
	public float MinBallPlayerDistanceIgnore = 3f;
	public int LerpMinAngle = 25;

	/// <summary>
	/// Reference lengths of the block phases, divided by a requested duration to get a time scale:
	/// 0.51 over 0.34 s gives 1.5.
	/// </summary>
	private float vrcUpBlockAnimDuration = 0.51f;
	private float vrcStayBlockAnimDuration = 0.1f;
	private float vrcDownBlockAnimDuration = 0.157f;

	private LerpScript vrcLookAtLerp;
	private Vector3 vrcLookEndPositon;
	private Vector3 vrcLookStartPosition;

	/// <summary>
	/// The counter numbers each delayed start so a coroutine can tell whether it is still the
	/// latest one.
	/// </summary>
	private Coroutine vrcLastDelayedCorountine;
	private int vrcDelayedCorountineCounter;

    /// <summary>
    /// 60% of the attack's real duration: a 1.1 s clip at scale 2.2 lasts 0.5 s, giving 0.3 s.
    /// </summary>
    public float Pr_TimeStrikeUp {
        get {
            return 0.6f * Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.Attack);
        }
    }
	
    private void Awake() {
        vrcLookEndPositon = Vector3.zero;
        vrcLookStartPosition = Vector3.zero;

        // Runs in Awake because it reads the inspector-set names; each must be distinct, and
        // StartAnimation looks every name up here.
        InitHierarchyAnimation();

        Pr_Player = GetComponent<PlayerScript>();
        Pr_Ball = FindObjectOfType<BallScript>();
        Pr_EventsManager.Ev_GameServingPreparePositions += OnGameServingPreparePositions;
        Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
        Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
		Pr_EventsManager.Ev_PlayerTouchedBall += OnPlayerTouchedBall;

        // Created here so Update and LookAt always find a lerp object.
        vrcLookAtLerp = new LerpScript();
        vrcLookAtLerp.Ev_ValueChanged += OnLookAtLerpValueChanged;
	}

    private void Start() {
        vrcGameRules = FindObjectOfType<GameRules>();

        // Relies on Pr_Player, which Awake has already set.
        Pr_Player.Pr_Movement.Ev_OnPlayerGotToPosition += OnPlayerGotToPosition;
        InitAnimation();
    }

    private void InitHierarchyAnimation() {
        vrcHierarchyLevel = new Dictionary<string, int>();
        
        vrcHierarchyLevel.Add(Block, 3);

        vrcHierarchyLevel.Add(BallBounceBottom, 2);
        vrcHierarchyLevel.Add(BallBounceTop, 2);
        vrcHierarchyLevel.Add(Attack, 2);
        vrcHierarchyLevel.Add(AttackJump, 2);
        vrcHierarchyLevel.Add(Trick, 2);

        vrcHierarchyLevel.Add(Run, 0);
        
        foreach (var vrlIdleAnim in IdleAnimation) {
            vrcHierarchyLevel.Add(vrlIdleAnim, 0);
        }
    }

    private void InitAnimation() {
        // Each time a track entry starts, the skeleton returns to its setup pose, so keys left by
        // the previous clip do not carry over.
        SkeletonAnimation.state.Start += (state) => SkeletonAnimation.skeleton.SetToSetupPose() ;
    }

	private void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender) {
        // Keeps OnPlayerGotToPosition from turning to the ball until serve preparation clears it.
        vrcPlayerTeamScored = true;
    }

	private void OnGameServingPreparePositions(int vrpTeamIdServing, GameRules vrpGameRules) {
        vrcPlayerTeamScored = false;
        vrcMovementBeforeServe = true;
    }

    private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender) {
        if (vrpTeam == Pr_Player.Pr_TeamScript) {
            LookAtNet();
        }
    }

    private void OnPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender) {
        if (vrpInfo.Pr_TouchType == En_PlayerTouchType.Strike) {
            vrcMovementBeforeServe = false;
        }
    }

    /// <summary>
    /// Arriving always requests idle, which the priority check may drop. Facing then changes only
    /// outside TrainerTime: the net before the first strike, otherwise the ball unless the own team
    /// has scored.
    /// </summary>
    private void OnPlayerGotToPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled) {
        StartIdleAnimation();

        if (Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_GameState == En_GameState.TrainerTime)
            return;

        if (vrcMovementBeforeServe) {
            LookAtNet();
        } else if (!vrcPlayerTeamScored) {
            LookAtBall(true);
        }
    }

    /// <summary>
    /// The order matters: first ball following, then the net flag is released, then the lerp
    /// advances, which calls OnLookAtLerpValueChanged.
    /// </summary>
    private void Update() {
        if (vrcLookAtBall && !vrcLookAtNetUntilCantMove) {
            LookAtBall(false);
        }

        if (vrcLookAtLerp != null) {
            if (vrcLookAtNetUntilCantMove && !Pr_Player.Pr_Movement.Pr_CantMove) {
                vrcLookAtNetUntilCantMove = false;
            }
            vrcLookAtLerp.OnUpdateFunctionCalled();
        }
    }

    public void LookAtNet() {
        vrcLookAtBall = false;
        // The target is a point on the z = 0 line, with x jittered within ±0.8 around 0.
        float vrlRandomX = UnityEngine.Random.Range(-0.8f, 0.8f);
        LookAt(new Vector3(vrlRandomX, transform.position.y, 0), true);
    }

    public void LookAtNetUntilCantMove() {
        vrcLookAtNetUntilCantMove = true;
        // The target is straight along z to the z = 0 line, keeping the player's own x.
        LookAt(new Vector3(transform.position.x, transform.position.y, 0), true);
    }

    public void LookForward() {
        vrcLookAtBall = false;
        Vector3 targetPostition = transform.position;
        targetPostition.z = 0;

        LookAt(targetPostition, true);
    }

    /// <summary>
    /// LookAt returns at once while locked, and ball following is switched off either way.
    /// </summary>
    public void SetLookLocked(bool vrpLocked) {
        vrcLookAtBall = false;
        vrcLockRotation = vrpLocked;
    }
    
    /// <summary>
    /// Within MinBallPlayerDistanceIgnore no turn happens, but following stays on so Update tries
    /// again each frame. With false, a running lerp is left to finish.
    /// </summary>
    public void LookAtBall(bool vrpResetLerp) {
        Vector3 vrlBallPosition = Pr_Ball.transform.position;
        float vrlDistance = Vector3.Distance(transform.position, vrlBallPosition);

        if (vrlDistance < MinBallPlayerDistanceIgnore) {
            vrcLookAtBall = true;
            return;
        }
        else {
            LookAt(Pr_Ball.transform.position, vrpResetLerp);
        }
        vrcLookAtBall = true;
    }

    /// <summary>
    /// vrpForceReset lifts the lock so this turn happens; vrpForceLockAfter then holds the new
    /// facing against later calls.
    /// </summary>
    public void LookAtPoint(Vector3 vrpPoint, bool vrpForceReset = false, bool vrpForceLockAfter = false) {
        vrcLookAtBall = false;
        if (vrpForceReset)
            vrcLockRotation = false;

        LookAt(vrpPoint, true);

        if (vrpForceLockAfter)
            vrcLockRotation = true;
    }

    /// <summary>
    /// The target is flattened to the player's height. Nothing happens when locked, or while a lerp
    /// runs unless vrpResetLerp. For a 90 degree gap with RotateAroundTime 2, the lerp lasts 90 × 2
    /// / 360 = 0.5 s; gaps up to LerpMinAngle snap at once.
    /// </summary>
    private void LookAt(Vector3 vrpTarget, bool vrpResetLerp = false) {
        if (vrcLockRotation) {
            return;
        }

        Vector3 playerPosition = transform.position;
        vrpTarget.y = playerPosition.y;

        if (vrpResetLerp) {
            vrcLookAtLerp.Pr_Lerping = false;
        }

        if (vrcLookAtLerp.Pr_Lerping) {
            return;
        }

        // Determine which direction to rotate towards
        Vector3 targetDirection = vrpTarget - SkeletonObj.transform.position;

        if (targetDirection == Vector3.zero)
            return;

        var vrlTargetRotation = Quaternion.LookRotation(targetDirection);
        Quaternion vrlOriginRotation = SkeletonObj.transform.rotation;

        float vrlAngle = Quaternion.Angle(vrlOriginRotation, vrlTargetRotation);
        if (vrlAngle > LerpMinAngle) {
            vrcLookStartPosition = SkeletonObj.transform.position;
            vrcLookEndPositon = vrpTarget;
            float vrlRotateTime =  vrlAngle * RotateAroundTime / 360f;
            
            vrcLookAtLerp.StartLerp(vrlRotateTime);
        }
        else{
            vrcLookEndPositon = vrpTarget;
            SkeletonObj.transform.LookAt(vrcLookEndPositon, Vector3.up);
        }
    }

    /// <summary>
    /// Each tick blends the current rotation toward the target by vrpTime. Because it starts from
    /// wherever the skeleton is now, the turn eases in rather than following a fixed start-to-end
    /// path.
    /// </summary>
    private void OnLookAtLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime) {
        Vector3 vrlDirection = vrcLookEndPositon - vrcLookStartPosition;
        // skipping first frame
        if (vrlDirection != Vector3.zero) {
            Quaternion vrlStartRotation = Quaternion.LookRotation(vrcLookEndPositon - vrcLookStartPosition);

            SkeletonObj.transform.rotation = Quaternion.LerpUnclamped(SkeletonObj.transform.rotation, vrlStartRotation, vrpTime);
        }
    }

    /// <summary>
    /// The id is taken before waiting. An older coroutine still starts its animation after a newer
    /// one is issued; only the latest can be cancelled through ForceStopLastDelayedAnimation.
    /// </summary>
    private IEnumerator StartAnimationWithDelay(string vrpAnimName, bool vrpLoop, float vrpDelayTime, float vrpBaseTimeScale, bool vrpForceReset = false) {
        int vrlCorountineId = ++vrcDelayedCorountineCounter;
        yield return new WaitForSeconds(vrpDelayTime);

        // Cleared before starting when this is the latest delayed start, so
        // ForceStopLastDelayedAnimation does not stop a coroutine that has already finished.
        if (vrlCorountineId == vrcDelayedCorountineCounter)
            vrcLastDelayedCorountine = null;
        StartAnimation(vrpAnimName, vrpLoop, vrpBaseTimeScale, vrpForceReset);
    }

    /// <summary>
    /// Unforced: a request with a lower level than the playing one is dropped, and equal or higher
    /// levels replace it. With Block (3) playing, Run (0) is ignored, while Attack (2) over Run
    /// proceeds. Forced: the level check is skipped, but a running one-shot other than Block still
    /// wins.
    /// </summary>
    private void StartAnimation(string vrpAnimName, bool vrpLoop, float vrpBaseTimeScale, bool vrpForceReset = false) {
        Pr_Player.Pr_Costume.UpdateCostume(0);

		if (!AnimationEnable)
		{
			return;
		}

        string vrlCurrentAnimationName;
        int vrlAnimationLevel, vrlNewAnimationLevel;
        TrackEntry vrlTrackEntry;
		if (vrpForceReset == false)
		{
            vrlCurrentAnimationName = SkeletonAnimation.AnimationName;
            vrlAnimationLevel = vrcHierarchyLevel[vrlCurrentAnimationName];
            vrlNewAnimationLevel = vrcHierarchyLevel[vrpAnimName];
            if (vrlAnimationLevel > vrlNewAnimationLevel)
			{
				return;
            }
        }
        else { 
            vrlTrackEntry = SkeletonAnimation.AnimationState.GetCurrent(0);
            if (vrlTrackEntry.Animation.Name.Equals(Block)) {
                // A forced start cuts Block short through its completion path, so the lock and
                // movement state are restored.
                BlockAnimationComplete();
            } else if (!vrlTrackEntry.Loop && !vrlTrackEntry.IsComplete) {
                return;
            }
        }

        float vrlTimeScale = vrpBaseTimeScale;
        #region RS_ANIM_SWITCH
        SkeletonAnimation.skeleton.SetToSetupPose();
        Pr_Player.Pr_Costume.UpdateCostume(0);
        #endregion

        // One-shots need a game ready for play or ForceAnimationPlay; loops always pass.
        if (!vrpLoop) {
            if (!CanPlayAnimation()) {
                return;
            }
        }

        TrackEntry vrlNewTrackEntry = SkeletonAnimation.AnimationState.SetAnimation(0, vrpAnimName, vrpLoop);
        vrlNewTrackEntry.TimeScale = vrlTimeScale;

        SkeletonAnimation.skeleton.SetToSetupPose();
        Pr_Player.Pr_Costume.UpdateCostume(0);

        // Only one-shots get handlers, and their completion falls back to run or idle.
        if (!vrpLoop)
		{
            vrlNewTrackEntry.Complete += OnNoLoopAnimationComplete;
            vrlNewTrackEntry.End += OnNoLoopAnimationEnd;
		}

        if (Ev_OnAnimationStarted != null) {
            // Listeners get the mapped type, so any idle clip reports as Idle.
            Ev_OnAnimationStarted(this, GetAnimationTypeFromName(vrpAnimName));
        }
    }

	/// <summary>
	/// Compares against each configured name in turn; every idle clip and any unknown name fall
	/// through to Idle.
	/// </summary>
	private En_PlayerAnimationType GetAnimationTypeFromName(string vrpName)
    {
        if (String.Compare(vrpName, Run) == 0)
        {
            return En_PlayerAnimationType.Run;
        }
        if (String.Compare(vrpName, BallBounceTop) == 0)
        {
            return En_PlayerAnimationType.BallBounceTop;
        }
        if (String.Compare(vrpName, BallBounceBottom) == 0)
        {
            return En_PlayerAnimationType.BallBounceBottom;
        }
        if (String.Compare(vrpName, Attack) == 0)
        {
            return En_PlayerAnimationType.Attack;
        }
        if (String.Compare(vrpName, AttackJump) == 0)
        {
            return En_PlayerAnimationType.AttackJump;
		}
        if (String.Compare(vrpName, Block) == 0)
        {
            return En_PlayerAnimationType.Block;
        }
        if (String.Compare(vrpName, Trick) == 0)
        {
            return En_PlayerAnimationType.Trick;
        }

        return En_PlayerAnimationType.Idle;
    }

    /// <summary>
    /// Idle and unlisted types return the first idle clip, so idle timings always measure
    /// IdleAnimation[0].
    /// </summary>
    public String GetAnimationNameFromType(En_PlayerAnimationType vrpType)
    {
        switch (vrpType)
        {
            case En_PlayerAnimationType.Run:
                return Run;
            case En_PlayerAnimationType.BallBounceTop:
                return BallBounceTop;
            case En_PlayerAnimationType.BallBounceBottom:
                return BallBounceBottom;
            case En_PlayerAnimationType.Attack:
                return Attack;
            case En_PlayerAnimationType.AttackJump:
                return AttackJump;
            case En_PlayerAnimationType.Block:
                return Block;
            case En_PlayerAnimationType.Trick:
                return Trick;
            case En_PlayerAnimationType.Idle:
            default:
                return IdleAnimation[0];
        }
    }

    private bool CanPlayAnimation() {
        // If no GameRules was found, only ForceAnimationPlay lets one-shots start.
        return (vrcGameRules != null && vrcGameRules.IsGameReadyForPlay()) || ForceAnimationPlay;
    }

    private void OnNoLoopAnimationEnd(Spine.TrackEntry trackEntry)
    {
        string vrlAnimName = trackEntry.Animation.Name;
        trackEntry.End -= OnNoLoopAnimationEnd;
    }

    /// <summary>
    /// Block completion unlocks rotation and, if asked, frees movement. The forced restart skips
    /// the level check, which would otherwise keep the finished level 2 or 3 entry in place.
    /// </summary>
    private void OnNoLoopAnimationComplete(Spine.TrackEntry trackEntry)
    {
        string vrlAnimName = trackEntry.Animation.Name;
        if (vrlAnimName.Equals(Block))
        {
            vrcLockRotation = false;
            if (ResetPlayerCantMoveFlagAfterAnimEnd)
                Pr_Player.Pr_Movement.Pr_CantMove = false;
        }
        trackEntry.Complete -= OnNoLoopAnimationComplete;
        if (Pr_Player.Pr_Movement.IsMovement())
            StartRunAnimation(0f, true);
        else
            StartIdleAnimation(0f, true);
    }


    public void StartBallBounceTop(float vrpDelay = 0) {
        // Mathf.Approximately treats near-zero delays as none and starts at once; any other delay
        // goes through the coroutine and is recorded for cancelling.
        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(BallBounceTop, false, vrpDelay, BallBounceTopAnimationTimeScale));
        } else {
			StartAnimation(BallBounceTop, false, BallBounceTopAnimationTimeScale);
		}
    }

    public void StartBallBounceBottom(float vrpDelay = 0) {
        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(BallBounceBottom, false, vrpDelay, BallBounceBottomAnimationTimeScale));
        } else {
			StartAnimation(BallBounceBottom, false, BallBounceBottomAnimationTimeScale);
		}
    }

    public void StartAttackAnimation(float vrpDelay = 0f) {
        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(Attack, false, vrpDelay, AttackAnimationTimeScale));
        } else {
			StartAnimation(Attack, false, AttackAnimationTimeScale);
        }
    }

    public void StartAttackWithJumpAnimation(float vrpDelay = 0) {
        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(AttackJump, false, vrpDelay, AttackJumpAnimationTimeScale));
		}
        else {
			StartAnimation(AttackJump, false, AttackJumpAnimationTimeScale);
		}
    }

    public void StartTrickAnimation(float vrpDelay = 0) {
        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(Trick, false, vrpDelay, TrickAnimationTimeScale));
        } else {
			StartAnimation(Trick, false, TrickAnimationTimeScale);
		}
    }

    public void StartServeAnimation(bool vrpWithJump, float vrpDelay = 0) {
        // A jump serve plays AttackJump; otherwise the plain Attack is used.
        if (vrpWithJump) {
            StartAttackWithJumpAnimation(vrpDelay);
        } else {
            StartAttackAnimation(vrpDelay);
        }
    }

    public void StartRunAnimation(float vrpDelay = 0f, bool vrpForceReset = false) {
        // Outside Playing, run skips the level check, so it replaces higher-level loops; running
        // one-shots other than Block still keep it out.
        if (Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_GameState != En_GameState.Playing) {
            vrpForceReset = true;
        }

        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(Run, true, vrpDelay, RunAnimationTimeScale, vrpForceReset));
        } else {
			StartAnimation(Run, true, RunAnimationTimeScale, vrpForceReset);
		}
    }

    /// <summary>
    /// Real seconds, computed as clip duration divided by the fixed speed for that type. It ignores
    /// the rescaled speeds used by the block phases.
    /// </summary>
    public float GetAnimationTime(En_PlayerAnimationType vrpAnimType) {
        string vrlAnimName = GetAnimationNameFromType(vrpAnimType);

        float vrlAnimationTimeScale = IdleAnimationTimeScale;
        switch (vrpAnimType) {
            case En_PlayerAnimationType.Run:
                vrlAnimationTimeScale = RunAnimationTimeScale;
                break;
            case En_PlayerAnimationType.BallBounceTop:
                vrlAnimationTimeScale = BallBounceTopAnimationTimeScale;
                break;
            case En_PlayerAnimationType.BallBounceBottom:
                vrlAnimationTimeScale = BallBounceBottomAnimationTimeScale;
                break;
            case En_PlayerAnimationType.Attack:
                vrlAnimationTimeScale = AttackAnimationTimeScale;
                break;
            case En_PlayerAnimationType.AttackJump:
                vrlAnimationTimeScale = AttackJumpAnimationTimeScale;
                break;
            case En_PlayerAnimationType.Block:
                vrlAnimationTimeScale = BlockAnimationTimeScale;
                break;
            case En_PlayerAnimationType.Trick:
                vrlAnimationTimeScale = TrickAnimationTimeScale;
                break;
            case En_PlayerAnimationType.Idle:
            default:
                vrlAnimationTimeScale = IdleAnimationTimeScale;
                break;
        }

        // The name must exist in the skeleton data for FindAnimation to return a clip.
        return SkeletonAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(vrlAnimName).duration / vrlAnimationTimeScale;
    }


    #region BLOCK_ANIMATION

    /// <summary>
    /// Rotation is not locked here, unlike StartBlockUpAnimation. At level 3, Block is replaced
    /// only by forced starts.
    /// </summary>
    public void StartBlockFullAnimation(float vrpDelay = 0f, bool vrpResetFlagCantMove = true) {
        ResetPlayerCantMoveFlagAfterAnimEnd = vrpResetFlagCantMove;

        if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(Block, false, vrpDelay, BlockAnimationTimeScale));
        } else {
			StartAnimation(Block, false, BlockAnimationTimeScale);
		}
    }

    /// <summary>
    /// The player faces forward first, then rotation is locked until Block completes. Speed
    /// example: 0.51 / 0.255 s gives a scale of 2.
    /// </summary>
    public void StartBlockUpAnimation(float vrpAnimDuration, float vrpDelay = 0f) {
        LookForward();
        vrcLockRotation = true;

        float vrlNewAnimationTimeScale = vrcUpBlockAnimDuration / vrpAnimDuration;
        if (vrpDelay != 0) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(Block, false, vrpDelay, vrlNewAnimationTimeScale));

        } else {
			StartAnimation(Block, false, vrlNewAnimationTimeScale);
		}
    }

    /// <summary>
    /// Only retimes an entry that is already Block; otherwise it does nothing. For example, 0.1 /
    /// 0.2 s gives 0.5.
    /// </summary>
    public void StartBlockStayAnimation(float vrpAnimDuration) {
		TrackEntry animState = SkeletonAnimation.AnimationState.GetCurrent(0);
		if (animState.Animation.Name.Equals(Block))
		{
			float vrlNewAnimationTimeScale = vrcStayBlockAnimDuration / vrpAnimDuration;
			animState.timeScale = vrlNewAnimationTimeScale;
		}
    }

    /// <summary>
    /// Same check as the stay phase, with 0.157 as the reference: 0.157 / 0.314 s gives 0.5.
    /// </summary>
    public void StartBlockDownAnimation(float vrpAnimDuration) {
		TrackEntry animState = SkeletonAnimation.AnimationState.GetCurrent(0);
		if (animState.Animation.Name.Equals(Block))
		{
			float vrlNewAnimationTimeScale = vrcDownBlockAnimDuration / vrpAnimDuration;
			animState.timeScale = vrlNewAnimationTimeScale;
		}
    }

    /// <summary>
    /// Speeds the Block entry up and raises its completion directly. That runs
    /// OnNoLoopAnimationComplete, which unlocks rotation, may free movement and restarts run or
    /// idle.
    /// </summary>
    public void BlockAnimationComplete() {
		TrackEntry animState = SkeletonAnimation.AnimationState.GetCurrent(0);

		if (animState.Animation.Name.Equals(Block))
		{
			animState.timeScale = 100;
			animState.OnComplete();
		}
	}

	#endregion


	public void StartIdleAnimation(float vrpDelay = 0f, bool vrpForceReset = false, string vrpIdleAnimName = "") {
        // An empty name picks a random idle clip; the integer Random.Range excludes Length, so
        // every index stays valid.
        if (String.IsNullOrEmpty(vrpIdleAnimName))
            vrpIdleAnimName = IdleAnimation[UnityEngine.Random.Range(0, IdleAnimation.Length)];

		if (!Mathf.Approximately(0, vrpDelay)) {
            vrcLastDelayedCorountine = StartCoroutine(StartAnimationWithDelay(vrpIdleAnimName, true, vrpDelay, IdleAnimationTimeScale, vrpForceReset));
        } else {
			StartAnimation(vrpIdleAnimName, true, IdleAnimationTimeScale, vrpForceReset);
		}
    }


    /// <summary>
    /// Stops only the most recent pending delayed start; earlier ones still fire.
    /// </summary>
    public void ForceStopLastDelayedAnimation() {
        if (vrcLastDelayedCorountine != null) {
            StopCoroutine(vrcLastDelayedCorountine);
        }
    }
}
