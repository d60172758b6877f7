/*
 * Shows the ball chosen for the current match with its name, small image and localized labels, and
 * opens the ball selection scene when tapped. A "new" marker depends on a persisted flag in
 * GameHelper and on the last recorded version code. The marker is shown only when the flag is set
 * and that code is non-zero and below a fixed version number. After an app update the flag is
 * raised again once per run, and tapping the ball clears it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class BallOptionManager : MonoBehaviour
{
	public Text Title;
	
	public Text CurrentBall;
	public Text ChangeText;
	public Image BallImg;
	public GameObject NewIndicatorObj;
	public Text NewText;

	
	public GameSaveManager 	Pr_GameSave
	{
		get;
		set;
	} 
	
	/// <summary>
	/// Version code threshold: the marker shows only for a non-zero last version code below this
	/// value.
	/// </summary>
	private int vrcVersionToShowNewText = 1070002;
	/// <summary>
	/// Static, so it keeps its value across scene loads and the flag is re-raised at most once per
	/// run after an update.
	/// </summary>
	private static bool vrsVersionHasBeenUpdated = false;
	
	private void Start() 
	{
		Pr_GameSave = FindObjectOfType<GameSaveManager>();
		
		InitText();
		
		CheckIfRequireShowNewIndicator();
	}
	
	private void InitText()
	{
		int vrlBallId = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId;
		BallProduct vrlBall = VirtualStoreAssets.GetBall(vrlBallId);
		
		TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
		
		CurrentBall.text = vrlTextManager.Get(vrlBall.Pr_NameTag);
		Title.text = vrlTextManager.Get("BALL_BTN_TITLE");
		ChangeText.text = vrlTextManager.Get("MATCH_SUMMARY_CHANGE");
		NewText.text = vrlTextManager.Get("NEW");

		BallImg.sprite =  UnityEngine.Resources.Load<Sprite>(Constants.GetBallSummarySmallImagePath(vrlBallId));
	}
	
	
	// Button Events
	
	public void OnBallBtnClick()
	{
		MenuSoundManager.PlayBtnClick();
		// Clears both the general flag and the flag for the current ball, so the marker stays
		// hidden on later visits.
		GameHelper.SetBallNewRequireShown(false);
		
		int vrlBallId = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId;
		GameHelper.SetBallNewRequireShown(false, vrlBallId);
		SceneLoader.LoadScene("BallSelectScene", "keyLastSceneName", "BeforeMatchSummaryScene");
	}

	private void CheckIfRequireShowNewIndicator()
	{
		// After an update, the first Start in this run sets the general flag back to true.
		if(VersionInfoHandler.Pr_VersionHasBeenUpdated && vrsVersionHasBeenUpdated == false)
		{
			vrsVersionHasBeenUpdated = true;
			GameHelper.SetBallNewRequireShown(true);
		}
		if(GameHelper.GetBallNewRequireShown() == false)
		{
			NewIndicatorObj.gameObject.SetActive(false);
			return;
		}
		int vrlVersion = VersionInfoHandler.GetLastVersionCode();
		// For example, a last version code of 1070001 shows the marker, while 1070002 or 0 hides
		// it.
		bool vrlNewTextVisible = vrlVersion != 0 && vrlVersion < vrcVersionToShowNewText;

		NewIndicatorObj.SetActive(vrlNewTextVisible);
	}
	
	/// <summary>
	/// Per-ball variant: the flag and the version threshold both come from GameHelper for the
	/// current ball, Item1 being the flag and Item2 the threshold.
	/// </summary>
	private void CheckIfRequireShowNewIndicatorForUpdatedVersion()
	{
		int vrlBallId = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId;
		Tuple<bool,int> vrlStatus = GameHelper.GetBallNewRequireShown(vrlBallId);
		
		if(vrlStatus.Item1 == false)
		{
			NewIndicatorObj.gameObject.SetActive(false);
			return;
		}
		int vrlVersion = VersionInfoHandler.GetLastVersionCode();
		bool vrlNewTextVisible = vrlVersion != 0 && vrlVersion < vrlStatus.Item2;
		
		NewIndicatorObj.SetActive(vrlNewTextVisible);
	}
}
