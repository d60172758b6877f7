using UnityEngine;
using System;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Match;
using VolleyballChampionshipsMultiCommonTypes;
using Match.InGameEvents;

[System.Serializable]
public class TrailShadowEffect
{
    public TrailShadowManager TrailShadowManager;
    public bool IsActive;
}

namespace Legacy.TeamsAndContenders
{
/// <summary>
/// Owns the ball's physics, trajectory prediction, net crossing events and trail effects.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
/// <summary>
/// Script that manages ball. IF update order is wrong different bugs can happen, good example is sometimes when ball get to far from Z=0 in ball script it scores a point but that happens only if <seealso cref="BallScript"/> run before <seealso cref="Rigidbody"/> system
/// </summary>
public class BallScript : CoreBehaviour
{
    /// <summary>
    /// The ball of the loaded match scene; set when it wakes up.
    /// </summary>
    public static BallScript Instance { get; private set; }

    public Vector3 CurrentTargetPosition { get; internal set; }
    public Vector3 Pr_BallLastPosition { get; internal set; }
    public List<Ball.BallTrajectoryInfo> BallTrajectory { get; internal set; }
    public List<Ball.BallTrajectoryInfo> Pr_RealBallTrajectory { get; internal set; }
    public List<TrailShadowEffect> TrailShadowEffects;
    public Rigidbody Pr_Rigidbody { get; internal set; }
    public SphereCollider Pr_Collider { get; internal set; }
    public float ColliderRadius => Pr_Collider.radius;
    public Vector3 RigidbodyVelocity => Pr_Rigidbody.velocity;
    public SerializableVector3 SerializablePosition => transform.position;
    public ContenderScript LastContenderTouchedBall { get; internal set; }
    public ContenderTouchedBallInfo BeforeLastContenderTouchInfoDistinct { get; set; }
    public ContenderTouchedBallInfo LastContenderTouchInfo
    {
        get
        {
            return vrcLastPlayerTouchInfo;
        }
        internal set
        {
            // Before overwriting, the old touch becomes the "before last distinct" touch only if
            // the judge sees them as distinct.
            if (ContenderTouchedBallInfo.IsDistinctForJudge(BeforeLastContenderTouchInfoDistinct, vrcLastPlayerTouchInfo))
            {
                BeforeLastContenderTouchInfoDistinct = vrcLastPlayerTouchInfo;
            }
            vrcLastPlayerTouchInfo = value;
        }
    }
    public float Pr_TimeBallWillGetToTargetPosProbably { get; internal set; }

    public bool BallAddedForce { get; set; }
    /// <summary>
    /// Set by a multiplayer action while its force request waits for the server; AddForce clears
    /// it when the force is applied.
    /// </summary>
    public bool MultiplayerBallAddedForce { get; set; }
    private UpdateBallTrajectory Pr_UpdateBallTrajectory { get; set; }
    private BallTrajectoryInvokeReason Pr_InvokeReason { get; set; }

    [CoreInject]
    public BallRegister BallRegister;

    [CoreInject]
    private EffectsManager vrcEffectsManager;

    private ContenderTouchedBallInfo vrcLastPlayerTouchInfo;

    private bool vrcCanMove;
    private float vrcTimeLastBlock;
    private Vector3 vrcTimeLastBlockVelocity;

    public bool Pr_CanMove
    {
        get
        {
            return vrcCanMove;
        }
        set
        {
            vrcCanMove = value;
            OnCanMoveValueChanged();
        }
    }

    protected override void OnAwake()
    {
        Instance = this;
        Pr_Rigidbody = GetComponent<Rigidbody>();
        Pr_Collider = GetComponent<SphereCollider>();
        // Awake applies the default vrcCanMove (false), so the ball starts kinematic.
        OnCanMoveValueChanged();
    }

    private void Update()
    {
        ManageEffects();
    }

    private void Start()
    {
        // After match effects are chosen, the old trail is switched off and the new one switched
        // on.
        EffectsStoreFromMatchHelper.AddFinalCallback("BallScript", CallbackProcedure);

        EnableEffectObjectIfAny();
    }

    private void CallbackProcedure()
    {
        DeactivateActiveEffects();
        EnableEffectObjectIfAny(true);
    }


    private void EnableEffectObjectIfAny(bool vrpEnableImmediatellyIfPossible = false)
    {
        if (TrailShadowEffects != null && TrailShadowEffects.Count > 0)
        {

            // Effect ids are 1-based and 0 means none; id n maps to TrailShadowEffects[n-1], so an
            // id larger than the list size throws.
            var vrlLastEffectId = vrcEffectsManager.GetLastEffectId();

            if (vrlLastEffectId != 0)
            {
                TrailShadowEffects[vrlLastEffectId - 1].IsActive = true;
                if (vrpEnableImmediatellyIfPossible)
                {
                    // Immediate enable syncs the trail with the rally state when it is swapped in
                    // mid-game.
                    TrailShadowEffects[vrlLastEffectId - 1].TrailShadowManager.SetGameStarted(this.BallRegister.GameHasBeenStarted);
                }
            }
        }
    }

    private void DeactivateActiveEffects()
    {
        var vrlCurrentlyActiveEffects = TrailShadowEffects.FindAll(x =>
        {
            bool isTrue = true;
            return x.IsActive == isTrue;
        });
        if (vrlCurrentlyActiveEffects != null && vrlCurrentlyActiveEffects.Count > 0)
        {
            foreach (var vrlEffect in vrlCurrentlyActiveEffects) // set it off
            {
                vrlEffect.TrailShadowManager.Stop();
                vrlEffect.TrailShadowManager.gameObject.SetActive(false);
                vrlEffect.IsActive = false;
            }
        }
    }

    private void ManageEffects()
    {
        // With timeScale 0 the ball is frozen, so trail updates are skipped.
        if (TrailShadowEffects != null && TrailShadowEffects.Count > 0 && Time.timeScale > 0f) // we dont need to update effect with Timescale 0
        {
            var vrlCurrentlyActiveEffects = TrailShadowEffects.FindAll(x =>
            {
                bool isTrue = true;
                return x.IsActive == isTrue;
            });
            foreach (var vrlEffect in vrlCurrentlyActiveEffects)
            {
                ManageEffect(vrlEffect);
            }
        }
    }

    private void ManageEffect(TrailShadowEffect vrpEffect)
    {
        var vrlGameObject = GetComponent<Rigidbody>();
        if (vrlGameObject != null)
        {
            vrpEffect.TrailShadowManager.WakeUp();
            vrpEffect.TrailShadowManager.OnPositionChanged(vrlGameObject.transform.position);
        }
    }

    /// <summary>
    /// Reports false only when all three velocity axes are about zero.
    /// </summary>
    public bool HasVelocity
    {
        get
        {
            if (Mathf.Approximately(Pr_Rigidbody.velocity.z, 0))
            {
                if (Mathf.Approximately(Pr_Rigidbody.velocity.x, 0))
                {
                    if (Mathf.Approximately(Pr_Rigidbody.velocity.y, 0))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    [CoreRegisterEventHandler(typeof(ContenderTouchBallPreviousEvent))]
    private void OnEventPlayerTouchedBall(object sender, EventArgs arg)
    {
        ContenderTouchedBallInfo vrpAdditionalInfo = (arg as ContenderTouchBallPreviousEvent).TouchBallInfo;
        ContenderScript vrpPlayer = (arg as ContenderTouchBallPreviousEvent).Contender;
        LastContenderTouchedBall = vrpPlayer;
        LastContenderTouchInfo = vrpAdditionalInfo;
        if (vrpAdditionalInfo.TouchType == Touches.TouchType.Block)
        {
            //Prevent from jumping over net, if block two times right after each other
            if (Time.time - vrcTimeLastBlock < 0.5f)
            {
                var vrlBallVelocity = Pr_Rigidbody.velocity;
                vrlBallVelocity.y = vrcTimeLastBlockVelocity.y;
                AddForce(vrlBallVelocity, 1f);
            }
            else
            {
                vrcTimeLastBlock = Time.time;
                vrcTimeLastBlockVelocity = Pr_Rigidbody.velocity;
            }

            // Prediction waits one physics step so the block's new velocity is in place first.
            Pr_UpdateBallTrajectory = UpdateBallTrajectory.SkipThis;
            Pr_InvokeReason = BallTrajectoryInvokeReason.Block;
        }
    }

    [CoreRegisterEventHandler(typeof(BallTouchedNetPreviousEvent))]
    private void OnEventBallTouchedNet(object sender, EventArgs arg)
    {
        // VelocityChange of -0.6 times the velocity leaves 40% of the speed in the reverse
        // direction, e.g. z=+10 becomes -4.
        Vector3 vrlForce = Pr_Rigidbody.velocity * -0.6f;
        Pr_Rigidbody.AddForce(vrlForce, ForceMode.VelocityChange);
        Pr_UpdateBallTrajectory = UpdateBallTrajectory.SkipThis;
        Pr_InvokeReason = BallTrajectoryInvokeReason.Net;
    }

    /// <summary>
    /// Call this method to update it on next update execution
    /// <para>Wont work if it is skipping or it already calls update</para>
    /// </summary>
    public void DoUpdateBallTrajectory()
    {
        // Only a request from the idle state counts; pending SKIP_THIS or DO_UPDATE states are not
        // overwritten.
        if (Pr_UpdateBallTrajectory == UpdateBallTrajectory.Dont)
        {
            Pr_UpdateBallTrajectory = UpdateBallTrajectory.AskedForUpdate;
        }
    }

    private void SetTargetAfterNetOrBlock()
    {
        if (BallTrajectory != null && BallTrajectory.Count > 0)
        {
            Ball.BallTrajectoryInfo vrlTrajectoryValue = BallTrajectory[BallTrajectory.Count - 1];
            if (vrlTrajectoryValue != null)
            {
                CurrentTargetPosition = vrlTrajectoryValue.Position;
                Pr_TimeBallWillGetToTargetPosProbably = vrlTrajectoryValue.Time;
            }
        }
    }

    private void OnCanMoveValueChanged()
    {
        Pr_Rigidbody.isKinematic = !Pr_CanMove;
    }

    private void FixedUpdate()
    {
        // The product is negative only when z changed sign, meaning the ball crossed the net plane
        // at z=0.
        if (transform.position.z * Pr_BallLastPosition.z < 0)
        {
            // Both positions must be above -10 so a teleport to or from the y=-30 parking spot is
            // not counted as a crossing.
            if (transform.position.y > -10f)// most probably ball just respawned
            {
                if (Pr_BallLastPosition.y > -10f)// most probably ball just respawned
                {
                    Publish(new BallPassedNetEvent(transform.position, this));
                }
            }
        }
        Pr_BallLastPosition = transform.position;

        if (BallAddedForce)
        {
            BallAddedForce = false;
        }

        //Do the skip this thing, that is because of fixedUpdateCycle that it is not yet updated with position, and would give same values as before
        if (Pr_UpdateBallTrajectory == UpdateBallTrajectory.SkipThis)
        {
            Pr_UpdateBallTrajectory = UpdateBallTrajectory.DoUpdate;
        }
        //Now do the actual update
        else if (Pr_UpdateBallTrajectory == UpdateBallTrajectory.DoUpdate || Pr_UpdateBallTrajectory == UpdateBallTrajectory.AskedForUpdate)
        {
            bool vrlIsAskedForUpdate = Pr_UpdateBallTrajectory == UpdateBallTrajectory.AskedForUpdate;
            Pr_UpdateBallTrajectory = UpdateBallTrajectory.Dont; // we cant call the variable right now, because it is going to update rigidbody velocity values with some actual information

            var vrlChangedEvent = UpdateTargetPos(null);
            if (vrlIsAskedForUpdate)
            {
                // Replaces the stored reason with AskedForUpdate.
                vrlChangedEvent.InvokeReason = BallTrajectoryInvokeReason.AskedForUpdate;
            }

            Publish(vrlChangedEvent);
        }
        if (StoreRealTrajectoryValues && Pr_RealBallTrajectory != null)
        {
            var vrlNewTrajectoryData = new Ball.BallTrajectoryInfo(Time.time - vrcRealBallStartTime, transform.position);
            Pr_RealBallTrajectory.Add(vrlNewTrajectoryData);
        }
    }

    private Vector3 TransformVectorToDesiredBallGroundLevel(Vector3 vrpTarget)
    {
        // Targets at or below zero are lifted to the ball radius so the arc ends with the ball
        // resting on the ground instead of inside it.
        if (Mathf.Approximately(0, vrpTarget.y) || vrpTarget.y < 0)
        {
            vrpTarget.y = Pr_Collider.radius;
        }
        return vrpTarget;
    }

    private static Vector3 TransformVectorToDesiredBallGroundLevel(Vector3 vrpTarget, float vrpColliderRadius)
    {
        if (Mathf.Approximately(0, vrpTarget.y) || vrpTarget.y < 0)
        {
            vrpTarget.y = vrpColliderRadius;
        }
        return vrpTarget;
    }

    /// <summary>
    /// When we create impulse to the rigidbody of the ball (throw the ball) this method will tell us the velocity 3 dimensional vector we need to use to hit the target at the given time
    /// <para>Starts from the current position of the ball</para>
    /// </summary>
    /// <param name="target">Target we need to get at some moment</param>
    /// <param name="timeToTarget">Time when we need to be on position</param>
    /// <returns>ThrowVelocity when we will have hit the target</returns>
    public Vector3 CalculateBestThrowSpeed(Vector3 target, float timeToTarget)
    {
        Vector3 direction = TransformVectorToDesiredBallGroundLevel(target) - transform.position;      // target direction
        Vector3 horizontal = direction;
        horizontal.y = 0;

        // Vertical speed from y = v*t - g*t^2/2; e.g. dy=0, t=1, g=9.81 gives 4.905 up.
        float vertical = direction.y / timeToTarget + 0.5f * Physics.gravity.magnitude * timeToTarget;     //v= x / t + g * t / 2

        // Constant horizontal speed covering the ground distance in timeToTarget; timeToTarget
        // must be above zero.
        Vector3 velocity = horizontal.normalized * (horizontal.magnitude / timeToTarget);     // v = x/t;
        velocity.y = vertical;

        return velocity;
    }

    /// <summary>
    /// When we create impulse to the rigidbody of the ball (throw the ball) this method will tell us the velocity 3 dimensional vector we need to use to hit the target at the given time
    /// </summary>
    /// <param name="vrpStartingPos">Starting Pos of the ball</param>
    /// <param name="target">Target we need to get at some moment</param>
    /// <param name="timeToTarget">Time when we need to be on position</param>
    /// <returns>ThrowVelocity when we will have hit the target</returns>
    public static Vector3 CalculateBestThrowSpeed(Vector3 vrpStartingPos, Vector3 target, float timeToTarget)
    {
        // 0.11 is a fixed radius, so the result drifts from the instance version if the collider
        // radius changes.
        Vector3 direction = TransformVectorToDesiredBallGroundLevel(target, 0.11f) - vrpStartingPos;      // target direction
        Vector3 horizontal = direction;

        horizontal.y = 0;
        float vy = direction.y;                             // vertical motion
        float vxz = horizontal.magnitude;                   // horizontal motion
        float time = timeToTarget;                          // time to target
                                                            // calculate vertical motion
        float vertical = (vy / time + 0.5f * Mathf.Abs(Physics.gravity.magnitude) * time);     //v= x / t + g * t / 2
                                                                                               // calculate horizontal motion

        float horizontal1 = vxz / time;                     // v = x/t;

        // calculate velocity
        Vector3 velocity = horizontal.normalized;
        velocity *= horizontal1;
        velocity.y = vertical;

        return velocity;
    }

    public static float CalculateTimeFromSpeed(Vector3 vrpPosition, Vector3 vrpTarget, float vrpSpeedInMetersPerSecond)
    {
        // Uses straight 3D distance, not the ground distance or arc length; speed zero returns
        // infinity.
        float vxz = Vector3.Distance(vrpPosition, vrpTarget);           // hor
        return vxz / vrpSpeedInMetersPerSecond;
    }

    public void AddForce(Vector3 vrpVector, float vrpTimeToGetToPos)
    {
        // Going kinematic and back clears any leftover velocity and spin before the new impulse.
        Pr_CanMove = true;
        Pr_Rigidbody.ResetInertiaTensor();
        Pr_Rigidbody.isKinematic = true;
        Pr_Rigidbody.MoveRotation(Quaternion.identity);
        Pr_Rigidbody.MovePosition(transform.position);
        Pr_Rigidbody.velocity = Vector3.zero;
        Pr_Rigidbody.angularVelocity = Vector3.zero;
        Pr_Rigidbody.isKinematic = false;

        Pr_TimeBallWillGetToTargetPosProbably = vrpTimeToGetToPos;
        // VelocityChange sets the launch velocity directly, ignoring mass.
        Pr_Rigidbody.AddForce(vrpVector, ForceMode.VelocityChange);
        Pr_UpdateBallTrajectory = UpdateBallTrajectory.SkipThis;
        Pr_InvokeReason = BallTrajectoryInvokeReason.PlayerAction;

        BallAddedForce = true;
        MultiplayerBallAddedForce = false;
        if (StoreRealTrajectoryValues)
        {
            // Real positions are logged from this throw onward for CompareRealStoredValues.
            Pr_RealBallTrajectory = new List<Ball.BallTrajectoryInfo>(400);
            vrcRealBallStartTime = Time.time;
        }

    }

    public bool StoreRealTrajectoryValues;
    private float vrcRealBallStartTime;

    /// <summary>
    /// Call this method on Event when ball reaches some position. Compares the real stored positions with the computed ones
    /// </summary>
    /// <param name="vrpCollidedPos"></param>
    public void CompareRealStoredValues(Vector3 vrpCollidedPos)
    {
        if (!StoreRealTrajectoryValues)
        {
            return;
        }
        // Compares only the overlapping steps; with no earlier prediction BallTrajectory is
        // null and this throws.
        var vrlCountLessOne = Mathf.Min(BallTrajectory.Count, Pr_RealBallTrajectory.Count); // Min because probably the last computed one. is already behind the ground..

        string vrlMessage = string.Empty;
        for (int vrlLoop = 0; vrlLoop < vrlCountLessOne; vrlLoop++)
        {
            Ball.BallTrajectoryInfo vrlRealInfo = Pr_RealBallTrajectory[vrlLoop];
            Ball.BallTrajectoryInfo vrlComputedInfo = BallTrajectory[vrlLoop];
            vrlMessage += "REAL POS = " + vrlRealInfo.Position + " @Time " + vrlRealInfo.Time + " SimPos = " + vrlComputedInfo.Position + " @Time " + vrlComputedInfo.Time + "\n";
        }
    }

    private void LogBall()
    {
        Debug.Log("Velocity " + Pr_Rigidbody.velocity + " position " + Pr_Rigidbody.position + " Time " + Time.time);
    }

    public void ResetBallVelocity()
    {
        Pr_Rigidbody.velocity = Vector3.zero;
        Pr_Rigidbody.angularVelocity = Vector3.zero;
        Pr_Rigidbody.inertiaTensorRotation = Quaternion.identity;
        OnCanMoveValueChanged();
    }

    public void ResetBallPosition()
    {
        ResetBallVelocity();
        // Parks the ball far below the court; the y checks elsewhere treat below -10 or -1 as
        // respawned or hidden.
        transform.position = new Vector3(0, -30, 0);
    }

    public void RestTargetToCurrentPos()
    {
        CurrentTargetPosition = transform.position;
    }

    /// <summary>
    /// Puts the ball where a force request from the other side of the network was made, before
    /// its force is applied.
    /// </summary>
    public void SetPosition(Vector3 vrpPosition)
    {
        transform.position = vrpPosition;
    }

    public const bool UseNewUpdateSystem = true;

    /// <summary>
    /// Find position on predicted time based on velocity
    /// </summary>
    /// <param name="start">Starting position</param>
    /// <param name="startVelocity">Starting velocity</param>
    /// <param name="time">Time in the future we want to get Position from</param>
    /// <returns>Position of the ball at requested time</returns>
    public Vector3 PlotTrajectoryAtTime(Vector3 start, Vector3 startVelocity, float time)
    {
        // Constant-acceleration position with no drag, so it drifts from the Rigidbody if drag is
        // set.
        return (start + startVelocity * time + Physics.gravity * time * time * 0.5f);
    }

    public BallTrajectoryChangedEvent UpdateTargetPos(Vector3? vrpVelocity)
    {
        // Null means use the current Rigidbody velocity.
        BallTrajectory = FindTrajectoryForBall(vrpVelocity == null ? Pr_Rigidbody.velocity : vrpVelocity.Value);
        var vrlGroundTrajectory = Ball.BallTrajectoryInfo.FindTrajectoryGround(BallTrajectory);
        CurrentTargetPosition = vrlGroundTrajectory.Position;
        Pr_TimeBallWillGetToTargetPosProbably = vrlGroundTrajectory.GetLeftTimeToPosition();
        return new BallTrajectoryChangedEvent(BallTrajectory, LastContenderTouchInfo, Pr_InvokeReason, vrlGroundTrajectory, transform.position, Pr_Collider.radius);
    }

    public List<Ball.BallTrajectoryInfo> FindTrajectoryForBall(Vector3 vrpVelocity)
    {
        List<Ball.BallTrajectoryInfo> vrlResult = new List<Ball.BallTrajectoryInfo>(400);
        float vrlDeltaTime = Time.fixedDeltaTime;


        float vrlBallPosDirection = transform.position.z;
        bool vrlIsOnOtherSideOfNet = false;

        // Samples every fixed step up to 7 s, matching physics step timing; about 350 entries at
        // 50 Hz, hence capacity 400.
        for (float t = 0; t < 7f; t += vrlDeltaTime)
        {
            Vector3 p0 = PlotTrajectoryAtTime(transform.position, vrpVelocity, t);

            // Compares with the ball's current z side; once set, every later sample is marked as
            // across the net.
            if (p0.z * vrlBallPosDirection < 0)
            {
                vrlIsOnOtherSideOfNet = true;
            }

            // Ball.BallTrajectoryInfo keeps no net-side flag, so vrlIsOnOtherSideOfNet is not stored.
            var vrlNewEntry = new Ball.BallTrajectoryInfo(t, p0);
            vrlNewEntry.TimeCalculated = Time.time;

            vrlResult.Add(vrlNewEntry);
            // The first sample at or below the radius is kept and marked as ground; if none is
            // reached within 7 s, no sample is marked.
            if (p0.y <= Pr_Collider.radius)
            {
                vrlNewEntry.IsGrounded = true;
                break; // no more calculations needed - this value is what we need
            }
        }

        return vrlResult;
    }
}
}
