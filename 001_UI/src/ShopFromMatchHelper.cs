/*
 * Opens the academy scene additively over the match. While it is open, the pause button and the
 * match camera are hidden. When that scene unloads, the match music, the camera and the button's
 * earlier visibility come back. Each scene handler unsubscribes after its first call, whichever
 * scene raised it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopFromMatchHelper : EventsBase
{
    public Camera MatchSceneCamera;
    public Button PauseBtn;

    private bool vrcShowPauseWhenShopUnloaded;

    public void LoadShopScene(string vrpSource)
    {
        BackgroundMusic.PlayMenu();

        // Stores activeSelf, so a button that was already hidden stays hidden after returning.
        vrcShowPauseWhenShopUnloaded = PauseBtn.gameObject.activeSelf;
        PauseBtn.gameObject.SetActive(false);
        SceneLoader.AddParams("keySource", vrpSource);
        SceneLoader.LoadScene("AcademyScene", "keyLastSceneName", "MatchScene", LoadSceneMode.Additive);
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void OnSceneLoaded(Scene vrpScene, LoadSceneMode vrpParam)
    {
        if (vrpScene.name.Equals("AcademyScene"))
        {
            MatchSceneCamera.gameObject.SetActive(false);
        }

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneUnloaded(Scene vrpScene)
    {
        if (vrpScene.name.Equals("AcademyScene"))
        {
            BackgroundMusic.PlayMatch();
            MatchSceneCamera.gameObject.SetActive(true);
            PauseBtn.gameObject.SetActive(vrcShowPauseWhenShopUnloaded);
        }

        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }
}
