using System;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using UnityEngine;
using Match.InGameEvents;

/// <summary>
/// Responsible for drawing ball shadow on the ground
/// </summary>
public class BallShadowScript : CoreBehaviour
{
    #region Events
    /// <summary>
    /// Raised with the first landing position recorded after a reset; the value is null when the
    /// serve reset clears it.
    /// </summary>
    public delegate void OnEventBallFirstTouchedGroundPosition(Vector3? vrpPosition); 
    public event OnEventBallFirstTouchedGroundPosition Ev_FirstTouchGround;
    #endregion

    #region Editor variables
    public GameObject CrosshairBallHitGroundPrefab;

    #endregion

    #region Private variables

    private HashSet<CrosshairRendererBase> vrcShadows;
    private CrosshairRendererBase vrcLastShadow;
    private bool vrcCanShowShadows;
    private Vector3? vrcFirstTouchGroundPosition;

    #endregion

    #region Proiperties
    // [BallScript] The ball from the level
    public BallScript Pr_Ball { get; internal set; }
    /// <summary>
    /// Only a change from null raises Ev_FirstTouchGround, so later landings in the same rally
    /// overwrite the value silently. Setting null while already null also raises the event, with
    /// null.
    /// </summary>
    public Vector3? Pr_FirstTouchGroundPosition
    {
        get { return vrcFirstTouchGroundPosition; }
        set
        {
            var lastValue = vrcFirstTouchGroundPosition;
            if (lastValue == null)
            {
                vrcFirstTouchGroundPosition = value;

                InvokeEventFirstTouchedGround();
                return;
            }

            // Overwriting an existing value raises no event.
            vrcFirstTouchGroundPosition = value;
        }
    }

    #endregion

    #region Life cicle

    protected override void OnAwake()
    {
        // Shadows are allowed again after every serve reset; ShowShadowExactlyForJudgeCheck turns
        // them off until then.
        vrcCanShowShadows = true;
        vrcShadows = new HashSet<CrosshairRendererBase>();

        // Arena and stadium landings are handled the same way, so either one records the first
        // touch position (the handlers below are registered through their attributes).
    }

    private void Start()
    {
        Pr_Ball = FindObjectOfType<BallScript>();
    }

    #endregion

    #region Events

    private void InvokeEventFirstTouchedGround()
    {
        if (Ev_FirstTouchGround != null)
            Ev_FirstTouchGround(Pr_FirstTouchGroundPosition);
    }

    [CoreRegisterEventHandler(typeof(GameServingPreparePositionsEvent))]
    private void OnEventPrepareServePositions(object sender, EventArgs arg)
    {
        vrcCanShowShadows = true;
        // This runs before KillAllShadowsNow, which sets the position to null again; both resets
        // can raise the event with null.
        Pr_FirstTouchGroundPosition = null;
        KillAllShadowsNow();
    }

    [CoreRegisterEventHandler(typeof(BallTouchedArenaEvent))]
    private void OnEventBallTouchedGroundArena(object sender, EventArgs arg)
    {
        OnBallTouchedGround((arg as BallTouchedArenaEvent).CollidedPosition);
    }

    [CoreRegisterEventHandler(typeof(BallTouchedStadiumEvent))]
    private void OnEventBallTouchedGroundStadium(object sender, EventArgs arg)
    {
        OnBallTouchedGround((arg as BallTouchedStadiumEvent).CollidedPosition);
    }

    /// <summary>
    /// Show ball shadow exactly when ball touches the ground. This is used by court judge mechatics
    /// </summary>
    /// <param name="vrpWhere">Position to show at</param>
    public void ShowShadowExactlyForJudgeCheck(Vector3 vrpWhere)
    {
        // Disable shadows from being shown constantly on the ground
        vrcCanShowShadows = false;

        // Prepare position for main shadow switching
        KillAllShadowsNow();

        // Display new shadow
        CrosshairController crosshairWrapper = CrosshairController.CreateStaticController();
        // The shadow fades from opaque black to fully transparent black over its life of 1 second.
        var endColor = Color.black; endColor.a = 0f;
        var shadowRendererScript = CrosshairRendererBase.Create(CrosshairBallHitGroundPrefab, crosshairWrapper, Color.black, endColor, vrpWhere, 1f);

        // Create may return null; the controller built above is then left unstarted.
        if (shadowRendererScript == null)
            return;

        // Add shadow script to a shadow set
        vrcShadows.Add(shadowRendererScript);

        // Init crosshair
        float ballSize = Pr_Ball.ColliderRadius * 2;
        // The crosshair is sized to the ball diameter, for example a radius of 0.11 gives 0.22 on
        // both axes.
        CrosshairAccuracyInitData crosshairData = new CrosshairAccuracyInitData(ballSize, ballSize, 1f, false, false);
        crosshairWrapper.Start(crosshairData, null, false);
        shadowRendererScript.OnDestroyed += OnCrosshairRenderControllerDestroyed;
    }

    /// <summary>
    /// Landings are ignored after a judge check until the next serve reset enables shadows again.
    /// </summary>
    private void OnBallTouchedGround(Vector3 vrpPosition)
    {
        if (vrcCanShowShadows == false)
            return;

        // Only the first landing since the last reset is recorded as the line call position.
        if (Pr_FirstTouchGroundPosition == null)
        {
            Pr_FirstTouchGroundPosition = vrpPosition;
        }

        // Display new shadow
        CrosshairController crosshairWrapper = CrosshairController.CreateStaticController();
        var endColor = Color.black; endColor.a = 0f;
        var shadowRendererScript = CrosshairRendererBase.Create(CrosshairBallHitGroundPrefab, crosshairWrapper, Color.black, endColor, vrpPosition, 1f);

        if (shadowRendererScript == null)
            return;

        // Remove shadow life time from last created shadow
        if (vrcLastShadow != null)
        {
            // Cuts the previous shadow's remaining life to half a second so older marks fade
            // sooner than new ones.
            vrcLastShadow.MaxLifeTime = 0.5f;
            vrcLastShadow = null;
        }

        // Add shadow script to a shadow set which will manage itsDestroy invocation
        vrcShadows.Add(shadowRendererScript);

        // Init crosshair
        float ballSize = Pr_Ball.ColliderRadius * 2;
        CrosshairAccuracyInitData crosshairData = new CrosshairAccuracyInitData(ballSize, ballSize, 1f, false, false);
        crosshairWrapper.Start(crosshairData, null, false);

        // Listen for events
        shadowRendererScript.OnDestroyed += OnCrosshairRenderControllerDestroyed;
    }

    #endregion

    #region Shadow Script Instances Management

    /// <summary>
    /// Called when a shadow destroys itself, so the set and the last-shadow reference drop it.
    /// </summary>
    private void OnCrosshairRenderControllerDestroyed(CrosshairRendererBase vrpScript)
    {
        if (vrcShadows.Contains(vrpScript))
            vrcShadows.Remove(vrpScript);

        vrpScript.OnDestroyed -= OnCrosshairRenderControllerDestroyed;

        if (vrcLastShadow == vrpScript)
            vrcLastShadow = null;
    }

    private void DisposeShadowScript(CrosshairRendererBase vrpScript)
    {
        if (vrpScript == null)
            return;

        if (vrcLastShadow == vrpScript)
            vrcLastShadow = null;

        // Unsubscribes before DestroyNow so the destroy callback cannot remove items from
        // vrcShadows while KillAllShadowsNow is enumerating it.
        vrpScript.OnDestroyed -= OnCrosshairRenderControllerDestroyed;
        vrpScript.DestroyNow();
    }

    private void KillAllShadowsNow()
    {
        foreach(var shadowScript in vrcShadows)
        {
            DisposeShadowScript(shadowScript);
        }

        vrcLastShadow = null;
        // The set is cleared only after the loop, because removing during foreach would throw.
        vrcShadows.Clear();

        // Also resets the first touch position, so a judge check clears it and any later landing
        // stays ignored while shadows are off.
        Pr_FirstTouchGroundPosition = null;
    }

    #endregion
}
