/*
 * Drives a screen's top bar. It shows or hides the help, green, back and statistics buttons from
 * inspector flags, fills the title and green button from translation keys, and sizes the title to
 * the space the visible buttons leave. The back button runs a delegate set by the scene, closes an
 * open statistics view, or loads the main menu or the previously stored scene. Statistics lookups
 * go through a lazily cached GameSaveManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TopBarScript : MonoBehaviour 
{
	public Button ShowStatsButton;
	public Button BackMenuButton;
	public Button GreenButton;
	public Text GreenButtonText;
	public RectTransform PanelTopBar;
	public Image BackButtonImage;
	public Text TitleText;
	public Button HelpButton;
	public Sprite BackButtonSprite;
	public Sprite MenuButtonSprite;
	public bool UseDefaultActionOnBackButton;
	public bool BackButtonBackToMainMenu;
	public bool BackMenuButtonVisible = true;
	public bool HelpButtonVisible;
	public bool GreenButtonVisible;
	public string TitleTranslationLabel;
	public string GreenButtonTranslationLabel;
	public delegate void OnBackBttnDelegateAction();
	public GameObject GlobalLock;
	public OnBackBttnDelegateAction BackBttnDelegateAction;

	private GameSaveManager vrcGameSaveManager;

	private GameSaveManager Pr_GameSaveManager
	{
		get {
			// FindObjectOfType returns null when no manager exists, and the search then repeats on
			// each access.
			if (vrcGameSaveManager == null)
				vrcGameSaveManager = FindObjectOfType<GameSaveManager>();
			
			return vrcGameSaveManager;
		}
	}

	// Use this for initialization
	void Start () 
	{
		UpdateLayout();
		SetTitleTranslationLabel(TitleTranslationLabel);
	}

	private bool CheckStatisticsPossible()
	{
		// Assumes a GameSaveManager with a current competition and result exists; it only tests
		// whether saved statistics have been created.
		return Pr_GameSaveManager.Pr_CurrentCompetition.Pr_Result.Pr_TournamentSavedStatistics != null;
	}

	private void SetStatisticsIfEmpty()
	{
		if (!CheckStatisticsPossible()) {
			TournamentSavedStatisticsManager.InitStatsForCurrentCompetition();
		}
	}

	public void UpdateLayout()
	{
		//ustawianie widocznosci poszczegolnych elementow
		HelpButton.gameObject.SetActive(HelpButtonVisible);
		GreenButton.gameObject.SetActive(GreenButtonVisible);
		BackMenuButton.gameObject.SetActive(BackMenuButtonVisible);

		if (ShowStatsButton != null) {
			SetStatisticsIfEmpty ();
			// When statistics could not be created, the button is scaled to zero, so it is
			// invisible while its GameObject stays active.
			ShowStatsButton.gameObject.transform.localScale = CheckStatisticsPossible() ? new Vector3(1.0f,1.0f,1.0f) : new Vector3 (0.0f, 0.0f, 0.0f);
		}

		if (BackButtonBackToMainMenu )
			BackButtonImage.sprite = MenuButtonSprite;
		else
			BackButtonImage.sprite = BackButtonSprite;

		SetGreenButtonTranslationLabel(GreenButtonTranslationLabel);

		RectTransform rc = this.TitleText.rectTransform;
		// Visibility is set above first because CalculateTitleWidth checks activeInHierarchy on
		// the help and green buttons.
		float tmpNW = CalculateTitleWidth();
		Vector2 size = rc.sizeDelta;
		size.x = tmpNW;
		rc.sizeDelta = size;
	}

	public void SetTitleTranslationLabel(string vrpTranslationLabelText)
	{
		this.TitleTranslationLabel = vrpTranslationLabelText;
		TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");
		// Expects a TextManager stored in SceneLoader under keyTextManager; the translated title
		// is shown in upper case.
		TitleText.text = tm.Get(vrpTranslationLabelText).ToUpper();
	}

	public void SetGreenButtonTranslationLabel(string vrpTranslationLabelText)
	{
		GreenButtonTranslationLabel = vrpTranslationLabelText;
		TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");
		GreenButtonText.text = tm.Get(vrpTranslationLabelText).ToUpper();
	}

	//szerokosc tekstu zalezna od widocznosci przyciskow help i zielonego przycisku znajdujacych sie po prawej stronie
	private float CalculateTitleWidth()
	{
		float tmpWidth = 0.0f;
		tmpWidth = this.PanelTopBar.rect.width;

		// The help button takes precedence: when both right-hand buttons are active, only the help
		// width is subtracted.
		if ( this.HelpButton.gameObject.activeInHierarchy ) 
		{
			RectTransform rt = this.HelpButton.GetComponent<RectTransform>();
			tmpWidth -= rt.rect.width;
		}
		else if ( this.GreenButton.gameObject.activeInHierarchy )
		{
			RectTransform rt = this.GreenButton.GetComponent<RectTransform>();
			// minus bo rec.xMin dla prawego przycisku [anchor 1] podawany jest z minusem
			tmpWidth -= Mathf.Abs(rt.rect.xMin);
		}
        
		// odjecie od szerokosci topbarscreen + buffor na odstepy
		tmpWidth -= 30; 

		float tmpOffset = 0.0f;
		if (this.BackMenuButtonVisible) 
		{
			// With the back button shown, the title keeps its anchored x as the left offset;
			// otherwise it is moved to x 40. Example: bar 800, help 100 and title at x 120 give
			// 800 - 100 - 30 - 120 = 550, or 630 with the back button hidden.
			tmpOffset = this.TitleText.rectTransform.anchoredPosition.x;
		}
		else 
		{
			tmpOffset = 40;
			RectTransform rt = this.TitleText.rectTransform;
			Vector2 offsetX = this.TitleText.rectTransform.anchoredPosition;

			offsetX.x = tmpOffset;
			rt.anchoredPosition = offsetX;
		}

		tmpWidth = tmpWidth - tmpOffset;
		return tmpWidth;
	}

	public void SetHelpButtonSprite(Sprite vrpSprite)
	{
		this.HelpButton.image.sprite = vrpSprite;
	}

	//z poziomu eventow wybieranych z listy metod, rzeczywista metoda zawiera te w nazwie.
	public void OnShowStatsButtonClickedEventFromGUI()
	{
		MenuSoundManager.PlayBtnClick(true);
		TournamentStatsManager tm = FindObjectOfType<TournamentStatsManager>();
		if (tm != null)
			tm.ShowStatistics();
	}

	public void OnHideStatsButtonClickedEventFromGUI()
	{
		MenuSoundManager.PlayBtnClick(true);
		TournamentStatsManager tm = FindObjectOfType<TournamentStatsManager>();
		if(tm != null)
			tm.HideStatistics();
	}

	public void OnBackButtonClickedEventFromGUI()
	{
		MenuSoundManager.PlayBtnClick(true);

		// When this flag is off, the click only plays a sound here.
		if (UseDefaultActionOnBackButton)
			this.OnBackButtonClicked();
	}

	public void OnGreenButtonClickedEventFromGUI()
	{
		MenuSoundManager.PlayBtnClick(true);
	}

	public void OnHelpButtonClickedEventFromGUI()
	{
		MenuSoundManager.PlayBtnClick(true);
	}
		
	//domyslna akcja dla przycisku cofania na scenie
	public void OnBackButtonClicked()
	{
		// A delegate set by the scene replaces the whole default behaviour.
		if (BackBttnDelegateAction != null) 
		{
			BackBttnDelegateAction();
			return;
		}

		TournamentStatsManager tm = FindObjectOfType<TournamentStatsManager>();

		// An open individual statistics view is closed first, and the scene is left only on a
		// later press.
		if (tm != null && tm.IndividualStats.activeInHierarchy)
		{
			if(GlobalLock != null)
				GlobalLock.SetActive(false);
			this.OnHideStatsButtonClickedEventFromGUI();
		}
		else
		{
			if (BackButtonBackToMainMenu) {
				SceneLoader.LoadScene("MainMenuScene");
			} else {
				string lastScene;
				if(SceneLoader.ContainsParam("keyLastSceneName"))
					lastScene = (string)SceneLoader.GetParams("keyLastSceneName");
				else
					lastScene = "MainMenuScene";

				// The stored scene name is removed after use, so a later back press goes to
				// MainMenuScene unless the value is set again.
				SceneLoader.RemoveParam("keyLastSceneName");
				SceneLoader.LoadScene(lastScene);
			}
		}
	}
}
