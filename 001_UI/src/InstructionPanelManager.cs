/*
 * Shows an instruction panel through the sibling InstructionPanelAnim with a fixed 0.3 second
 * fade, and hides it on a content click or the hardware back button. On Start it opens
 * automatically only the first time for a given preferences key. Texts are filled from the scene's
 * TextManager before that first show.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InstructionPanelAnim))]
public class InstructionPanelManager : MonoBehaviour 
{
	public GameObject ContentPanel;
	private InstructionPanelAnim vrcFadeAnim;
	public Text TitleText;
	public Text ContentText;
	public Text TapToContuinueText;
	public bool ShowTitle;
	
	public string TitleTranslationText;
	public string ContentTranslationText;
	public bool CheckIfCanShown = true;

	public string PreferencesKey;

	void Awake()
	{
		vrcFadeAnim = GetComponent<InstructionPanelAnim>();
	}

	void Start()
	{
		InitTexts();

		if (CheckIfCanShown)
			ShowInstructionPanelIfCan();
	}

	void InitTexts()
	{
		TitleText.gameObject.SetActive(ShowTitle);

		if (SceneLoader.HasParams()) {
			TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");
			TitleText.text = tm.Get(TitleTranslationText);
			ContentText.text = tm.Get(ContentTranslationText);
			TapToContuinueText.text = tm.Get("TAP TO CONTINUE STATS");
		}
	}

	public void ShowInstructionPanelIfCan()
	{
		// An empty key turns off the automatic first-time show, while ShowInstructionPanel still
		// works.
		if (string.IsNullOrEmpty(PreferencesKey))
			return;

		bool showed = GameHelper.GetFlagInstructionPanel(PreferencesKey);

		if (!showed) {
			// The flag is stored as soon as the panel opens, so later starts with the same key
			// skip it whatever the user does.
			GameHelper.SetFlagInstructionPanel(PreferencesKey, true);
			SetInstructionPanelVisible(true);
		}
	}

	public void ShowInstructionPanel()
	{
		SetInstructionPanelVisible(true);
	}

	public void SetInstructionPanelVisible( bool vrpVisible)
	{
		if (vrpVisible) {
			vrcFadeAnim.Show(0.3f);
		} else {
			vrcFadeAnim.Hide(0.3f);
		}
	}

	public bool IsVisible()
	{
		return ContentPanel.activeInHierarchy;
	}

	/// <summary>
	/// Returns true when the press was used to start hiding the panel, so the caller should not act
	/// on it further.
	/// </summary>
	public bool OnHardwareButtonBackPressed()
	{
		if (IsVisible()) {
			SetInstructionPanelVisible(false);
			return true;
		}

		return false;
	}

	public void OnContentPanelClicked()
	{
		MenuSoundManager.PlayBtnClick(true);
		SetInstructionPanelVisible(false);
	}
}
