using UnityEngine;

/// <summary>
/// Class: CrosshairController
/// Desc:
///		This is the main class to control the crosshair. It works like a crosshair manager
///		and uses the other crosshair functions, that decide how the crosshair behaves.
/// Category: MatchCrosshair
/// </summary>
public class CrosshairController {

	// properties
	// ------------------------------------------------
	// general properties
	// ------------------------------------------------
	// the accuracy of the crosshair, cannot be null for now.
	/// <summary>
	/// The pr_ accuracy function.
	/// </summary>
	public CrosshairAccuracyFunction Pr_AccuracyFunction {get; internal set;}

	// the force of the crosshair, can be null. In such case, the accuracy and force
	// are placed in the same object
	/// <summary>
	/// The pr_ force function.
	/// </summary>
	public CrosshairForceFunction Pr_ForceFunction { get; internal set;}

	// the tricks of the crosshair, can be null
	/// <summary>
	/// The pr_ trick function.
	/// </summary>
	public CrosshairTrickFunction Pr_TrickFunction { get; internal set;}

	// the script to understand where the drag has gone, if needed, can be null
	/// <summary>
	/// The pr_ movement detector.
	/// </summary>
	public CrosshairMovementDetection Pr_MovementDetector { get; internal set;}

	// is for a serve, meaning that is for the one to begin the match?
	/// <summary>
	/// The pr_ for serve.
	/// </summary>
	public bool Pr_ForServe { get; internal set;}

	// is this controller for the AI?
	/// <summary>
	/// The pr_ ai.
	/// </summary>
	public bool Pr_AI { get; internal set;}

	// use trail renderer? hope so
	/// <summary>
	/// The pr_ can use trail renderer.
	/// </summary>
	public bool Pr_CanUseTrailRenderer { get; internal set;}

	/// <summary>
	/// The pr_ block trail renderer.
	/// </summary>
	public bool Pr_BlockTrailRenderer { get; internal set;}

	// events
	/// <summary>
	/// Contains a state of the crosshair.
	/// </summary>
	public delegate void OnCrosshairStateChanged(CrosshairController vrpController, bool vrpStarted);

	/// <summary>
	/// Occurs when ev state changed.
	/// </summary>
	public event OnCrosshairStateChanged Ev_StateChanged;


	/// <summary>
	/// The old position is null on the first report, since no earlier position has been recorded
	/// yet.
	/// </summary>
	public delegate void OnCrosshairPositionChanged(CrosshairController vrpController, UnityEngine.Vector3? vrpOldPos, UnityEngine.Vector3 vrpNewPos);

	/// <summary>
	/// Occurs when ev position changed.
	/// </summary>
	public event OnCrosshairPositionChanged Ev_PositionChanged;

	/// <summary>
	/// Holds the last position passed to OnPositionChanged; it stays null until the first call and
	/// is never cleared by Start or Stop.
	/// </summary>
	private UnityEngine.Vector3? vrcLastPosition = null;

	/// <summary>
	/// Protected constructor, to force the use of the create methods.
	/// </summary>
	protected CrosshairController(CrosshairAccuracyFunction vrpAccuracy, CrosshairForceFunction vrpForce, 
									CrosshairTrickFunction vrpTrick, CrosshairMovementDetection vrpMovement, 
									bool vrpForServe, bool vrpForAi, bool vrpCanUseTrailRenderer = false ) {
		// set the properties
		Pr_AccuracyFunction = vrpAccuracy;
		// A null force function means the accuracy function carries both aim and force for this
		// controller.
		Pr_ForceFunction = vrpForce;
		Pr_MovementDetector = vrpMovement;
		Pr_ForServe = vrpForServe;
		// The trick function and movement detector may be null; every use below checks for null
		// first.
		Pr_TrickFunction = vrpTrick;
		// event stuff
		if(Pr_AccuracyFunction != null) {
			// Every sub-function's start and stop is re-raised as this controller's
			// Ev_StateChanged, so listeners can get several events for one Start or Stop.
			Pr_AccuracyFunction.Ev_StateChanged += OnAccuracyFunctionStateChanged;
		}
		if(Pr_ForceFunction != null) {
			Pr_ForceFunction.Ev_StateChanged += OnForceFunctionStateChanged;
		}
		if(Pr_TrickFunction != null) {
			Pr_TrickFunction.Ev_StateChanged += OnTrickFunctionStateChanged;
		}
		// Only the setter factory passes true here; every other factory leaves the trail renderer
		// unused.
		Pr_CanUseTrailRenderer = vrpCanUseTrailRenderer;
		Pr_AI = vrpForAi;
	}

	// static methods useful for the creation of the crosshair controller and
	// all its internal functions.
	// ----------------------------------------------------------
	// Important
	/// <summary>
	/// Creates the crosshair serv.
	/// </summary>
	/// <returns>The crosshair serv.</returns>
	/// <param name="vrpForAi">If set to <c>true</c> vrp for ai.</param>
	public static CrosshairController CreateCrosshairServ( bool vrpForAi ) {
		// AI serves get no force function, so IsWorking and GetCurrentDataInfo depend only on
		// accuracy for them.
		return new CrosshairController(new CrosshairAccuracyFunction(),vrpForAi == false ? new CrosshairForceFunction() : null, null, null, true, vrpForAi);
	}
	/// <summary>
	/// Creates the crosshair defend.
	/// </summary>
	/// <returns>The crosshair defend.</returns>
	/// <param name="vrpForAi">If set to <c>true</c> vrp for ai.</param>
	public static CrosshairController CreateCrosshairDefend( bool vrpForAi ) {
		return new CrosshairController(new CrosshairAccuracyFunction(), null, null,null, false, vrpForAi);
	}
	/// <summary>
	/// Creates the crosshair setter.
	/// </summary>
	/// <returns>The crosshair setter.</returns>
	/// <param name="vrpForAi">If set to <c>true</c> vrp for ai.</param>
	public static CrosshairController CreateCrosshairSetter( bool vrpForAi ) {
		// Only a human setter gets force, trick and movement detection together, and it is the
		// only factory that enables the trail renderer.
		return new CrosshairController(new CrosshairAccuracyFunction(), vrpForAi == false ? new CrosshairForceFunction() : null, vrpForAi == false ? new CrosshairTrickFunction() : null,
										vrpForAi == false ? new CrosshairMovementDetection() : null, false, vrpForAi, true);
	}
	/// <summary>
	/// Creates the crosshair attack.
	/// </summary>
	/// <returns>The crosshair attack.</returns>
	/// <param name="vrpForAi">If set to <c>true</c> vrp for ai.</param>
	public static CrosshairController CreateCrosshairAttack( bool vrpForAi ) {
		return new CrosshairController(new CrosshairAccuracyFunction(), vrpForAi == false ? new CrosshairForceFunction() : null, null, null, false, vrpForAi, false);
	}
	/// <summary>
	/// Creates the static controller.
	/// </summary>
	/// <returns>The static controller.</returns>
	public static CrosshairController CreateStaticController() {
		// A static controller is neither for the AI nor for a serve, and has accuracy only.
		return new CrosshairController(new CrosshairAccuracyFunction(), null, null, null, false, false);
	}


	/// <summary>
	/// Determines whether this instance is working.
	/// </summary>
	/// <returns><c>true</c> if this instance is working; otherwise, <c>false</c>.</returns>
	public bool IsWorking() {
		// For the AI only accuracy counts, even if other functions exist.
		if(Pr_AI) {
			return Pr_AccuracyFunction != null ? Pr_AccuracyFunction.Pr_Working : false;
		}
		// The order sets priority: while a force function exists, its state alone decides, even if
		// accuracy or trick is still running.
		if(Pr_ForceFunction != null) {
			return Pr_ForceFunction.Pr_Working;
		}
		if(Pr_AccuracyFunction != null) {
			return Pr_AccuracyFunction.Pr_Working;
		}
		if(Pr_TrickFunction != null) {
			return Pr_TrickFunction.Pr_Working;
		}
		return false;
	}
	
	/// <summary>
	/// Called when the accuracy function state changes.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpStarted">If set to <c>true</c> vrp started.</param>
	private void OnAccuracyFunctionStateChanged( CrosshairAccuracyFunction vrpScript, bool vrpStarted ) {
		InvokeEventStateChanged(vrpStarted);
	}

	/// <summary>
	/// Called when the force function state changes.
	/// </summary>
	/// <param name="vrpScript">Vrp script.</param>
	/// <param name="vrpStarted">If set to <c>true</c> vrp started.</param>
	private void OnForceFunctionStateChanged( CrosshairForceFunction vrpScript, bool vrpStarted ) {
		InvokeEventStateChanged(vrpStarted);
	}
	private void OnTrickFunctionStateChanged( CrosshairTrickFunction vrpScript, bool vrpStarted ) {
		InvokeEventStateChanged(vrpStarted);
	}

	/// <summary>
	/// Determines whether this instance is all stoped.
	/// </summary>
	/// <returns><c>true</c> if this instance is all stoped; otherwise, <c>false</c>.</returns>
	public bool IsAllStoped() {
		// all the possible functions
		if(Pr_AccuracyFunction != null && Pr_AccuracyFunction.Pr_Working) {
			// Unlike IsWorking, this checks every function, so it returns false while any one of
			// them still runs.
			return false;
		}
		if(Pr_ForceFunction != null && Pr_ForceFunction.Pr_Working) {
			return false;
		}
		if(Pr_TrickFunction != null && Pr_TrickFunction.Pr_Working) {
			return false;
		}
		// all good
		return true;
	}
	
	// this is where everything is really setted
	/// <summary>
	/// Starts the crosshair functions with the given init data.
	/// </summary>
	/// <param name="vrpAccuracyInit">Vrp accuracy init.</param>
	/// <param name="vrpForceInit">Vrp force init.</param>
	/// <param name="vrpResetMovementDetector">If set to <c>true</c> the movement detector is reset.</param>
	/// <param name="vrpTrickInit">Vrp trick init.</param>
	public void Start( CrosshairAccuracyInitData vrpAccuracyInit, CrosshairForceInitData vrpForceInit, bool vrpResetMovementDetector, CrosshairTrickInitData vrpTrickInit = null ) {
		// Cleared on every start and set again below only when a trick actually starts.
		Pr_BlockTrailRenderer = false;
		// ----------------------------------------------------
		// accuracy
		if(Pr_AccuracyFunction != null && vrpAccuracyInit != null) {
			// one last thing of the accuracy crosshair
			vrpAccuracyInit.Pr_BouncePossible = Pr_ForServe;
			// set
			Pr_AccuracyFunction.StartAccuracy(vrpAccuracyInit);
		}
		// ----------------------------------------------------
		// force
		if(Pr_ForceFunction != null && vrpForceInit != null) {
			// This may not start the force timer yet if the init data defers it until the first
			// position change.
			Pr_ForceFunction.StartForce(vrpForceInit);
		}
		// ----------------------------------------------------
		// trick
		if(Pr_TrickFunction != null && vrpTrickInit != null) {
			// A running trick hides the trail renderer; CrosshairDragController disables it while
			// this flag is set.
			Pr_BlockTrailRenderer = true;
			Pr_TrickFunction.StartTrick(vrpTrickInit);
		}

		// reset the movement?
		if(Pr_MovementDetector != null) {
			// Without a reset, the detector keeps the direction change from the previous drag.
			if(vrpResetMovementDetector) {
				Pr_MovementDetector.Reset(true);
			}
		}

		// Raised once here even if the sub-functions already raised their own start events.
		InvokeEventStateChanged(true);
	}

	/// <summary>
	/// Invokes the event state changed method.
	/// </summary>
	/// <param name="vrpStarted">If set to <c>true</c> vrp started.</param>
	private void InvokeEventStateChanged( bool vrpStarted ) {
		if(Ev_StateChanged != null) {
			Ev_StateChanged( this, vrpStarted );
		}
	}

	/// <summary>
	/// Raises the position changed event.
	/// </summary>
	/// <param name="vrpNewPosition">Vrp new position.</param>
	public void OnPositionChanged( UnityEngine.Vector3 vrpNewPosition ) {
		// The previous position is read before it is overwritten, so the event receives both old
		// and new values.
		UnityEngine.Vector3? vrlLastPos = vrcLastPosition;
		vrcLastPosition = vrpNewPosition;

		// the detector
		if(Pr_MovementDetector != null) {
			// if the detector is not working, we need to start it. If is working and has something to tell
			// (last direction change not null), then we can start again.
			if(!Pr_MovementDetector.Pr_Working && Pr_MovementDetector.Pr_LastDirectionChange == null) {
				// start
				Pr_MovementDetector.Start(vrpNewPosition);
			}
			else {
				// add the new position
				Pr_MovementDetector.AddNewPosition(vrpNewPosition);
			}
		}

		// the force event
		if(Pr_ForceFunction != null) {
			// The force function is told before accuracy and trick; a deferred force timer starts
			// on this first move.
			Pr_ForceFunction.OnPositionChanged( vrpNewPosition );
		}
		// the accuracy
		if(Pr_AccuracyFunction != null) {
			Pr_AccuracyFunction.OnPositionChanged( vrpNewPosition );
		}
		// the trick
		if(Pr_TrickFunction != null) {
			Pr_TrickFunction.OnPositionChanged( vrpNewPosition );
		}
		// Listeners hear about the move only after every sub-function has processed it.
		InvokeEventPositionChanged(vrlLastPos, vrpNewPosition);
	}

	/// <summary>
	/// Stop all the functions.
	/// </summary>
	public void Stop() {
		// Every function is stopped even if it never started; the state event is raised
		// unconditionally afterwards.
		if(Pr_AccuracyFunction != null) {
			Pr_AccuracyFunction.Stop();
		}
		if(Pr_ForceFunction != null) {
			Pr_ForceFunction.Stop();
		}
		if(Pr_MovementDetector != null) {
			Pr_MovementDetector.Stop();
		}
		if(Pr_TrickFunction != null) {
			Pr_TrickFunction.Stop();
		}
		InvokeEventStateChanged(false);
	}

	/// <summary>
	/// Gets all the values after a Stop was called. If the functions
	/// are not stoped, then the values will be from the current time been evaluated.
	/// </summary>
	/// <returns>The current data info.</returns>
	public CrosshairDataInfo GetCurrentDataInfo() {
		// Fields stay null for functions that are absent or have no values yet.
		CrosshairDataInfo vrlInfo = new CrosshairDataInfo();
		// the functions
		// -----------------------------------------
		// importants
		if(Pr_AccuracyFunction != null) {
			CrosshairAccuracyInfo vrlInfoAccuracy = Pr_AccuracyFunction.GetCurrentValues();
			if(vrlInfoAccuracy != null) {
				// Copies are returned, so later updates to the live info objects do not change
				// this snapshot.
				vrlInfo.Pr_AccuracyInfo = new CrosshairAccuracyInfo(vrlInfoAccuracy);
			}
		}
		if(Pr_ForceFunction != null) {
			CrosshairForceInfo vrlInfoForce = Pr_ForceFunction.GetCurrentValues();
			if(vrlInfoForce != null) {
				vrlInfo.Pr_ForceInfo = new CrosshairForceInfo(vrlInfoForce);
			}
		}
		// movement
		if(Pr_MovementDetector != null) {
			// This is the detector's own object, not a copy; it is null when no direction change
			// was recorded.
			vrlInfo.Pr_MovementData = Pr_MovementDetector.Pr_LastDirectionChange;
		}
		// last pos
		vrlInfo.Pr_CrosshairLastPosition = vrcLastPosition == null ? UnityEngine.Vector3.zero : vrcLastPosition.Value;
		// others
		if(Pr_TrickFunction != null) {
			// Trick values run last and overwrite the force and accuracy copies taken above.
			CrosshairTrickInfo vrpTrickInfo = Pr_TrickFunction.GetCurrentValues();
			if(vrpTrickInfo != null) {
				vrlInfo.Pr_ForceInfo = new CrosshairForceInfo(vrpTrickInfo.Pr_ForceInfo);
				vrlInfo.Pr_AccuracyInfo = new CrosshairAccuracyInfo(vrpTrickInfo.Pr_AccuracyInfo);
			}
		}
		// With no position ever reported, the last position is Vector3.zero.
		return vrlInfo;
	}
	
	// ------------------------------
	// events
	// ------------------------------
	private void InvokeEventPositionChanged(UnityEngine.Vector3? vrpLastPosition, UnityEngine.Vector3 vrpNewPosition) {
		// Raised with a null old position on the first move after construction.
		if(Ev_PositionChanged != null) {
			Ev_PositionChanged(this, vrpLastPosition, vrpNewPosition);
		}
	}
}
