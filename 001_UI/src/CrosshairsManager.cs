/*
 * Creates crosshair renderers and keeps each one in a list for the upper or lower team until it
 * reports that it was destroyed. AddController builds a drag crosshair whose colours depend on
 * serve and player motivation, files it by the player's team and raises Ev_CrosshairStateChanged
 * with created set to true. AddStaticPositionController builds a fixed-position crosshair the same
 * way but raises no created event. Both subscribe to the crosshair's Ev_Destroyed, and that
 * handler unregisters the crosshair and then raises the event with created set to false. The lists
 * are created lazily, so every entry point calls InitLists before it touches them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrosshairsManager : MonoBehaviour {
    /// <summary>
    /// The flag is true when AddController creates a crosshair and false when a tracked crosshair
    /// reports destruction.
    /// </summary>
    public delegate void OnEventCrosshairStateChanged(CrosshairsManager vrpManager, CrosshairRendererBase vrpRenderBase, bool vrpCreated);
    
    public GameObject PrefabCrosshairDrag;
    public GameObject PrefabCrosshairRenderer;
    private List<CrosshairRendererBase> vrcTeamUpCrosshairs;
    private List<CrosshairRendererBase> vrcTeamDownCrosshairs;

    public event OnEventCrosshairStateChanged Ev_CrosshairStateChanged;

    /// <summary>
    /// The lists start out null, so each public method calls this before reading or adding; calling
    /// it again does nothing.
    /// </summary>
    private void InitLists() {
        if (vrcTeamDownCrosshairs == null) {
            vrcTeamDownCrosshairs = new List<CrosshairRendererBase>();
        }
        if (vrcTeamUpCrosshairs == null) {
            vrcTeamUpCrosshairs = new List<CrosshairRendererBase>();
        }
    }

    public CrosshairDragController AddController(PlayerScript vrpPlayer, CrosshairController vrpController, bool vrpDestroyOnTouchEnd) {
        Color colorStart = Color.red;
        Color colorEnd = Color.green;
        // A serve crosshair reverses the gradient to green then red; otherwise a motivated player
        // gets one fixed colour at both ends, so there is no gradient; any other case keeps red
        // then green.
        if (vrpController.Pr_ForServe) {
            colorStart = Color.green;
            colorEnd = Color.red;
        } else if (vrpPlayer.Pr_PlayerInfo.Pr_StrengthMotivation.Pr_IsMotivated) {
            // The components are divided by 256, so 255 becomes about 0.996 and 69 becomes about
            // 0.27.
            colorStart = new Color(255.0f / 256.0f, 241.0f / 256.0f, 69.0f / 256.0f);
            colorEnd = new Color(255.0f / 256.0f, 241.0f / 256.0f, 69.0f / 256.0f);
        }

        CrosshairDragController vrlController = CrosshairDragController.Create(PrefabCrosshairDrag, vrpController, vrpDestroyOnTouchEnd, colorStart, colorEnd, vrpPlayer.gameObject);
        // If creation fails, nothing is tracked, no event is raised and the caller gets null.
        if (vrlController == null) {
            return null;
        }

        InitLists();

        // This subscription is what later removes the crosshair from its list and raises the
        // destroyed notification.
        vrlController.Ev_Destroyed += OnCrosshairDragControllerDestroyed;

        if (vrpPlayer.Pr_TeamScript.IsTeamUp) {
            vrcTeamUpCrosshairs.Add(vrlController);
        } else {
            vrcTeamDownCrosshairs.Add(vrlController);
        }

        InvokeEventCrosshairStateChanged(vrlController, true);
        return vrlController;
    }

    /// <summary>
    /// The crosshair is tracked and unregistered on destruction just like in AddController, but
    /// listeners hear only about its destruction, never its creation.
    /// </summary>
    public CrosshairRendererBase AddStaticPositionController(CrosshairController vrpController, Color vrpColorStart, Color vrpColorEnd, Vector3 vrpPosition, float vrpMaxLifeTime, bool vrpTeamUp) {
        CrosshairRendererBase vrlController = CrosshairRendererBase.Create(PrefabCrosshairRenderer, vrpController, vrpColorStart, vrpColorEnd, vrpPosition, vrpMaxLifeTime);
        if (vrlController == null) {
            return null;
        }

        InitLists();

        vrlController.Ev_Destroyed += OnCrosshairDragControllerDestroyed;

        if (vrpTeamUp) {
            vrcTeamUpCrosshairs.Add(vrlController);
        } else {
            vrcTeamDownCrosshairs.Add(vrlController);
        }

        return vrlController;
    }

    private void InvokeEventCrosshairStateChanged(CrosshairRendererBase vrpCrosshair, bool vrpCreated) {
        if (Ev_CrosshairStateChanged != null) {
            Ev_CrosshairStateChanged(this, vrpCrosshair, vrpCreated);
        }
    }

    /// <summary>
    /// This handles Ev_Destroyed for both kinds of crosshair; it removes the crosshair first, so
    /// listeners already see it gone from the lists when they are notified.
    /// </summary>
    private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase vrpScript) {
        RemoveCrosshair(vrpScript);
        InvokeEventCrosshairStateChanged(vrpScript, false);
    }

    /// <summary>
    /// Calling this directly also unsubscribes, so a later destruction of that crosshair raises no
    /// state-change event; null is ignored, and a crosshair in neither list is simply unsubscribed.
    /// </summary>
    public void RemoveCrosshair(CrosshairRendererBase vrpScript) {
        if (vrpScript == null) {
            return;
        }

        InitLists();

        vrpScript.Ev_Destroyed -= OnCrosshairDragControllerDestroyed;

        if (vrcTeamUpCrosshairs.Contains(vrpScript)) {
            vrcTeamUpCrosshairs.Remove(vrpScript);
        }

        if (vrcTeamDownCrosshairs.Contains(vrpScript)) {
            vrcTeamDownCrosshairs.Remove(vrpScript);
        }
    }

    public void DestroyAllCrosshairs(bool vrpTeamUp) {
        InitLists();
        // The loop runs over a copy, because destroying a crosshair can reach
        // OnCrosshairDragControllerDestroyed, which removes it from the live list while the loop
        // is still running.
        List<CrosshairRendererBase> vrlBasesList = new List<CrosshairRendererBase>(vrpTeamUp ? vrcTeamUpCrosshairs : vrcTeamDownCrosshairs);
        foreach (CrosshairRendererBase vrlBase in vrlBasesList) {
            vrlBase.DestroyNow();
        }
    }
}
