/*
 * Opens the effects store, the effect preview and the academy as additive scenes on top of
 * MatchScene, and restores the match when they close. LoadEffectsStoreScene registers this helper
 * in SceneLoader's parameters, so the store scene can find it through GetEffectsStoreHelper and
 * open the preview with its own camera and canvas. OnSceneLoaded hides whatever lies underneath
 * and remembers the newly loaded experience bar. OnSceneUnloaded restores the hidden objects,
 * refreshes the remembered bars and runs callbacks. OnSceneLoaded handles one load per
 * subscription, while OnSceneUnloaded stays subscribed until the store scene itself closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EffectsStoreFromMatchHelper : EventsBase
{
    public Camera MatchSceneCamera;
    public Canvas PauseCanvas;
    public GameObject TouchManager;

    public Camera EffectsStoreSceneCamera;
    public Canvas EffectsStoreCanvas;
       
    private ExperienceBarAnim vrcChangeEffectsBar;
    private ExperienceBarAnim vrcPreviewEffectBar;
    private ExperienceBarAnim vrcAcademyBar;

    public static EffectsStoreFromMatchHelper GetEffectsStoreHelper()
    {
        if (SceneLoader.ContainsParam("keyEfffectsStoreHelper"))
        {
            EffectsStoreFromMatchHelper vrlStoreFromMatchHelper = (EffectsStoreFromMatchHelper)SceneLoader.GetParams("keyEfffectsStoreHelper");
            return vrlStoreFromMatchHelper;
        }
        return null;
    }

    public delegate void UnloadCallback();
    /// <summary>
    /// One-shot callback for the preview scene, run and cleared when EffectPreviewScene unloads.
    /// </summary>
    private UnloadCallback Callback;
    /// <summary>
    /// Static, so callbacks persist across helper instances and scenes. Entries are run every time
    /// EffectSelectScene unloads and are not removed here.
    /// </summary>
    private static Dictionary<string, UnloadCallback> FinalCallback = new Dictionary<string, UnloadCallback>();
    public static void AddFinalCallback(string vrpCallbackKey, UnloadCallback vrpCallback)
    {
        // A second registration under the same key replaces the first rather than adding another
        // call.
        if (FinalCallback.ContainsKey(vrpCallbackKey))
        {
            FinalCallback[vrpCallbackKey] = vrpCallback;
        }
        else
        {
            FinalCallback.Add(vrpCallbackKey, vrpCallback);
        }
    }

    /// <summary>
    /// Does nothing when no helper is registered, that is, when the store was not opened from a
    /// match through LoadEffectsStoreScene.
    /// </summary>
    public static void LoadEffectPreviewSceneIfPossible(Camera vrpSceneCamera, Canvas vrpCanvas, UnloadCallback vrpCallback = null)
    {
        EffectsStoreFromMatchHelper vrlResultsFromMatchHelper = GetEffectsStoreHelper();
        if (vrlResultsFromMatchHelper != null)
        {
            vrlResultsFromMatchHelper.EffectsStoreSceneCamera = vrpSceneCamera;
            vrlResultsFromMatchHelper.EffectsStoreCanvas = vrpCanvas;
            vrlResultsFromMatchHelper.Callback = vrpCallback;
            vrlResultsFromMatchHelper.LoadEffectPreviewScene();
        }
    }

    public void LoadEffectsStoreScene()
    {
        BackgroundMusic.PlayMenu();

        SceneLoader.AddParams("keyEfffectsStoreHelper", this);

        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
        // LoadSceneMode.Additive keeps MatchScene loaded underneath, which is why its camera,
        // pause canvas and touch handling are hidden instead of unloaded.
        SceneLoader.LoadScene("EffectSelectScene", "keyLastSceneName", "MatchScene", LoadSceneMode.Additive);
    }

    public void LoadEffectPreviewScene()
    {
        // No unload subscription here; the preview's unload is handled by the subscription made in
        // LoadEffectsStoreScene.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneLoader.LoadScene("EffectPreviewScene", "keyLastSceneName", "MatchScene", LoadSceneMode.Additive);
    }

    public void LoadAcademyScene()
    {
        // The lock-animation flag is removed and keyLastSceneName reset only in OnSceneUnloaded.
        // That handler is subscribed only by LoadEffectsStoreScene, so the cleanup runs only while
        // it is.
        SceneLoader.AddParams("keyLockAnimation", true);
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneLoader.LoadScene("AcademyScene", "keyLastSceneName", "MatchScene", LoadSceneMode.Additive);
    }

    private void OnSceneLoaded(Scene vrpScene, LoadSceneMode vrpParam)
    {
        if (vrpScene.name.Equals("EffectSelectScene"))
        {
            // Hide match scene
            if (MatchSceneCamera != null)
            {
                MatchSceneCamera.gameObject.SetActive(false);
            }
            if (PauseCanvas != null)
            {
                PauseCanvas.gameObject.SetActive(false);
            }
            if (TouchManager != null)
            {
                TouchManager.SetActive(false);
            }

            ExperienceBarAnim[] vrlBarsArray = FindObjectsOfType<ExperienceBarAnim>();
            if (vrlBarsArray != null && vrlBarsArray.Length > 0)
            {
                // Takes the last bar in the FindObjectsOfType result as the store scene's bar, to
                // be refreshed when scenes on top of it close.
                vrcChangeEffectsBar = vrlBarsArray[vrlBarsArray.Length - 1];
            }

        }

        if (vrpScene.name.Equals("EffectPreviewScene"))
        {
            if (EffectsStoreSceneCamera != null)
            {
                EffectsStoreSceneCamera.gameObject.SetActive(false);
            }
            if (EffectsStoreCanvas != null)
            {
                EffectsStoreCanvas.gameObject.SetActive(false);
            }

            ExperienceBarAnim[] vfrlBarsArray = FindObjectsOfType<ExperienceBarAnim>();
            if (vfrlBarsArray != null && vfrlBarsArray.Length > 0)
            {
                vrcPreviewEffectBar = vfrlBarsArray[vfrlBarsArray.Length - 1];
            }
        }

        // Unsubscribes after the first load of any scene, so each Load call gets exactly one
        // callback.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneUnloaded(Scene vrpScene)
    {
        // Both remembered bars are refreshed on every unload, before the scene-specific handling
        // below clears them.
        if (vrcChangeEffectsBar != null)
        {
            vrcChangeEffectsBar.RefreshExperienceValue();
        }
        if (vrcPreviewEffectBar != null)
        {
            vrcPreviewEffectBar.RefreshExperienceValue();
        }

        if (vrpScene.name.Equals("EffectSelectScene"))
        {
            BackgroundMusic.PlayMatch();

            if (MatchSceneCamera != null)
            {
                MatchSceneCamera.gameObject.SetActive(true);
            }
            if (PauseCanvas != null)
            {
                PauseCanvas.gameObject.SetActive(true);
            }
            if (TouchManager != null)
            {
                TouchManager.SetActive(true);
            }
			            
            vrcChangeEffectsBar = null;

            // Final callbacks run after the match objects are re-enabled, so they see the restored
            // match scene.
            if (FinalCallback != null && FinalCallback.Values.Count > 0)
            {
                foreach (UnloadCallback vrpCallbcak in FinalCallback.Values)
                {
                    vrpCallbcak();
                }
            }

            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            // Unregistering the helper makes later GetEffectsStoreHelper calls return null until
            // the store is opened from a match again.
            SceneLoader.RemoveParam("keyEfffectsStoreHelper");
            if (SceneLoader.ContainsParam("keySource"))
            {
                SceneLoader.RemoveParam("keySource");
            }
        }
        if (vrpScene.name.Equals("EffectPreviewScene"))
        {
            if (EffectsStoreSceneCamera != null)
            {
                EffectsStoreSceneCamera.gameObject.SetActive(true);
            }
            if (EffectsStoreCanvas != null)
            {
                EffectsStoreCanvas.gameObject.SetActive(true);
            }
            if (vrcChangeEffectsBar != null)
            {
                vrcChangeEffectsBar.RefreshExperienceValue();
            }
            
            vrcPreviewEffectBar = null;

            // The callback is cleared after running so a later preview without a callback does not
            // repeat it.
            if (Callback!=null)
            {
                Callback();
                Callback = null;
            }
        }

        if (vrpScene.name.Equals("AcademyScene"))
        {
            SceneLoader.RemoveParam("keyLockAnimation");
            SceneLoader.AddParams("keyLastSceneName", "MatchScene");
        }
    }
}
