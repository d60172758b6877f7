using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class: CrosshairDragController
/// Desc:
/// 	Controller used when the drag is the method that the player
/// 	uses to control the crosshair.
/// Category: MatchCrosshair
/// </summary>
[RequireComponent( typeof(Drag))]
public class CrosshairDragController : CrosshairRendererBase {


	// public properties
	// -----------------------------------
	/// <summary>
	/// The pr_ drag.
	/// </summary>
	public Drag Pr_Drag { get; internal set; }
	/// <summary>
	/// Gets a value indicating whether this instance is drag ever started.
	/// </summary>
	/// <value><c>true</c> if pr_ drag ever started; otherwise, <c>false</c>.</value>
	public bool Pr_DragEverStarted {
		// Pr_Drag is set in Awake, so reading these properties earlier throws.
		get {
			return Pr_Drag.Pr_DragEverStarted;
		}
	}
	/// <summary>
	/// Gets the state of the pr_ drag.
	/// </summary>
	/// <value>The state of the pr_ drag.</value>
	public En_DragState Pr_DragState {
		get {
			return Pr_Drag.Pr_DragState;
		}
	}
	/// <summary>
	/// Gets a value indicating whether the drag is pr_ is drag as movement or a tap
	/// </summary>
	/// <value><c>true</c> if pr_ is drag as movement; otherwise, <c>false</c>.</value>
	public bool Pr_IsDragAsMovement {
		get {
			// Drags up to the distance constant count as a tap, not a movement.
			return Pr_Drag.GetDistanceDrag() > MatchConstants.DISTANCE_DRAG_AS_TAP;
		}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this instance should destroy on touch end.
	/// </summary>
	/// <value><c>true</c> if pr_ destroy on touch end; otherwise, <c>false</c>.</value>
	public bool Pr_DestroyOnTouchEnd { get; internal set; }

	/// <summary>
	/// Prefab for the force renderer, created only when the controller has a force function.
	/// </summary>
	public GameObject PrefabForce;
	public GameObject PrefabParticleTrail;

	/// Objects
	private GameObject vrcParticleTrail;		// object
	/// <summary>
	/// Set together with vrcParticleTrail on the first trail update.
	/// </summary>
	private TrailParticleManager vrcParticleTrailManager;		// manager
	private CrosshairForceRenderer vrcForceRenderer;		// force renderer object

	/// <summary>
	/// Queue of positions that the particle trail moves through, one per routine run.
	/// </summary>
	private List<Vector3> vrcSavedTrail;
	private List<Vector3> vrcSavedTrailCopy;

	private TrailRenderer vrcTrailRenderer;		// trail renderer (if exits)
	private GameObject vrcGameObjectToFollow;
	/// <summary>
	/// Once set by a swipe-intention event, this stays true for this instance's lifetime.
	/// </summary>
	bool Pr_SwipeFailed = false;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		// the drag
		Pr_Drag = GetComponent<Drag>();
		// events
		Pr_Drag.Ev_Drag += OnDrag;
		// Subscribes to the shared events manager; DestroyNow removes this handler.
		Pr_EventsManager.Ev_SwipeIntention += OnSwipeIntention;
		vrcTrailRenderer = GetComponent<TrailRenderer>();
	}

	private void OnSwipeIntention()
    {
		Pr_SwipeFailed = true;
	}

	/// <summary>
	/// Create the specified vrpPrefab, vrpController, vrpDestroyOnTouchEnd, colors and object to follow.
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="vrpPrefab">Vrp prefab.</param>
	/// <param name="vrpController">Vrp controller.</param>
	/// <param name="vrpDestroyOnTouchEnd">If set to <c>true</c> vrp destroy on touch end.</param>
	/// <param name="vrpStartColor">Vrp start color.</param>
	/// <param name="vrpEndColor">Vrp end color.</param>
	/// <param name="vrpGameObjectToFollow">Vrp game object to follow.</param>
	public static CrosshairDragController Create( GameObject vrpPrefab, CrosshairController vrpController, bool vrpDestroyOnTouchEnd, Color vrpStartColor, Color vrpEndColor, GameObject vrpGameObjectToFollow ) {
		// initial position
		Vector3 vrlInitialPos = vrpGameObjectToFollow.transform.position;
		// defining ground for crosshair
		vrlInitialPos.y = vrpPrefab.transform.position.y;		// there is no use to make it follow the ground because here were use the drag, it will set the y when the position is setted.
		// instantiate with this position
		var vrlPrefabInstantiated = Instantiate(vrpPrefab, vrlInitialPos, Quaternion.identity );
		// Returns null when the prefab lacks this component, after destroying the instance.
		var vrlClassInstantiated = vrlPrefabInstantiated.GetComponent<CrosshairDragController>();
		// destroy if there is no class
		if(vrlClassInstantiated == null) {
			Destroy(vrlPrefabInstantiated);
			return null;
		}
		// init class
		vrlClassInstantiated.Init(vrpController, vrpDestroyOnTouchEnd, vrpStartColor, vrpEndColor, vrpGameObjectToFollow);
		return vrlClassInstantiated;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	/// <param name="vrpController">Vrp controller.</param>
	/// <param name="vrpDestroyOnTouchEnd">If set to <c>true</c> vrp destroy on touch end.</param>
	public void Init( CrosshairController vrpController, bool vrpDestroyOnTouchEnd, Color vrpStartColor, Color vrpEndColor, GameObject vrpGameObjectToFollow ) {
		// The -1 is passed to the base Init as given.
		base.Init(vrpController, vrpStartColor, vrpEndColor, -1);
		Pr_DestroyOnTouchEnd = vrpDestroyOnTouchEnd;
		vrcGameObjectToFollow = vrpGameObjectToFollow;
		CreateRenderers();
	}

	/// <summary>
	/// Sets the color of the trail renderer.
	/// </summary>
	/// <param name="vrpColor">Vrp color.</param>
	public void SetTrailRendererColor( Color vrpColor ) {
		if(vrcTrailRenderer != null) {
			var vrlMaterial = vrcTrailRenderer.material;
			if(vrlMaterial != null) {
				// Overrides the caller's alpha with a fixed 0.32.
				vrpColor.a = 0.32f;
				vrlMaterial.SetColor("_Color", vrpColor );
			}
		}
	}
	public void SetTrailRendererColorWithCustomizedAlpha(Color vrpColor)
	{
		if (vrcTrailRenderer != null)
		{
			var vrlMaterial = vrcTrailRenderer.material;
			if (vrlMaterial != null)
			{
				vrlMaterial.SetColor("_Color", vrpColor);
			}
		}
	}
	public void SetTrailRenderTime(float time)
	{
		if (vrcTrailRenderer != null)
		{
			vrcTrailRenderer.time = time;
		}
	}

	/// <summary>
	/// Ons the drag.
	/// </summary>
	/// <param name="vrpDrag">Vrp drag.</param>
	/// <param name="vrpState">Vrp state.</param>
	/// <param name="vrpWorldPos">Vrp world position.</param>
	private void OnDrag(Drag vrpDrag, En_DragState vrpState, UnityEngine.Vector3 vrpWorldPos) {
		// update just for control
		OnTargetUpdated( vrpWorldPos );
        // The stored point keeps the crosshair's own height, not the drag's y.
        vrcSavedTrail.Add(new Vector3(vrpWorldPos.x, transform.position.y, vrpWorldPos.z));

		// notifies the crosshair controller, if any
		if(Pr_CrosshairController != null) {
			// can use the trail renderer and it is not blocked?
			if(Pr_CrosshairController.Pr_CanUseTrailRenderer && vrcTrailRenderer != null && !Pr_CrosshairController.Pr_BlockTrailRenderer) {
				// activate again
				vrcTrailRenderer.enabled = true;
				// Starts a new particle coroutine on every drag event while the trail is allowed.
				UpdateParticleTrail();
			}
			Pr_CrosshairController.OnPositionChanged( vrpWorldPos );
			// end state?
			if(vrpState == En_DragState.Ended) {
				// stop crosshair function
				Pr_CrosshairController.Stop();
				// destroy this instance
				if(Pr_DestroyOnTouchEnd) {
					// Stop runs first so the final values are recorded before the object goes.
					DestroyNow();
				}
			}
		}
	}

	// ------------------------------------
	// updates
	// ------------------------------------
	protected override void OnUpdate() {
		base.OnUpdate();

		// if drag never happened, make sure the renderer is in the target location
		if(!Pr_Drag.Pr_DragEverStarted) {
			// Until the first drag, the trail is reset each frame to the followed object's single
			// position.
			vrcSavedTrail = new List<Vector3>();
			vrcSavedTrail.Add(new Vector3(vrcGameObjectToFollow.transform.position.x, transform.position.y, vrcGameObjectToFollow.transform.position.z));
			OnTargetUpdated( vrcGameObjectToFollow.transform.position );
		}
		// if the trail renderer is blocked, turn it off
		if(Pr_CrosshairController.Pr_BlockTrailRenderer && vrcTrailRenderer != null && vrcTrailRenderer.enabled) {
			vrcTrailRenderer.enabled = false;
		}
	}


	// --------------------------------------------
	// methods from Crosshair Renderer Base
	// --------------------------------------------
	protected override void CreateRenderers() {
		if(Pr_CrosshairController == null) {
			return;
		}
		// -------------------------------------------------
		// accuracy renderer
		CreateAccuracyRenderer();

		// -------------------------------------------------
		// force (all of them are the same renderer)
		CreateForceRenderer();

		// -------------------------------------------------
		// set as visible if necessary
		SetVisibleRenderers();
	}
	/// <summary>
	/// Accuracy visibility is only ever turned on here, never hidden.
	/// </summary>
	protected override void SetVisibleRenderers() {
		if(Pr_CrosshairController == null) {
			return;
		}
		if(Pr_CrosshairController.Pr_ForceFunction != null) {
			SetForceRendererVisibility(Pr_CrosshairController.Pr_ForceFunction.Pr_Working);
		}
		else {
			SetForceRendererVisibility(false);
		}
		if((Pr_CrosshairController.Pr_AccuracyFunction != null && Pr_CrosshairController.Pr_AccuracyFunction.Pr_Working)
			|| (Pr_CrosshairController.Pr_TrickFunction != null && Pr_CrosshairController.Pr_TrickFunction.Pr_Working)) {
			SetAccuracyRendererVisibility(true);
		}
	}

	/// <summary>
	/// Sets the force renderer visibility.
	/// </summary>
	/// <param name="vrpVisible">If set to <c>true</c> vrp visible.</param>
	private void SetForceRendererVisibility( bool vrpVisible ) {
		if(vrcForceRenderer != null) {
			vrcForceRenderer.SetObjectVisibility(vrpVisible);
		}
	}
	/// <summary>
	/// Creates the force renderer.
	/// </summary>
	private void CreateForceRenderer() {
		// The null check on the renderer prevents a duplicate when this is called again.
		if(Pr_CrosshairController.Pr_ForceFunction != null && vrcForceRenderer == null) {
			vrcForceRenderer = CrosshairForceRenderer.Create(PrefabForce, transform, Pr_CrosshairController.Pr_ForceFunction);
		}
	}

	/// <summary>
	/// Destroys this instance and the force renderer, if any exists.
	/// </summary>
	public override void DestroyNow() {
		Pr_EventsManager.Ev_SwipeIntention -= OnSwipeIntention;
		base.DestroyNow();
		if(vrcParticleTrail != null) {
			// Left set: a trail routine resuming before the end of the frame still moves it.
			Destroy(vrcParticleTrail);
		}
		if(vrcForceRenderer != null) {
			// Only the component is destroyed here, not its GameObject.
			Destroy(vrcForceRenderer);
			vrcForceRenderer = null;
		}
	}
	/// <summary>
	/// Called every FixedUpdate frame.
	/// </summary>
	void FixedUpdate()
    {
        if(Pr_SwipeFailed && vrcTrailRenderer != null)
        {
			// This applies every physics step while the swipe flag is set.
			vrcTrailRenderer.time = 0.1f;
		}
	}

	/// <summary>
	/// Restarts itself every 0.05 s of real time for as long as the trail renderer exists.
	/// </summary>
	private IEnumerator InfluenceTrailRenderer()
	{
		if (vrcTrailRenderer != null)
		{
			Color vrlColor = vrcTrailRenderer.material.GetColor("_Color");
			vrlColor.a = UnityEngine.Random.Range(0f, 1f);
			SetTrailRendererColorWithCustomizedAlpha(vrlColor);
			yield return new WaitForSecondsRealtime(0.05f);

			StartCoroutine(InfluenceTrailRenderer());
		}
	}

	private void UpdateParticleTrail()
	{
		if (vrcParticleTrail == null)
		{
			vrcParticleTrail = Instantiate(PrefabParticleTrail);
			vrcParticleTrailManager = vrcParticleTrail.GetComponent<TrailParticleManager>();
			vrcParticleTrail.SetActive(true);
		}
		// Each call runs its own routine, so several can be waiting at once.
		StartCoroutine(ParticleTrailRoutine(0.1f));
		
	}

	private IEnumerator ParticleTrailRoutine(float vrpSeconds)
	{
		// With nothing queued, the routine ends without waiting.
		if (vrcSavedTrail != null && vrcSavedTrail.Count > 0)
		{
            // Uses real time, so the wait is not affected by the time scale.
            yield return new WaitForSecondsRealtime(vrpSeconds);

            if (Pr_SwipeFailed)
            {
                vrcParticleTrailManager.ActivateParticles();

                Color vrlColor = vrcTrailRenderer.material.GetColor("_Color");
                vrcParticleTrailManager.SetParticlesColor(vrlColor);
            }
            // Another routine may have emptied the list during the wait; this reads index 0
            // without checking again.
            vrcParticleTrail.transform.position = vrcSavedTrail[0];
            vrcSavedTrail.RemoveAt(0);
        }
		
	}

}
