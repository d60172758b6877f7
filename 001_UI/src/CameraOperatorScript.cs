/*
 * Drives an orthographic camera that pans over the stadium and zooms as play unfolds, using
 * handlers on the inherited events manager and a per-frame Update. The handlers only set shared
 * state: the camera state, the last game state, the position lerp rate BallPositionSpeed, the size
 * multiplier and its lerp rate. Update picks one follow mode from the camera state and moves the
 * camera toward a point derived from vrcBaseCameraPos. It then lerps orthographicSize toward
 * vrcBaseOrthoSize times SizeMultiplier. Moves made with bounds checking are dropped whole if the
 * resulting view would reach the cached stadium bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller responsible for chaning camera position and size when game plays out
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraOperatorScript : EventsBase
{
    #region Private methods
    /// <summary>
    /// Default rates and multiplier that the handlers restore; both lerp rates are multiplied by
    /// Time.deltaTime each frame.
    /// </summary>
    private static float BASE_BALL_POSITION_SPEED = 4f;
    private static float BASE_LERP_SIZE_SPEED = 8f;
    private static float BASE_SIZE_MULTIPLIER = 1.2f;

    /// <summary>
    /// Per-frame lerp rate for camera position; FollowZoomTarget overwrites it with Pr_ZoomSpeed,
    /// and that value stays until a score update or serve positioning sets it back to 4.
    /// </summary>
    public float BallPositionSpeed;
    /// <summary>
    /// The target orthographic size is vrcBaseOrthoSize times this value, so 1.34 with a base of 10
    /// aims at 13.4.
    /// </summary>
    public float SizeMultiplier;
    /// <summary>
    /// Lerp rate for orthographic size; at 0 the size does not move.
    /// </summary>
    public float LerpSizeSpeed;
    /// <summary>
    /// Time.time when the game last entered PointPause; it is never cleared, but it is only read
    /// while the state is PointPause, where it was refreshed on entry.
    /// </summary>
    private float? vrcStartTimeTouchedGround;
    /// <summary>
    /// Captured in Awake; every follow mode except the zoom target offsets x and z from this point,
    /// and none of them changes y.
    /// </summary>
    private Vector3 vrcBaseCameraPos;
    /// <summary>
    /// Base for every orthographic size target; SetBaseOrtographicSizeForOver2Ratio may replace it
    /// at runtime.
    /// </summary>
    private float vrcBaseOrthoSize;
    /// <summary>
    /// Recomputed at the start of each BlockCamera call.
    /// </summary>
    private Bounds vrcCameraBounds;
    #endregion

    #region Editor properties
    // [Collider] Stadium collider used to calculate logic for bounds
    public BoxCollider StadiumCollider;
    #endregion

    #region Properties
    // [En_CameraState] Camera state
    public En_CameraState Pr_CameraState { get; set; }

    // [En_GameState] Camera state
    public En_GameState Pr_GameState { get; set; }

    // [Vector3] Position to which point camera will go
    public Vector3 Pr_ZoomTargetPosition { get; internal set; }

    // [float] Lerp speed for zoom target
    public float Pr_ZoomSpeed { get; internal set; }

    // [Vector3] Point at which camera will be placed at when no ball is found and target state was set
    public Vector3 Pr_TargetPosition { get; internal set; }

    // [BallScript] Ball to track position to
    public BallScript Pr_Ball { get; internal set; }

    // [Camera] Camera which script is attached to
    public Camera Pr_Camera { get; internal set; }

    // [GameRules] The game rules
    public GameRules Pr_GameRules { get; internal set; }

    // [Bounds] Predefined bounds of camera movement
    public Bounds Pr_StadiumBounds { get; internal set; }
    #endregion

    #region Life cicle
    private void Awake()
    {
        Pr_ZoomTargetPosition = Vector3.zero;
        Pr_Ball = FindObjectOfType<BallScript>();
        Pr_Camera = GetComponent<Camera>();
        vrcBaseCameraPos = transform.position;

        // Read in Awake, before InitCamera in Start enlarges the size, so this holds the unscaled
        // starting size rather than the 1.2 times value.
        vrcBaseOrthoSize = Pr_Camera.orthographicSize;
        vrcCameraBounds = OrthographicBounds(Pr_Camera);
        Pr_GameRules = FindObjectOfType<GameRules>();

        Pr_EventsManager.Ev_GameStateChanged += OnGameStateChanged;
        Pr_EventsManager.Ev_GameIsCameraReady += OnGameIsCameraReady;
        Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
        Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;



        // Starts with slow panning and a size rate of 0, so orthographicSize stays at the
        // InitCamera value until a handler raises the rate.
        BallPositionSpeed = 1f;
        LerpSizeSpeed = 0f;
        SizeMultiplier = BASE_SIZE_MULTIPLIER;

        Pr_CameraState = En_CameraState.FOLLOW_TARGET;
    }

    private void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        BallPositionSpeed = BASE_BALL_POSITION_SPEED;
    }

    /// <summary>
    /// Runs once, because it unsubscribes itself first. Before the match starts, the camera is held
    /// IDLE for one second, then follows the origin, and the size begins moving slowly after one
    /// second. Once the match has started, the camera follows the ball and resizes at full rate
    /// straight away.
    /// </summary>
    private void OnGameIsCameraReady(GameRules vrpRules)
    {
        Pr_EventsManager.Ev_GameIsCameraReady -= OnGameIsCameraReady;
        bool gameStarted = vrpRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted;
        if (!gameStarted)
        {
            Pr_TargetPosition = Vector3.zero;
            BallPositionSpeed = 1f;
            ChangeCameraState(1f, En_CameraState.FOLLOW_TARGET);
            ChangeLerpSize(0f, 0f); // In order to start with delay we need first disable
            ChangeLerpSize(1f, 0.8f);
        }
        else
        {
            ChangeCameraState(0f, En_CameraState.FOLLOW_BALL);
            ChangeLerpSize(0f, BASE_LERP_SIZE_SPEED);
        }
    }

    /// <summary>
    /// Serve positioning switches to ball following at full position and size rates.
    /// </summary>
    private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        ChangeCameraState(0f, En_CameraState.FOLLOW_BALL);
        LerpSizeSpeed = BASE_LERP_SIZE_SPEED;
        BallPositionSpeed = BASE_BALL_POSITION_SPEED;
    }

    private void OnGameStateChanged(En_GameState vrpGameState, GameRules vrpGameRules)
    {
        Pr_GameState = vrpGameState;
        // Stamps the moment PointPause begins; two seconds later FollowBall aims at the origin and
        // SetCameraOrtographicSize widens the view.
        if (vrpGameState == En_GameState.PointPause)
        {
            vrcStartTimeTouchedGround = Time.time;
        }
    }

    private void OnCameraStateChanged()
    {

    }

    private void Start()
    {
        // Sets orthographicSize to base times 1.2 at once, without lerping.
        InitCamera();

        // Cache stadium bounds
        if (StadiumCollider != null)
            Pr_StadiumBounds = StadiumCollider.bounds;
    }

    #endregion

    #region Init methods

    private void InitCamera()
    {
        Pr_Camera.orthographicSize = vrcBaseOrthoSize * BASE_SIZE_MULTIPLIER;
    }

    #endregion

    #region Camera operations

    /// <summary>
    /// Position is updated first, then size. During PlayerChange the camera eases back to the base
    /// x and z at a fixed rate of 4, without bounds checks, and returns early, so the size is not
    /// updated that frame. Only one follow branch can match because the state is a single value; in
    /// IDLE none runs, but the size still updates.
    /// </summary>
    private void Update()
    {
        Vector3 cameraPos = Pr_Camera.transform.position;

        // We need to do serve animation
        if (CheckCurrentGameState(En_GameState.PlayerChange))
        {
            cameraPos.x = vrcBaseCameraPos.x;
            cameraPos.z = vrcBaseCameraPos.z;
            var vrlLookAtPos = Vector3.Lerp(Pr_Camera.transform.position, cameraPos, 4f * Time.deltaTime);
            SetCameraPosition(vrlLookAtPos, false);
            return;
        }
        // Follow ball
        if (CheckCurrentCameraState(En_CameraState.FOLLOW_BALL))
            FollowBall(cameraPos);

        // Zoom target position
        if (CheckCurrentCameraState(En_CameraState.FOLLOW_ZOOM_TARGET))
            FollowZoomTarget(cameraPos);

        // Follow target position
        if (CheckCurrentCameraState(En_CameraState.FOLLOW_TARGET))
            FollowTarget(cameraPos);
        

        // Update camera size
        SetCameraOrtographicSize();
    }

    private void FollowTarget(Vector3 vrpCurrentCameraPosition)
    {
        FollowPoint(vrpCurrentCameraPosition, Pr_TargetPosition, false);
    }

    /// <summary>
    /// Aims at the ball, but falls back to the origin once the pause has lasted over 2 seconds or
    /// the ball has dropped below y -1.
    /// </summary>
    private void FollowBall(Vector3 vrpCurrentCameraPosition)
    {
        Vector3 vrlPoint;

        // If ball has dropped on the opposite side for specific time, put camera to origin target
        if (CheckCurrentGameState(En_GameState.PointPause) &&
            vrcStartTimeTouchedGround != null &&
            Time.time - vrcStartTimeTouchedGround.Value > 2f)
        {
            vrlPoint = Vector3.zero;
        }
        else
            vrlPoint = Pr_Ball.transform.position;

        // Stop following ball
        if (vrlPoint.y < -1f)
            vrlPoint = Vector3.zero;

        // Ball following uses bounds checks by default.
        FollowPoint(vrpCurrentCameraPosition, vrlPoint);
    }

    /// <summary>
    /// Dividing by magnitude and then multiplying back leaves an offset of 0.2 times (point minus
    /// current camera position) on x and z, added to the base position. Example: base x 0, camera x
    /// 0 and ball x 10 give a target x of 2. With a rate of 4 and a deltaTime of 0.02, the lerp
    /// covers 8% of the gap this frame. The magnitude check avoids dividing by zero when the camera
    /// sits on the point.
    /// </summary>
    private void FollowPoint(Vector3 vrpCurrentCameraPosition, Vector3 vrpPoint, bool vrpCheckBounds = true)
    {
        Vector3 dir = vrpPoint - vrpCurrentCameraPosition;
        float magnitude = dir.magnitude;
        if (!Mathf.Approximately(magnitude, 0f))
            dir /= magnitude;

        vrpCurrentCameraPosition.x = vrcBaseCameraPos.x + (dir.x * magnitude * 0.2f);
        vrpCurrentCameraPosition.z = vrcBaseCameraPos.z + (dir.z * magnitude * 0.2f);

        // LERP
        var vrlLookAtPos = Vector3.Lerp(Pr_Camera.transform.position, vrpCurrentCameraPosition, BallPositionSpeed * Time.deltaTime);
        SetCameraPosition(vrlLookAtPos, vrpCheckBounds);
    }

    /// <summary>
    /// Heads straight for the zoom target's x and z, with no 0.2 scaling and with bounds checks. It
    /// copies Pr_ZoomSpeed into BallPositionSpeed, so that rate persists after leaving this mode.
    /// </summary>
    private void FollowZoomTarget(Vector3 vrpCurrentCameraPosition)
    {
        BallPositionSpeed = Pr_ZoomSpeed;
        Vector3 vrlZoomTarget = Pr_ZoomTargetPosition;
        Vector3 targetpos = vrlZoomTarget;
        targetpos = vrlZoomTarget;
        vrpCurrentCameraPosition.x = targetpos.x;
        vrpCurrentCameraPosition.z = targetpos.z;
        var vrlLokoutPos = Vector3.Lerp(Pr_Camera.transform.position, vrpCurrentCameraPosition, BallPositionSpeed * Time.deltaTime);
        SetCameraPosition(vrlLokoutPos, true);
    }

    public void SetCameraPosition(Vector3 vrpPosition, bool vrpCheckBounds)
    {
        // A blocked move is discarded, not clamped, so the camera keeps its previous position for
        // that frame.
        if (vrpCheckBounds == true && BlockCamera(vrpPosition))
        {
            return;
        }

        Pr_Camera.transform.position = vrpPosition;
    }

    /// <summary>
    /// Branches are tested in order and the first match wins. The zoom branch keeps the
    /// SizeMultiplier given to ZoomTarget, and the final fallback halves the size rate to 4.
    /// </summary>
    private void SetCameraOrtographicSize()
    {
        if (CheckCurrentGameState(En_GameState.PlayerChange))
        {
            SizeMultiplier = 1.3f;
            LerpSizeSpeed = BASE_LERP_SIZE_SPEED;
        }
        else if (CheckCurrentCameraState(En_CameraState.FOLLOW_TARGET))
        {
            SizeMultiplier = 1.34f;
        }
        else if (CheckCurrentCameraState(En_CameraState.FOLLOW_ZOOM_TARGET))
        {
            LerpSizeSpeed = Pr_ZoomSpeed;
        }
        else if (CheckCurrentGameState(En_GameState.Serving_TeamDown) || CheckCurrentGameState(En_GameState.Serving_TeamUp))
        {
            SizeMultiplier = 1.34f;
        }
        // Check for certain time after ball touched ground then follow player back
        else if (CheckCurrentGameState(En_GameState.PointPause) && 
            vrcStartTimeTouchedGround != null && 
            Time.time - vrcStartTimeTouchedGround.Value > 2f)
        {
            SizeMultiplier = 1.34f;
            LerpSizeSpeed = BASE_LERP_SIZE_SPEED;
        }
        else
        {
            SizeMultiplier = 1.2f;
            LerpSizeSpeed = BASE_LERP_SIZE_SPEED / 2f;
        }

        // Called every frame; once the base equals 10 it does nothing.
        SetBaseOrtographicSizeForOver2Ratio(10f, true);
        // Example: base 10, multiplier 1.34, rate 8 and deltaTime 0.02 move the size 16% of the
        // way toward 13.4.
        Pr_Camera.orthographicSize = Mathf.Lerp(Pr_Camera.orthographicSize, vrcBaseOrthoSize * SizeMultiplier, LerpSizeSpeed * Time.deltaTime);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Takes effect at once, without the IDLE delay. The target y is the camera's current y, so
    /// only x and z of vrpPositionTarget matter, and vrpZoom becomes the size multiplier.
    /// </summary>
    public void ZoomTarget(Vector3 vrpPositionTarget, float vrpZoom, float vrpLerpMultiplier = 10f)
    {
        Pr_ZoomSpeed = vrpLerpMultiplier;
        Vector3 cameraPos = Pr_Camera.transform.position;

        Pr_ZoomTargetPosition = new Vector3(vrpPositionTarget.x, cameraPos.y, vrpPositionTarget.z);
        SizeMultiplier = vrpZoom;

        Pr_CameraState = En_CameraState.FOLLOW_ZOOM_TARGET;
    }

    /// <summary>
    /// Takes the view size from the camera's current orthographic size but centres it on the
    /// proposed position; touching a stadium edge counts as blocked. Example: with a view depth of
    /// 20 and a stadium min z of -15, z -4 passes (edge at -14) and z -5 is blocked (edge at -15).
    /// </summary>
    public bool BlockCamera(Vector3 vrpNewPosition)
    {
        vrcCameraBounds = OrthographicBounds(Pr_Camera);

        // Check Z axis collision
        // First - Bottom (smaller Z)
        // We want to check for visible circles, not where camera is following to
        // We also want predefined visibilty bounds
        if (vrpNewPosition.z - vrcCameraBounds.size.z / 2 <= Pr_StadiumBounds.min.z)
        {
            return true;
        }

        // Second - Top (bigger Z)
        if (vrpNewPosition.z + vrcCameraBounds.size.z / 2 >= Pr_StadiumBounds.max.z)
        {
            return true;
        }

        // We want to check for visible circles, not where camera is following to
        // We also want predefined visibilty bounds
        if (vrpNewPosition.x - vrcCameraBounds.size.x / 2 <= Pr_StadiumBounds.min.x)
        {
            return true;
        }

        // Second - Right (bigger X)
        if (vrpNewPosition.x + vrcCameraBounds.size.x / 2 >= Pr_StadiumBounds.max.x)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the view height (2 times orthographicSize) to z and the width (height times screen
    /// aspect) to x, with zero y size. Example: size 10 at 1920x1080 gives z 20 and x about 35.6.
    /// </summary>
    public static Bounds OrthographicBounds(Camera camera)
    {
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        Bounds bounds = new Bounds(
            camera.transform.position,
            new Vector3(cameraHeight * screenAspect, 0, cameraHeight));
        return bounds;
    }

    #endregion

    #region Private methods

    // Game states utilities
    private bool CheckCurrentCameraState(En_CameraState vrpExpectedState)
    {
        return Pr_CameraState == vrpExpectedState;
    }

    private bool CheckCurrentGameState(En_GameState vrpExpectedState)
    {
        return Pr_GameState == vrpExpectedState;
    }

    /// <summary>
    /// A delay of 0 switches at once; otherwise the coroutine holds IDLE for the delay and then
    /// switches.
    /// </summary>
    private void ChangeCameraState(float vrpDelay, En_CameraState vrpNewState)
    {
        if (vrpDelay == 0f)
            Pr_CameraState = vrpNewState;
        else
            StartCoroutine(ChangeCameraStateWithDelay(vrpDelay, vrpNewState));
    }

    /// <summary>
    /// Unlike the state change, a delayed rate change keeps the current rate running until the
    /// delay ends.
    /// </summary>
    private void ChangeLerpSize(float vrpDelay, float vrpNewValue)
    {
        if (vrpDelay == 0f)
            LerpSizeSpeed = vrpNewValue;
        else
            StartCoroutine(ChangeLerpSizeWithDelay(vrpDelay, vrpNewValue));
    }

    private IEnumerator ChangeLerpSizeWithDelay(float vrpDelay, float vrpNewValue)
    {
        yield return new WaitForSeconds(vrpDelay);

        LerpSizeSpeed = vrpNewValue;
    }

    private IEnumerator ChangeCameraStateWithDelay(float vrpDelay, En_CameraState vrpNewState)
    {
        // Set camera state to IDLE just to block camera movement if there is some
        Pr_CameraState = En_CameraState.IDLE;

        yield return new WaitForSeconds(vrpDelay);

        // Set camera state to what we want 
        Pr_CameraState = vrpNewState;
    }

    /// <summary>
    /// Replaces the base size only when it differs and the canvas scaler type is Square. With the
    /// flag set, it waits while following the target or during GamePrepare, and the new base then
    /// persists.
    /// </summary>
    public void SetBaseOrtographicSizeForOver2Ratio(float vrpBaseOrthoSize, bool vrpCheckForExcludedState = false)
    {
        if (vrcBaseOrthoSize != vrpBaseOrthoSize)
        {
            if (CanvasScalerModify.GetCanvasScalerType() == CanvasScalerType.Square)
            {
                if (vrpCheckForExcludedState)
                {
                    if (CheckCurrentCameraState(En_CameraState.FOLLOW_TARGET) ||
                        CheckCurrentGameState(En_GameState.GamePrepare))
                        return;
                }

                // Enlarge a field a little bit
                vrcBaseOrthoSize = vrpBaseOrthoSize;
            }
        }
    }
    #endregion
}
