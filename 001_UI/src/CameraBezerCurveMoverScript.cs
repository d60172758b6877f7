/*
 * Plays a camera animation along one path picked at random from Paths, but only when the loaded
 * save shows the match has not started; otherwise it just widens the camera's base orthographic
 * size. A LerpScript, created in code and ticked from Update, is used only to wind the animation
 * down. When the camera-ready event fires, the lerp runs for 0.9 seconds and feeds a growing time
 * value into the path, and when it reports that it has stopped, the path is stopped. Awake must
 * run first so the path and the lerp exist before Start or any event can reach them.
 */
using UnityEngine;



public class CameraBezerCurveMoverScript : EventsBase {

    // ********************* Public & Editor Variables *********************
    public CPC_CameraPath[] Paths;
    public CameraOperatorScript CameraOperator;
    public float AnimTime = 8;
    // ********************* Public & Editor Variables *********************

    // ********************* Private Variables *********************
    private LerpScript vrcLerpScript;
    private CPC_CameraPath vrcCurrentPath;
    private GameRules vrcGameRules;
    // ********************* Private Variables *********************


    #region Unity Methods
    private void Awake()
    {
        InitLerp();
        SetRandomPath();
        vrcGameRules = FindObjectOfType<GameRules>();
        CameraOperator.SetBaseOrtographicSizeForOver2Ratio(8.5f);
        Pr_EventsManager.Ev_GameIsCameraReady += OnGameIsCameraReady;
    }

    private void Start()
    {
        // The load may already have finished before this Start runs, in which case the event would
        // never arrive, so the handler is called directly.
        if (vrcGameRules != null && vrcGameRules.Pr_GameWasLoaded)
        {
            OnGameWasLoaded(vrcGameRules);
        }
        else
        {
            Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
        }
    }

   

    private void Update()
    {
        if (vrcLerpScript != null)
        {
            vrcLerpScript.OnUpdateFunctionCalled();
        }
    }
    #endregion

    #region Init
    private void InitLerp()
    {
        vrcLerpScript = new LerpScript();
        vrcLerpScript.Pr_UseUnscaledTime = false;
        vrcLerpScript.Pr_LerpForwardAndBackward = false;
        vrcLerpScript.Ev_ValueChanged += OnLerpValueChanged;
        vrcLerpScript.Ev_StateChanged += OnLerpStateChanged;
    }
    #endregion


    #region Private Methods
    private void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted) 
    {
        if (!vrpStarted && vrcCurrentPath != null)
        {
            vrcCurrentPath.StopPath();
        }
    }

    private void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        if (vrcCurrentPath != null)
        {
            // With AnimTime 8, vrpTime 0 gives 8, 0.5 gives 40 and 1 gives 72, so the duration
            // handed to the path grows up to nine times AnimTime as the lerp advances.
            float newAnimTime = AnimTime + AnimTime * 8 * vrpTime;
            vrcCurrentPath.UpdateTimeInSeconds(newAnimTime);
        }
    }

    private void OnGameIsCameraReady(GameRules vrpRules)
    {
        Pr_EventsManager.Ev_GameIsCameraReady -= OnGameIsCameraReady;
        StopAnimSlowly(0.9f);
    }

    private void SetRandomPath()
    {
        int randomPath = Random.Range(0, Paths.Length);
        vrcCurrentPath = Paths[randomPath];
        vrcCurrentPath.Init();
    }

    private void StartAnim()
    {
        if (vrcCurrentPath != null)
        {
            vrcCurrentPath.PlayPath(AnimTime);
        }
    }

    private void StopAnimSlowly(float vrpDelay = 0)
    {
        if (vrcCurrentPath == null)
        {
            return;
        }
        if (vrpDelay == 0)
        {
            vrcCurrentPath.StopPath();
        }
        else
        {
            vrcLerpScript.StartLerp(vrpDelay);
        }
    }
    #endregion
    #region Callbacks
    private void OnGameWasLoaded(GameRules vrpRules)
    {
        if (!vrpRules.Pr_SavedGame.Pr_Result.Pr_MatchStarted)
        {
            StartAnim();
        }
        else
        {
            CameraOperator.SetBaseOrtographicSizeForOver2Ratio(10);
        }
    }
	#endregion
}
