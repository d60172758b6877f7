/*
 * Scene controller: Escape or the play button turns on GlobalLock, then goes back through the top
 * bar or loads the timetable scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TableSceneManager : MonoBehaviour
{
	public GameObject GlobalLock;
	public TopBarScript TopBar;

	private TextManager vrcTextManager = null;

	// METHODS
	// -------------------------------------------------------------------

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			GlobalLock.SetActive(true);
			TopBar.OnBackButtonClickedEventFromGUI();
		}
	}

	public void OnPlayButtonClick()
	{
		GlobalLock.SetActive(true);
		// Passes the current scene name under keyLastSceneName, so the loaded scene knows where it
		// came from.
		SceneLoader.LoadScene("TimeTableScene", "keyLastSceneName", "TableScene", LoadSceneMode.Single);
	}
}
