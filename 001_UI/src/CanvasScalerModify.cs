/*
 * Sets the CanvasScaler's match-width-or-height weight from the screen's height-to-width ratio at
 * start. It stores the result in a static field and announces it through the events manager on the
 * next LateUpdate. In a debug build, Awake can switch on a static flag that makes every instance's
 * Start choose width matching before any ratio check. GetCanvasScalerType maps the stored weight
 * back to one of three enum values, so it reflects only instances whose Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasScalerModify : EventsBase {

    public bool ForAndroid = true;
    public bool ForIos = true;
    public string CanvasIdentifier;

    public bool DebugGui;
    public bool SimulateOver2Ratio;
    public bool ScaleOverRatioOf2;
    /// <summary>
    /// Written by each instance's Start; with several scalers, the last one to start wins.
    /// </summary>
    public static float GlobalMatchWidthOrHeightValue;

    private bool vrcInvokeEvent;
    private float vrcAspect;
    /// <summary>
    /// Static, so one instance with SimulateOver2Ratio set in a debug build forces width matching
    /// for all; the shown code only ever sets it to true.
    /// </summary>
    private static bool vrsSimulateOver2Ratio;

    public static En_CanvasScalerType GetCanvasScalerType() {
        if (GlobalMatchWidthOrHeightValue == 0.0f) {
            return En_CanvasScalerType.MATCH_WIDTH_OR_HEIGHT_0;
        } else if (GlobalMatchWidthOrHeightValue == 1.0f) {
            return En_CanvasScalerType.MATCH_WIDTH_OR_HEIGHT_1;
        }

        // Any other weight, including values this class never sets, reports the 0.7 type.
        return En_CanvasScalerType.MATCH_WIDTH_OR_HEIGHT_0_7;
    }

    /* --------------------------------------------
     * Unity.
     */
    void Awake() {
        bool vrlIsDebugBuild = Debug.isDebugBuild;
        if (SimulateOver2Ratio) {
            if (vrlIsDebugBuild) {
                vrsSimulateOver2Ratio = true;
            }
        }
    }

    void Start () {
        bool vrlIsDebugBuild = Debug.isDebugBuild;
        CanvasScaler vrlCanvasScaler = GetComponent<CanvasScaler>();
        float vrlScreenWidth = Screen.currentResolution.width;
        float vrlScreenHeight = Screen.currentResolution.height;
        // Height over width: a 1080x2160 portrait screen gives 2.0, and any landscape screen gives
        // less than 1.
        vrcAspect = vrlScreenHeight / vrlScreenWidth;

        if (vrsSimulateOver2Ratio) {
            if (vrlIsDebugBuild) {
                vrlCanvasScaler.matchWidthOrHeight = 0.0f;
                GlobalMatchWidthOrHeightValue = vrlCanvasScaler.matchWidthOrHeight;
                OnCanvasScaled();
                return;
            }
        }

        if (ForAndroid) {
            // In this mode only ratios of 2 or more are changed, to width matching; other ratios
            // keep the inspector value.
            if (ScaleOverRatioOf2) {
                if (vrcAspect >= 2) {
                    vrlCanvasScaler.matchWidthOrHeight = 0.0f;
                }
            }
            else {
                // Example: 1080x1920 gives 1.78, which is outside both bands and below 2, so the
                // weight is 0.7. 1536x2048 gives 1.33 and gets height matching.
                if ((vrcAspect > 1.45f && vrcAspect < 1.7f) ||
                    (vrcAspect > 1.3f && vrcAspect < 1.38f)) {
                    vrlCanvasScaler.matchWidthOrHeight = 1.0f;
                } else if (vrcAspect >= 2) {
                    vrlCanvasScaler.matchWidthOrHeight = 0.0f;
                } else {
                    vrlCanvasScaler.matchWidthOrHeight = 0.7f;
                }
            }   
        }

        // Also reached when ForAndroid is false, in which case it stores the weight the component
        // already had.
        GlobalMatchWidthOrHeightValue = vrlCanvasScaler.matchWidthOrHeight;
        OnCanvasScaled();

    }

    void OnGUI() {
        if (DebugGui) {
            if (Debug.isDebugBuild) {
                GUIStyle vrlStyle = new GUIStyle();
                vrlStyle.fontSize = 40;
                GUI.Label(new Rect(10, 10, 400, 500), "A: " + vrcAspect.ToString(), vrlStyle);
            }
        }
    }

    /* --------------------------------------------
     * Event Arguments Management.
     */
    private void OnCanvasScaled() {
        // Only sets a flag; the event is raised from LateUpdate, after that frame's Update calls,
        // not from inside Start.
        vrcInvokeEvent = true;
    }

    void LateUpdate() {
        if (vrcInvokeEvent) {
            vrcInvokeEvent = false;
            InvokeCanvasScaledEventIfPossible();
        }
    }

    private void InvokeCanvasScaledEventIfPossible() {
        // Without an events manager the notification is dropped and not retried, since the flag is
        // already cleared.
        if (Pr_EventsManager != null) {
            Pr_EventsManager.InvokeEvent(En_EventsNames.CanvasScaled, CanvasIdentifier, null);
        }
    }



}
