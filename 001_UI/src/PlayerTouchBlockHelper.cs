/*
 * Runs a player's block as three chained timed phases: rising, holding and lowering.
 * StartBlockSequence starts the rise lerp and locks the player's movement. When each lerp
 * finishes, its state handler starts the next phase, and the end of lowering lifts the lock and
 * restores the net plane height. FixedUpdate advances all three lerps. The arm hitboxes are
 * enabled and raised during the rise, stay up through the hold, and are disabled as lowering
 * starts; any ball they touch is reported to the player's block action. Init must supply the
 * player before a block starts, because almost every step reads it.
 */
using UnityEngine;

/// <summary>
/// Player touch block helper.
/// </summary>
public class PlayerTouchBlockHelper : EventsBase, I_Player {

    /// <summary>
    /// Delay before the rise lerp starts. It is also added into the total block time that is
    /// compared with the block animation length. It starts at 0, the float default.
    /// </summary>
    public static float BLOCK_DELAY_TO_ANIMATION;

    public PlayerBlockInfo BlockLeftArm;
    public PlayerBlockInfo BlockRightArm;

    public GameObject ViewLeftArm;
    public GameObject ViewRightArm;


    /// <summary>
    /// Chooses between animations started phase by phase, each with its lerp's duration, and a
    /// single full block animation started once.
    /// </summary>
    private static bool BLOCK_ANIM_WITH_CONNECTED_WITH_TIMES = true;
    /// <summary>
    /// Shared by all instances. It is the duration of both the rise lerp and the rise animation.
    /// </summary>
    public static float TimeToUpPosAnimations = 0.4f;


    /// <summary>
    /// Set when a block starts. It tells OnBlockEnd whether it must lift the movement lock.
    /// </summary>
    private bool vrcInvokeCantMoveOnEndBlock;

    private LerpScript vrcUpLerp;
    private LerpScript vrcStayLerp;
    private LerpScript vrcDownLerp;

    private Vector3 vrcStartPosArmRight;
    private Vector3 vrcStartPosArmLeft;
    private Vector3 vrcEndPosArmRight;
    private Vector3 vrcEndPosArmLeft;

    /// <summary>
    /// Movement target saved when a block starts, so the player can resume walking to it
    /// afterwards. It stays null until a block starts while the game is playing.
    /// </summary>
    private Vector3? vrcMovementEndPos = null;
    /// <summary>
    /// Guards OnBlockActivate, so arm setup runs once per block even though rise value callbacks
    /// arrive repeatedly.
    /// </summary>
    private bool vrcBlockActivated = false;

    /// <summary>
    /// Set by each StartBlockSequence call. While it is true, IsGamePlaying reports true whatever
    /// the game state.
    /// </summary>
    private bool vrcDebug = false;

    #region I_Player implementation
    /// <summary>
    /// Init the specified vrpPlayer.
    /// </summary>
    /// <param name="vrpPlayer">Vrp player.</param>
    public void Init (PlayerScript vrpPlayer)
    {
        // Must run before StartBlockSequence or any arm collision, since both dereference the
        // player.
        Pr_Player = vrpPlayer;
    }


    public PlayerScript Pr_Player
    {
        get;
        internal set;
    }

    public NetPlaneScript Pr_NetPlane
    {
        get;
        internal set;
    }

    #endregion

    #region Block properties

    /// <summary>
    /// Used in two ways. The rise value handler treats it as the final fraction of the normalized
    /// rise during which the arms are active. The non-phased branch of OnBlockStarted adds it as
    /// seconds to the total block time.
    /// </summary>
    public float Pr_TimeToUpPos
    {
        get;
        set;
    }

    public float Pr_TimeInStayPos
    {
        get;
        set;
    }

    public float Pr_TimeToDownPos
    {
        get;
        set;
    }

    public float Pr_MaxArmXPos
    {
        get;
        set;
    }

    public float Pr_MinArmXPos
    {
        get;
        set;
    }

    /// <summary>
    /// Offsets applied to each arm's local x when the block activates. See SetLeftArmXTransition
    /// and SetRightArmXTransition for the mirrored clamping.
    /// </summary>
    public float Pr_LeftArmTransponseXValue
    {
        get;
        set;
    }

    public float Pr_RightArmTransponseXValue
    {
        get;
        set;
    }

    public bool Pr_ActivateLeftArm
    {
        get;
        set;
    }

    public bool Pr_ActiviateRightArm
    {
        get;
        set;
    }

    #endregion

    #region Monobehavior methods

    private void Awake()
    {
        // Lerp preparations
        vrcUpLerp = new LerpScript();
        // Only rise and lowering report values; the hold lerp is watched only for its end.
        vrcUpLerp.Ev_StateChanged += OnEventLerpUpStateChanged;
        vrcUpLerp.Ev_ValueChanged += OnEventLerpUpValueChanged;

        vrcStayLerp = new LerpScript();
        vrcStayLerp.Ev_StateChanged += OnEventLerpStayStateChanged;

        vrcDownLerp = new LerpScript();
        vrcDownLerp.Ev_StateChanged += OnEventLerpDownStateChanged;
        vrcDownLerp.Ev_ValueChanged += OnEventLerpDownValueChanged;

        // Subscribing here, before Start, means arm contacts are reported as soon as the colliders
        // are enabled.
        InitBlockColliders();
    }

    // Use this for initialization
    private void Start () {

        // May stay null; block start and block end both check for that before setting the net
        // plane height.
        Pr_NetPlane = FindObjectOfType<NetPlaneScript>();

    }
    #endregion

    #region collider methods

    private bool IsGamePlaying()
    {
        if (vrcDebug)
        {
            return true;
        }
        return Pr_Player.Pr_TeamScript.Pr_GameRules.IsGamePlaying();
    }

    private void OnEventCollidedWithBall(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus)
    {
		// The collider, contact point and status are ignored; only the contact is forwarded,
		// together with the game's ball. Disabled colliders raise no contacts, so this fires only
		// between arm activation and the start of lowering.
		Pr_Player.Pr_ActionBlock.BallIsBlockedEvent (Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_Ball);
    }
    #endregion

	private void FixedUpdate ()
    {
        // The lerps are advanced only from here, so each phase's callbacks arrive at the physics
        // rate.
        vrcUpLerp.OnUpdateFunctionCalled();
        vrcDownLerp.OnUpdateFunctionCalled();
        vrcStayLerp.OnUpdateFunctionCalled();
	}

    private void OnEventLerpUpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {

        // A forward rise that has finished (started is false) hands over to the hold phase; other
        // notifications are ignored.
        if (!vrpStarted && vrpForward == true)
        {
            StartStayLerp();
        }
    }

    private void OnBlockActivate()
    {
        if (vrcBlockActivated)
        {
            return;
        }
        vrcBlockActivated = true;
        SetLeftArmColliderEnabled(Pr_ActivateLeftArm);
        SetRightArmColliderEnabled(Pr_ActiviateRightArm);
        SetLeftArmXTransition(Pr_LeftArmTransponseXValue);
        SetRightArmXTransition(Pr_RightArmTransponseXValue);
        ChangeBlockRotationOnStartBlock();
    }

    private void OnBlockDeactivate()
    {
        vrcBlockActivated = false;
        SetLeftArmColliderEnabled(false);
        SetRightArmColliderEnabled(false);
        SetBlockRotation(0);
    }

    private void OnEventLerpUpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // The arms activate only once the normalized rise value reaches 1 - Pr_TimeToUpPos, and
        // the remaining span is rescaled to 0..1 to move the hitboxes. Example: Pr_TimeToUpPos 0.4
        // gives a threshold of 0.6, and a value of 0.8 maps to (0.8 - 0.6) / 0.4 = 0.5, halfway
        // between the start and raised centres.
        float vrlBlockActivatedTime = (1 - Pr_TimeToUpPos);
        if (vrpTime >= vrlBlockActivatedTime || Mathf.Approximately(vrpTime, vrlBlockActivatedTime))
        {
            OnBlockActivate();
            float vrlCurrentTime = (vrpTime - vrlBlockActivatedTime) / Pr_TimeToUpPos;
            // Left Arm
            Vector3 vrlCenterPos = Vector3.Lerp(vrcStartPosArmLeft, vrcEndPosArmLeft, vrlCurrentTime);
            SetLeftArmColliderCenter(vrlCenterPos);
            // Right Arm
            vrlCenterPos = Vector3.Lerp(vrcStartPosArmRight, vrcEndPosArmRight, vrlCurrentTime);
            SetRightArmColliderCenter(vrlCenterPos);
        }
    }

    private void OnEventLerpStayStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (!vrpStarted)
        {
            if (vrpForward)
            {
                StartBlockDown();
            }
        }
    }

    private void OnEventLerpDownStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if (!vrpStarted)
        {
            if (vrpForward)
            {
                OnBlockEnd();
            }
        }
    }

    private void OnEventLerpDownValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        // Lowering runs the rise path backwards, returning the centres from the raised y to the
        // positions captured at block start. The colliders are already disabled by this point.
        Vector3 vrlCenterPos = Vector3.Lerp(vrcEndPosArmLeft, vrcStartPosArmLeft, vrpTime);
        SetLeftArmColliderCenter(vrlCenterPos);

        vrlCenterPos = Vector3.Lerp(vrcEndPosArmRight, vrcStartPosArmRight, vrpTime);
        SetRightArmColliderCenter(vrlCenterPos);
    }

    public void StartBlockSequence(bool vrpDebug)
    {
        vrcDebug = vrpDebug;
        // If any phase is still running, the call does nothing, so overlapping requests cannot
        // restart or stack a sequence. The debug flag is still updated.
        if (vrcUpLerp.Pr_Lerping || vrcDownLerp.Pr_Lerping || vrcStayLerp.Pr_Lerping)
        {
            return;
        }
        vrcUpLerp.Pr_LerpForwardAndBackward = false;
        vrcUpLerp.Pr_UseUnscaledTime = false;
        // OnBlockStarted runs immediately, before the static delay has elapsed.
        vrcUpLerp.StartLerpDelayed(BLOCK_DELAY_TO_ANIMATION, TimeToUpPosAnimations);
        OnBlockStarted();
    }

    private void StartStayLerp()
    {
        if (BLOCK_ANIM_WITH_CONNECTED_WITH_TIMES)
        {
            // The hold animation receives the same duration value as the hold lerp.
            Pr_Player.Pr_Animation.StartBlockStayAnimation(Pr_TimeInStayPos);
        }

        SetDebugColor(Color.red);
        vrcStayLerp.Pr_LerpForwardAndBackward = false;
        vrcStayLerp.Pr_UseUnscaledTime = false;
        vrcStayLerp.StartLerp(Pr_TimeInStayPos);
    }

    private void StartBlockDown()
    {
        if (BLOCK_ANIM_WITH_CONNECTED_WITH_TIMES)
        {
            Pr_Player.Pr_Animation.StartBlockDownAnimation(Pr_TimeToDownPos);
        }

        // Colliders turn off and the rotation resets at the start of lowering, not at its end.
        OnBlockDeactivate();
        vrcDownLerp.Pr_LerpForwardAndBackward = false;
        vrcDownLerp.Pr_UseUnscaledTime = false;
        vrcDownLerp.StartLerp(Pr_TimeToDownPos);
    }

    private void OnBlockStarted()
    {
        // When the game is not playing and debug is off, this returns before locking movement,
        // starting animations, capturing arm positions or setting the net plane height. The rise
        // lerp that was already started keeps running.
        if (!IsGamePlaying())
        {
            return;
        }
        // Saved before the lock so that OnBlockEnd can resume this target.
        vrcMovementEndPos = Pr_Player.Pr_Movement.Pr_EndPos;
        // Block has started so the player cant move anymore
        Pr_Player.Pr_Movement.Pr_CantMove = true;

        if (BLOCK_ANIM_WITH_CONNECTED_WITH_TIMES)
        {
            vrcInvokeCantMoveOnEndBlock = true;
            Pr_Player.Pr_Animation.StartBlockUpAnimation(TimeToUpPosAnimations, 0);
        }
        else
        {
            // Sum of the static delay and the three phase properties.
            float vrlBlockAnimationTime = BLOCK_DELAY_TO_ANIMATION + Pr_TimeToUpPos + Pr_TimeInStayPos + Pr_TimeToDownPos;

            // If the block animation is shorter than that sum, this helper lifts the movement lock
            // at block end. Otherwise the negated flag is passed to StartBlockFullAnimation.
            if (Pr_Player.Pr_Animation.GetAnimationTime(En_PlayerAnimationType.Block) < vrlBlockAnimationTime)
            {
                vrcInvokeCantMoveOnEndBlock = true;
            }
            else
            {
                vrcInvokeCantMoveOnEndBlock = false;
            }

            Pr_Player.Pr_Animation.StartBlockFullAnimation(0, !vrcInvokeCantMoveOnEndBlock);
        }
        
        Pr_Player.Pr_Animation.LookAtNetUntilCantMove();

        vrcStartPosArmLeft = GetLeftArmBlockColliderCenter();
        vrcEndPosArmLeft = vrcStartPosArmLeft;
        // The raised position keeps the captured x and z and sets only local y to 2.5. If an arm
        // collider is missing, its start position is Vector3.zero.
        vrcEndPosArmLeft.y = 2.5f;

        vrcStartPosArmRight = GetRightArmBlockColliderCenter();
        vrcEndPosArmRight = vrcStartPosArmRight;
        vrcEndPosArmRight.y = 2.5f;

        SetDebugColor(Color.green);


        if (Pr_NetPlane != null)
        {
            Pr_NetPlane.SetPlaneOnHeight(MatchConstants.NET_PLANE_HEIGHT_BLOCK);
        }
    }

    private bool IsBallOnOtherSide()
    {
        BallScript vrlBallScript = Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_Ball;

        Vector3 vrlBallPos = vrlBallScript.transform.position;
        // Opposite signs of z put the ball and this object on different sides of z = 0. Example:
        // ball z 3 and helper z -2 give -6, so the result is true. A zero on either side gives
        // false.
        return vrlBallPos.z * transform.position.z < 0;
    }

    private void OnBlockEnd()
    {
        if (BLOCK_ANIM_WITH_CONNECTED_WITH_TIMES)
        {
            Pr_Player.Pr_Animation.BlockAnimationComplete();
        }

        // Movement resumes only if this block took the lock.
        if (vrcInvokeCantMoveOnEndBlock)
        {
            Pr_Player.Pr_Movement.Pr_CantMove = false;

            // Automatic resumption needs all four: a saved target, no newer movement command, the
            // ball on the other side of z = 0, and the game playing. Otherwise the player stays
            // where the block left them.
            if (vrcMovementEndPos != null
                && Pr_Player.Pr_Movement.Pr_LastCommand == null
                && IsBallOnOtherSide()
                && IsGamePlaying())
            {
                Pr_Player.Pr_Movement.MovePlayerToPosition((Vector3)vrcMovementEndPos, En_PlayerMovementType.NORMAL, false, false);
            }

        }

        if (Pr_NetPlane != null)
        {
            Pr_NetPlane.SetPlaneOnHeight(MatchConstants.NET_HEIGHT);
        }
    }

    private void SetDebugColor(Color vrpColor)
    {
        if (Debug.isDebugBuild)
        {
            if (ViewLeftArm != null)
            {
                ViewLeftArm.GetComponent<MeshRenderer>().material.SetColor("_Color", vrpColor);
            }
            if (ViewRightArm != null)
            {
                ViewRightArm.GetComponent<MeshRenderer>().material.SetColor("_Color", vrpColor);
            }
        }
    }

    public void SetBlockCollidersDisabled()
    {
        // Turns the hitboxes off without clearing vrcBlockActivated or the rotation. A rise that
        // has already activated the arms therefore will not enable them again.
        SetLeftArmColliderEnabled(false);
        SetRightArmColliderEnabled(false);
    }

    private void ChangeBlockRotationOnStartBlock()
    {
        // The tilt is mirrored by team side: -5 degrees about x for the team flagged up, and 5
        // degrees otherwise.
        if (Pr_Player.Pr_TeamScript.IsTeamUp)
        {
            SetBlockRotation(-5);
        }
        else
        {
            SetBlockRotation(5);
        }
    }

    private void SetBlockRotation(float vrpRotation)
    {
        Quaternion vrlRot = transform.rotation;
        Vector3 vrlEulerAngles = vrlRot.eulerAngles;
        // Only the x Euler angle is replaced; the y and z of the current world rotation are kept.
        vrlEulerAngles.x = vrpRotation;
        vrlRot.eulerAngles = vrlEulerAngles;
        transform.rotation = vrlRot;
    }

    private Vector3 GetLeftArmBlockColliderCenter()
    {
        if (IsLeftArmColliderValid())
        {
            return BlockLeftArm.BlockCollider.center;
        }
        return Vector3.zero;
    }

    private Vector3 GetRightArmBlockColliderCenter()
    {
        if (IsRightArmColliderValid())
        {
            return BlockRightArm.BlockCollider.center;
        }
        return Vector3.zero;
    }

    private void SetLeftArmXTransition(float vrpNewX)
    {
        if (IsLeftArmColliderValid())
        {
            // If we have to transit bcause of net effect, the verticalBlock must be moving to left a little bit (think of Perspective)
            Vector3 vrlPlayerLocalPos = BlockLeftArm.BlockCollider.gameObject.transform.localPosition;
            // The left arm mirrors the right on negative x. It starts at -Pr_MaxArmXPos and moves
            // toward -Pr_MinArmXPos by the offset. Example with max 1 and min 0.2: offset 0.3
            // gives -0.7, and offset 1 gives 0, clamped to -0.2.
            float max = -Pr_MaxArmXPos;
            float min = -Pr_MinArmXPos;

            float newVal = max + vrpNewX;

            newVal = Mathf.Clamp(newVal, max, min);
            vrlPlayerLocalPos.x = newVal;
            BlockLeftArm.BlockCollider.gameObject.transform.localPosition = vrlPlayerLocalPos;
        }
    }

    private void SetRightArmXTransition(float vrpNewX)
    {
        if (IsRightArmColliderValid())
        {
            // If we have to transit bcause of net effect, the verticalBlock must be moving to left a little bit (think of Perspective)
            Vector3 vrlPlayerLocalPos = BlockRightArm.BlockCollider.gameObject.transform.localPosition;
            float max = Pr_MaxArmXPos;
            float min = Pr_MinArmXPos;

            // Example with max 1 and min 0.2: offset 0.3 gives 0.7, and offset 1 gives 0, clamped
            // up to 0.2.
            float newVal = max - vrpNewX;

            newVal = Mathf.Clamp(newVal, min, max);
            vrlPlayerLocalPos.x = newVal;
            BlockRightArm.BlockCollider.gameObject.transform.localPosition = vrlPlayerLocalPos;
        }
    }

    private void SetLeftArmColliderCenter(Vector3 vrpCenter)
    {
        if (IsLeftArmColliderValid())
        {
            // HITBOX
            BlockLeftArm.BlockCollider.center = vrpCenter;
        }
        // For debug
        if (Debug.isDebugBuild && ViewLeftArm != null)
        {
            ViewLeftArm.transform.localPosition = vrpCenter;
        }
    }

    private void SetRightArmColliderCenter(Vector3 vrpCenter)
    {
        if (IsRightArmColliderValid())
        {
            // HITBOX
            BlockRightArm.BlockCollider.center = vrpCenter;
        }
        // For debug
        if (Debug.isDebugBuild && ViewRightArm != null)
        {
            ViewRightArm.transform.localPosition = vrpCenter;
        }
    }

    private bool IsLeftArmColliderValid()
    {
        // An arm counts only when its info, its collider-info component and its collider are all
        // assigned. Every arm operation silently skips an arm that fails this check.
        return BlockLeftArm != null && BlockLeftArm.BlockColliderInfo != null && BlockLeftArm.BlockCollider != null;
    }

    private bool IsRightArmColliderValid()
    {
        return BlockRightArm != null && BlockRightArm.BlockColliderInfo != null && BlockRightArm.BlockCollider != null;
    }


    private void InitBlockColliders()
    {
        if (IsLeftArmColliderValid())
        {
            BlockLeftArm.BlockColliderInfo.Ev_OnCollided += OnEventCollidedWithBall;
        }
        if (IsRightArmColliderValid())
        {
            BlockRightArm.BlockColliderInfo.Ev_OnCollided += OnEventCollidedWithBall;
        }
    }

    private void SetLeftArmColliderEnabled(bool vrpEnabled)
    {
        if (IsLeftArmColliderValid())
        {
            BlockLeftArm.BlockCollider.enabled = vrpEnabled;
        }
        // For debug
        if (Debug.isDebugBuild && ViewLeftArm != null)
        {
            ViewLeftArm.SetActive(vrpEnabled);
        }
    }

    private void SetRightArmColliderEnabled(bool vrpEnabled)
    {
        if (IsRightArmColliderValid())
        {
            BlockRightArm.BlockCollider.enabled = vrpEnabled;
        }
        // For debug
        if (Debug.isDebugBuild && ViewRightArm != null)
        {
            ViewRightArm.SetActive(vrpEnabled);
        }
    }
}
