/*
 * Records crosshair movement into saved XML sets, replays them on screen and uploads the saved
 * file, all driven from IMGUI buttons. While recording is on, it listens to the crosshairs manager
 * and latches onto the first created crosshair that has a movement detector. When that detector
 * stops holding data, its samples are copied into a new set and saved. Replay pauses time and
 * moves a trailing cube through one sample per frame. It then runs a fresh detector over the set
 * to flash candidate points, and in slideshow mode steps to the next set. The store behind Pr_Data
 * is created lazily by LoadSets on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

public class CrosshairMovementDebug : MonoBehaviour 
{
    /// <summary>
    /// Passed as the first argument to CheckForDirectionChange when a set is debugged; the
    /// attribute only limits the inspector slider.
    /// </summary>
    [Range(0, 20)]
    public int DebugPoints = 8;

    /// <summary>
    /// Cube placed as the correct position: OnCreateCubeCorrectPosition creates or reuses it, and
    /// OnSetCubeAsCorrectPosition reads its position.
    /// </summary>
    public GameObject Pr_Cube { get; set; }
    /// <summary>
    /// Crosshair currently being recorded; it is set when a qualifying crosshair is created and
    /// cleared once its data has been saved.
    /// </summary>
    private CrosshairRendererBase vrcDragController;

    /// <summary>
    /// Returns null at either missing link, so callers test one value instead of walking the chain.
    /// </summary>
    private CrosshairMovementDetection Pr_Detection
    {
        get
        {
            if (vrcDragController == null)
            {
                return null;
            }

            if (vrcDragController.Pr_CrosshairController == null)
            {
                return null;
            }

            return vrcDragController.Pr_CrosshairController.Pr_MovementDetector;
        }
    }

    public bool DrawFromCalulcationsNotDebug = false;
    /// <summary>
    /// Index of the next sample Update moves the cube to; it starts at 1 because StartDrawSet
    /// already places the cube on sample 0.
    /// </summary>
    private int vrcCurrentLerpPoint = 0;

    /// <summary>
    /// Non-null while a replay is running; Update does nothing otherwise.
    /// </summary>
    private GameObject vrcCubeDrawing;
    private bool vrcWorking = false;
    private bool vrcUploadingFile = false;
    private int vrcUploadDone = 0; //0-start 1-Error 2-Done
    public bool Reverse = false;
    public bool DrawOnlyBest = false;

    #region variables
    /// <summary>
    /// Null until LoadSets first runs, and set back to null by ClearData so that the next load
    /// builds a new store.
    /// </summary>
    private SaveDataXml<CrosshairMovementDataSaved> Pr_Data { get; set; }
    public CrosshairMovementDataSet Pr_CurrentSet { get; internal set; }
    public int Pr_CurrentSetIndex { get; internal set; }

    /// <summary>
    /// True while the slideshow steps through all sets; OnGUI then draws only a progress label.
    /// </summary>
    public bool Pr_DrawingSets { get; internal set; }

    public CrosshairMovementDetection Pr_CurrentMovementDetection { get; internal set; }

    #endregion

    // Properties
    public bool Pr_Working
    {
        get { return vrcWorking; }
        set
        {
            // OnWorkingChanged adds or removes an event handler, so it runs only on a real change;
            // a repeated true would otherwise subscribe the handler twice.
            var vrlChanged = (vrcWorking != value);
            vrcWorking = value;
            if (vrlChanged)
            {
                OnWorkingChanged();
            }
        }
    }

    // Methods
    #region OnGUI
    void OnGUI()
    {
        GUILayout.Space(200);
        GUI.skin.label.normal.textColor = Color.red;
        GUI.skin.button.normal.textColor = Color.white;
        GUI.skin.label.fontSize = 40;
        GUI.skin.button.fontSize = 40;
        
        // While an upload runs, only the status label is drawn; the coroutine clears the flag
        // three real-time seconds after it finishes.
        if (vrcUploadingFile)
        {
            string vrlInfo = null;
            switch(vrcUploadDone)
            {
                case 0: vrlInfo = "InProgress"; break;
                case 1: vrlInfo = "Error"; break;
                case 2: vrlInfo = "Done"; break;
            }
            GUILayout.Label("UploadingFile " + vrlInfo, GUILayout.Height(100), GUILayout.ExpandHeight(true),
                GUILayout.MinWidth(400));
            return;
        }

        if (!Pr_DrawingSets)
        {
            // The else-if chain means at most one of these actions runs for a given click.
            if (GUILayout.Button("Slideshow all", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
            {
                Pr_Working = false;
                // Recording stops and time is paused before replay; Update still advances the cube
                // because it steps per frame rather than by scaled time.
                Time.timeScale = 0f;
                OnLoadSets();
                ShowAllSets();
            }
            else if (GUILayout.Button("SendData", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
            {
                Pr_Working = false;
                Time.timeScale = 0f;
                OnLoadSets();
                // OnLoadSets above ensures Pr_Data exists, so its file path can be read.
                var vrlPath = Pr_Data.Pr_Path;
                vrcUploadingFile = true;
                vrcUploadDone = 0;

                StartCoroutine(CoroutineUploadFile(vrlPath));
            }
            else if (GUILayout.Button("ClearData", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
            {
                // Loading first ensures there is a store whose files can be deleted; clearing it
                // then makes the second OnLoadSets create a new store and load again.
                OnLoadSets();
                Pr_Data.DeleteFiles();
                Pr_Data = null;
                OnLoadSets();
            }
            else if (Mathf.Approximately(Time.timeScale, 0f))
            {
                if (GUILayout.Button("Resume", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
                {
                    Time.timeScale = 1f;
                }
            }
        }
        else
        {
            // The index is zero-based, so one is added for display: the first of 5 sets shows 1 /
            // 5.
            GUILayout.Label("DrawingSets " + (Pr_CurrentSetIndex+1) + " / " + GetSetsCount(), GUILayout.Height(100),
                GUILayout.ExpandHeight(true), GUILayout.MinWidth(400));
            return;
        }

        if (Pr_Working)
        {
            if (GUILayout.Button("Automat record off", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
            {
                Pr_Working = false;
            }
        }
        else
        {
            if (GUILayout.Button("Automat record on", GUILayout.Height(100), GUILayout.ExpandHeight(true), GUILayout.MinWidth(400)))
            {
                Pr_Working = true;
            }
        }
    }

    /// <summary>
    /// Posts the saved file's text as a form field named file and records the outcome in
    /// vrcUploadDone for OnGUI. After three real-time seconds it hides the status and restores a
    /// time scale of 1.
    /// </summary>
    private IEnumerator CoroutineUploadFile(string vrpPath)
    {
        vrcUploadDone = 0;
        if (!File.Exists(vrpPath))
        {
            vrcUploadDone = 1;
            Debug.Log("File not found: " + vrpPath);
            // Real-time waiting is needed because time was paused before the upload started;
            // scaled waiting would not advance at a time scale of 0.
            yield return new WaitForSecondsRealtime(3f);
            vrcUploadingFile = false;
            Time.timeScale = 1f;
            yield break;
        }
        var vrlFile = File.ReadAllText(vrpPath);
        WWWForm formData = new WWWForm();
        formData.AddField("file", vrlFile);

        var vrlUrl = string.Empty;
        UnityWebRequest www = UnityWebRequest.Post(vrlUrl, formData);
        // Yielding on the send operation suspends the coroutine until the request completes.
        yield return www.Send();

        if (www.isError)
        {
            vrcUploadDone = 1;
            Debug.Log(www.error);
        }
        else
        {
            vrcUploadDone = 2;
            Debug.Log("Form upload complete!");
        }

        yield return new WaitForSecondsRealtime(3f);
        vrcUploadingFile = false;
        Time.timeScale = 1f;
    }
    #endregion

    #region FindMovementDetection
    /// <summary>
    /// Clears the result first, so it ends as null when no renderer in the scene has a controller
    /// with a detector; otherwise the first match in the returned array wins.
    /// </summary>
    public void FindCurrentMovementDetection()
    {
        Pr_CurrentMovementDetection = null;

        var vrlControllers = FindObjectsOfType<CrosshairRendererBase>();
        if (vrlControllers == null || vrlControllers.Length == 0)
        {
            return;
        }

        var vrlList = new List<CrosshairRendererBase>(vrlControllers);
        var vrlController = vrlList.Find((vrlCrosshair) =>
        {
            if (vrlCrosshair.Pr_CrosshairController == null)
            {
                return false;
            }
            return vrlCrosshair.Pr_CrosshairController.Pr_MovementDetector != null;
        });

        if (vrlController == null)
        {
            return;
        }

        Pr_CurrentMovementDetection = vrlController.Pr_CrosshairController.Pr_MovementDetector;
    }
    #endregion

    #region OnWorkingChanged
    /// <summary>
    /// Adds or removes the same handler on the CrosshairsManager found in the scene, keeping
    /// subscription in step with Pr_Working.
    /// </summary>
    private void OnWorkingChanged()
    {
        if (Pr_Working)
        {
            var vrlCrosshairsManager = FindObjectOfType<CrosshairsManager>();
            vrlCrosshairsManager.Ev_CrosshairStateChanged += OnEventCrosshairStateChanged;
        }
        else
        {
            var vrlCrosshairsManager = FindObjectOfType<CrosshairsManager>();
            vrlCrosshairsManager.Ev_CrosshairStateChanged -= OnEventCrosshairStateChanged;
        }
    }

    /// <summary>
    /// Only the first qualifying crosshair is tracked; later creations are ignored until
    /// vrcDragController is cleared. Removing the tracked crosshair takes the same save path as its
    /// detector reporting a stop.
    /// </summary>
    private void OnEventCrosshairStateChanged(CrosshairsManager vrpManager, CrosshairRendererBase vrpRenderBase, bool vrpCreated)
    {
        if (vrpCreated)
        {
            if (vrcDragController == null)
            {
                if (vrpRenderBase.Pr_CrosshairController != null)
                {
                    if (vrpRenderBase.Pr_CrosshairController.Pr_MovementDetector != null)
                    {
                        vrcDragController = vrpRenderBase;
                        Pr_Detection.Ev_StateChanged += OnMovementDetectionDetectedStateChanged;
                    }
                }
            }
        }
        else if (vrcDragController == vrpRenderBase)
        {
            if (Pr_Detection == null)
            {
                return;
            }

            OnMovementDetectionDetectedStateChanged(Pr_Detection, false);
        }
    }

    private void OnMovementDetectionDetectedStateChanged(CrosshairMovementDetection vrpScript, bool vrpWorking)
    {
        // Saves only when the detector reports stopped with at least one sample, and only for the
        // tracked detector. The identity check runs before vrcDragController is cleared, because
        // clearing it makes Pr_Detection return null.
        if (!vrpWorking && vrpScript.Pr_Data.Count > 0)
        {
            if (Pr_Detection == vrpScript)
            {
                vrpScript.Ev_StateChanged -= OnMovementDetectionDetectedStateChanged;
                vrcDragController = null;
                OnCreateNewSetAndSave(vrpScript);
            }
        }
    }
    #endregion

    #region Update

    /// <summary>
    /// Moves the replay cube by exactly one stored sample per frame whatever the time scale, so a
    /// set of 120 samples takes 120 frames to draw.
    /// </summary>
    private void Update()
    {
    	if (vrcCubeDrawing != null)
    	{
    		if (Pr_CurrentSet != null)
    		{
    			if (vrcCurrentLerpPoint < Pr_CurrentSet.Pr_Data.Count)
    			{
    				vrcCubeDrawing.transform.position = Pr_CurrentSet.Pr_Data[vrcCurrentLerpPoint].Pr_Position;
                    vrcCurrentLerpPoint++;
    			}
    			else
    			{
    				// Once the samples are exhausted, the cube is destroyed and the marked correct
    				// position is flashed as a green cube. The detector's candidate points are
    				// then drawn, and in slideshow mode the next set starts.
    				Destroy(vrcCubeDrawing, 0.1f);
                    vrcCubeDrawing = null;

                    if (Pr_CurrentSet.Pr_CorrectPosition != null)
                    {
                        var vr_Cube = CreateCube(Color.green, Pr_CurrentSet.Pr_CorrectPosition.Value, "CorrectSetPositionUser");
                        Destroy(vr_Cube, 0.1f);
                    }

                    OnDebugCurrentSet();
                    if (Pr_DrawingSets)
                    {
                        OnNextSet();
                    }
    			}
    		}

    	}
    }

    private GameObject CreateDrawingCube(Vector3 vrpPositionStart)
    {
        var vrlCube = CreateCube(Color.green, vrpPositionStart, "DrawingCube");
        var vrlTrail = vrlCube.AddComponent<TrailRenderer>();
        vrlTrail.time = 0.7f;
        // A new trail vertex is added only after the cube has moved 0.05 units, so a cube that
        // stays in place adds no points.
        vrlTrail.minVertexDistance = 0.05f;
        vrlTrail.startWidth = 0.2f;
        vrlTrail.endWidth = 0.2f;
        vrlTrail.startColor = Color.red;
        vrlTrail.endColor = Color.red;
        vrlTrail.receiveShadows = false;
        vrlTrail.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        return vrlCube;
    }
    #endregion

    #region OnSaveSet
    /// <summary>
    /// Requires at least one sample, because the cube starts on sample 0 and Update continues from
    /// index 1.
    /// </summary>
    private void StartDrawSet(CrosshairMovementDataSet vrpSet)
    {
        Time.timeScale = 0f;
        vrcCubeDrawing = CreateDrawingCube(vrpSet.Pr_Data[0].Pr_Position);
        vrcCurrentLerpPoint = 1;
    }

    public void OnCreateNewSetAndSave(CrosshairMovementDetection vrpDetector)
    {
        if (Pr_Data == null)
        {
            LoadSets();
        }

        var vrlNewData = new CrosshairMovementDataSet();
        // The list is copied, so later changes to the detector's list do not alter the set, but
        // the sample objects themselves are shared.
        vrlNewData.Pr_Data = new List<CrosshairMovementData>(vrpDetector.Pr_Data);
        Pr_CurrentSet = vrlNewData;
        Pr_Data.Pr_Result.Pr_Data.Add(vrlNewData);

        // Each call rewrites the whole saved file, including every earlier set.
        Pr_Data.Save();
    }

    private GameObject CreateCube(Color vrpColor, Vector3 vrpPosition, string vrpName, GameObject vrpCube = null)
    {
        // Reuses the given object when one is passed, otherwise it creates a primitive cube; in
        // both cases the collider is turned off and the scale is set to 0.25.
        var vrlDrag = vrpCube != null
                ? vrpCube
                : GameObject.CreatePrimitive(PrimitiveType.Cube);

        vrlDrag.GetComponent<BoxCollider>().enabled = false;
        // Reading material gives this renderer its own material instance, so the colour change
        // does not affect other cubes.
        vrlDrag.GetComponent<MeshRenderer>().material.color = vrpColor;
        vrlDrag.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        vrlDrag.name = vrpName;

        vrlDrag.transform.position = vrpPosition;

        return vrlDrag;
    }

    /// <summary>
    /// The position comes from the explicit argument, else the detector's last direction change,
    /// else the origin, and its height is then forced to 10. For example, an explicit (3, 0, 4)
    /// ends at (3, 10, 4). CreateCube reuses Pr_Cube when one exists.
    /// </summary>
    public void OnCreateCubeCorrectPosition(CrosshairMovementDetection vrpDetector, Vector3? vrpPosition = null)
    {
        Vector3 vrlPositionStart = Vector3.zero;

        if (vrpPosition != null)
        {
            var vrlVector = vrpPosition.Value;
            Pr_Cube.transform.position = vrlVector;
            vrlPositionStart = vrlVector;
        }
        else if (vrpDetector != null && vrpDetector.Pr_LastDirectionChange != null)
        {
            vrlPositionStart = vrpDetector.Pr_LastDirectionChange.Pr_Position;
        }
        vrlPositionStart.y = 10f;
        Pr_Cube = CreateCube(Color.green, vrlPositionStart, "CorrectCube", Pr_Cube);
    }

    public void OnSetCubeAsCorrectPosition()
    {
        if (Pr_CurrentSet != null && Pr_Cube != null)
        {
            // Stores the cube's world position, including its forced height; it reaches disk only
            // when OnSaveSet runs.
            Pr_CurrentSet.Pr_CorrectPosition = Pr_Cube.transform.position;
        }
    }

    public void OnSaveSet()
    {
        if (Pr_CurrentSet == null)
        {
            return;
        }

        if (Pr_Data == null)
        {
            LoadSets();
        }

        // Contains compares references, so saving again after marking a correct position rewrites
        // the existing entry instead of adding a duplicate.
        if (!Pr_Data.Pr_Result.Pr_Data.Contains(Pr_CurrentSet))
        {
            Pr_Data.Pr_Result.Pr_Data.Add(Pr_CurrentSet);
        }

        Pr_Data.Save();
    }

    /// <summary>
    /// Creates the store once under a fixed name and loads it on every call. A missing result
    /// becomes an empty root, so callers can index Pr_Result.Pr_Data without null checks.
    /// </summary>
    private void LoadSets()
    {
        if (Pr_Data == null)
        {
            Pr_Data = new SaveDataXml<CrosshairMovementDataSaved>("MovementDataTrainingAuto");
        }

        Pr_Data.Load();
        if (Pr_Data.Pr_Result == null)
        {
            Pr_Data.Pr_Result = new CrosshairMovementDataSaved();
        }
    }

    public void OnLoadSets()
    {
        if (Pr_Data == null)
        {
            LoadSets();
        }

        // With no saved sets, the current set and index are left as they were.
        if (Pr_Data.Pr_Result.Pr_Data.Count == 0)
        {
            return;
        }

        Pr_CurrentSet = Pr_Data.Pr_Result.Pr_Data[0];
        Pr_CurrentSetIndex = GetSetNumberFromCurrent();
    }

    public void DrawCurrentSet()
    {
        if (Pr_CurrentSet != null)
        {
            Pr_CurrentSetIndex = GetSetNumberFromCurrent();
            ShowSetAndSetAsCurrent(Pr_CurrentSetIndex);
        }
    }

    /// <summary>
    /// Expects Pr_Data to be loaded already. Out-of-range indices are ignored, which leaves the
    /// current set and the slideshow flag unchanged.
    /// </summary>
    private void ShowSetAndSetAsCurrent(int vrpSetNo)
    {
        if (Pr_Data.Pr_Result.Pr_Data.Count == 0 || vrpSetNo < 0 || vrpSetNo >= Pr_Data.Pr_Result.Pr_Data.Count)
        {
            return;
        }

        Pr_CurrentSet = Pr_Data.Pr_Result.Pr_Data[vrpSetNo];
        Pr_CurrentSetIndex = vrpSetNo;
        StartDrawSet(Pr_CurrentSet);
    }

    public void ShowAllSets()
    {
        if (Pr_Data == null)
        {
            LoadSets();
        }

        // With no sets, the slideshow flag stays false and nothing is drawn.
        if (Pr_Data.Pr_Result.Pr_Data.Count == 0) return;

        Pr_CurrentSetIndex = 0;
        Pr_DrawingSets = true;
        ShowSetAndSetAsCurrent(0);
    }

    public int GetSetNumberFromCurrent()
    {
        if (Pr_CurrentSet == null)
        {
            return 0;
        }

        if (Pr_Data == null)
        {
            LoadSets();
        }

        // IndexOf compares references and gives -1 when the current set object is not in the
        // loaded list.
        var vrlIndex = Pr_Data.Pr_Result.Pr_Data.IndexOf(Pr_CurrentSet);
        return vrlIndex;
    }

    public int GetSetsCount()
    {
        if (Pr_Data == null)
        {
            LoadSets();
        }

        return Pr_Data.Pr_Result.Pr_Data.Count;
    }

    public void OnNextSet()
    {
        // With 3 sets and current index 2, the number becomes 3, so the slideshow ends without
        // drawing. A current set missing from the list gives -1 + 1 = 0, which restarts at the
        // first set.
        var vrlNo = GetSetNumberFromCurrent();
        vrlNo++;
        if (vrlNo >= Pr_Data.Pr_Result.Pr_Data.Count)
        {
            Pr_DrawingSets = false;
            return;
        }

        ShowSetAndSetAsCurrent(vrlNo);
    }

    public void OnPreviousSet()
    {
        var vrlNo = GetSetNumberFromCurrent();
        // Stepping back from index 0 gives -1, which ends the slideshow.
        vrlNo--;
        if (vrlNo < 0)
        {
            Pr_DrawingSets = false;
            return;
        }

        ShowSetAndSetAsCurrent(vrlNo);
    }

    /// <summary>
    /// Runs a fresh detector over the stored samples with the DebugPoints and Reverse settings. It
    /// flashes a cube at each candidate point, lifted to height 11, and a black cube at the best
    /// point, which keeps its recorded height. The two branches differ only in candidate colour:
    /// stepped hues in one and plain red in the other.
    /// </summary>
    public void OnDebugCurrentSet()
    {
        if (Pr_CurrentSet == null)
        {
            return;
        }

        var vrlCrosshairMovementDetector = new CrosshairMovementDetection();
        vrlCrosshairMovementDetector.Pr_Reverse = Reverse;
        if (DrawFromCalulcationsNotDebug)
        {
            var vrlPoints = vrlCrosshairMovementDetector.CheckForDirectionChange(DebugPoints, Pr_CurrentSet.Pr_Data, true);
            if (vrlPoints != null && vrlPoints.Count > 0)
            {
                // DrawOnlyBest skips the candidate cubes, but the best point is still marked.
                if (!DrawOnlyBest)
                {
                    var vrlPositionIndex = 0;
                    var vrlColorStart = Color.HSVToRGB(0f, 1f, 1f);
                    foreach (var vrlPoint in vrlPoints)
                    {
                        var vrlPosition = vrlPoint.Pr_Position;
                        vrlPosition.y = 11f;
                        var vrlCube = CreateCube(vrlColorStart, vrlPosition, "Pos" + vrlPositionIndex);
                        vrlColorStart = IncrementColor(vrlColorStart);
                        vrlPositionIndex++;
                        Destroy(vrlCube, 0.1f);
                    }
                }
                var vrlBest = vrlCrosshairMovementDetector.GetBestData(Pr_CurrentSet.Pr_Data, vrlPoints);
                if (vrlBest != null)
                {
                    var vrlCube = CreateCube(Color.black, vrlBest.Pr_Position, "BEST");
                    Destroy(vrlCube, 0.1f);
                }
            }
        }
        else
        {
            var vrlPoints = vrlCrosshairMovementDetector.CheckForDirectionChange(DebugPoints, Pr_CurrentSet.Pr_Data, true);
            if (vrlPoints != null  && vrlPoints.Count > 0 && !DrawFromCalulcationsNotDebug)
            {
                var vrlPositionIndex = 0;
                if (!DrawOnlyBest)
                {
                    foreach (var vrlPoint in vrlPoints)
                    {
                        var vrlPosition = vrlPoint.Pr_Position;
                        vrlPosition.y = 11f;
                        var vrlCube = CreateCube(Color.red, vrlPosition, "Pos" + vrlPositionIndex);
                        vrlPositionIndex++;
                        Destroy(vrlCube, 0.1f);
                    }
                }
                var vrlBest = vrlCrosshairMovementDetector.GetBestData(Pr_CurrentSet.Pr_Data, vrlPoints);
                if (vrlBest != null)
                {
                    var vrlCube = CreateCube(Color.black, vrlBest.Pr_Position, "BEST");
                    Destroy(vrlCube, 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Shifts the hue by 0.15 per candidate: the first cube is red at hue 0, the second at 0.15 and
    /// the third at 0.30.
    /// </summary>
    private Color IncrementColor(Color vrpColor)
    {
        float H;
        float S;
        float V;
        Color.RGBToHSV(vrpColor, out H, out S, out V);
        H += 0.15f;

        return Color.HSVToRGB(H, S, V);
    }
    #endregion
}
