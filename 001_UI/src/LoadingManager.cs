/*
 * Fills the loading label with localized text, turning each "|n|" marker into a line break, and
 * lets callers show or hide the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {

    public Text LoadingText;
    public GameObject Panel;

	// Use this for initialization
	void Start () {
        TextManager txtMgr = (TextManager)SceneLoader.GetParams("keyTextManager");
        LoadingText.text = txtMgr.Get("PRZYGOTOWANIE DO MECZU...").Replace("|n|", "\n");
    }

    public void SetVisible(bool vrpVisible) {
        Panel.SetActive(vrpVisible);
    }
}
