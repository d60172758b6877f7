/*
 * Shows or hides a main-menu banner that cycles through sprites, and moves the content and bottom
 * buttons to alternate positions while it is visible. On Start, the cached visibility and web page
 * are read from PlayerPrefs and passed to SetBannerVisibile. That method stores new values,
 * reports a show event, resets to the first sprite, repositions views and toggles the banner
 * object. While the banner is visible, Update swaps sprites on a timer. A click opens the stored
 * page and reports the click.
 */
using UnityEngine.UI;
using UnityEngine;

public class MainMenuBanerContentChanger : MonoBehaviour 
{
	private const string KEY_ENABLED_VALUE 									= "MainMenuBanerContentChanger_BannerActive";
	private const string KEY_WEB_VALUE 									= "MainMenuBanerContentChanger_BannerUrl";

	#region PUBLIC_FIELDS

	public float ContentNormalPos 											= 225;
	public float ContentUpPos 											= 167;

	public float BottomButtonsNormalPos;
	public float BottomButtonsUpPos 										= 94;

	public float TimeChangeSprites 											= 0.5f;
	public Sprite[] Sprites;
    
	#endregion



	#region NO_PUBLIC_FIELDS

	int vrcCurrentSpriteIndex;
	public RectTransform ContentTransf;
	public RectTransform BottomButtonsTransf;
	public GameObject Banner;
	public Image BannerImage;
	bool vrcShowBanner;
	string vrcWebPage;

    float vrcLastTimeBannerChanged;

	#endregion



	#region EVENTS


	#endregion



	#region INTERFACE_METHODS


	#endregion



	#region INTERNAL_METHODS
	// Use this for initialization
	void Start () 
	{
		InitOnStart();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!vrcShowBanner)
			return;

        float vrcCurTime = Time.time;
        // Example: with TimeChangeSprites 0.5 and the last change at 10.0, a frame at 10.6 gives
        // 0.6, which is above 0.5, so the next sprite is shown.
        float vrcInterval = vrcCurTime - vrcLastTimeBannerChanged;
        if (vrcInterval > TimeChangeSprites)
        {
            vrcLastTimeBannerChanged = Time.time;
            ToggleNextSprite();
        }
	}

	void ToggleNextSprite(bool vrpDefault = false)
	{
		// The index is incremented before the empty check, then wraps to 0 past the end, e.g. 3
		// sprites: 2 becomes 3, then 0; vrpDefault always forces 0.
		vrcCurrentSpriteIndex++;
		
		if (Sprites == null || 
			Sprites.Length == 0)
			return;
		if (vrcCurrentSpriteIndex >= Sprites.Length)
		{
			vrcCurrentSpriteIndex = 0;
		}

		if (vrpDefault)
		{
			vrcCurrentSpriteIndex = 0;
		}
		BannerImage.sprite = Sprites[vrcCurrentSpriteIndex];
	}

	public void SetBannerVisibile(bool vrpVisible, string vrpWebPage)
	{
		//blok contest
		if(Application.systemLanguage != SystemLanguage.Polish)
		{
			// On any system language other than Polish, the banner is hidden, and that hidden
			// state is what gets cached.
			vrpVisible = false;
		}

		//cache
		PlayerPrefs.SetInt(KEY_ENABLED_VALUE, vrpVisible ? 1 : 0);
		PlayerPrefs.SetString(KEY_WEB_VALUE, vrpWebPage);

		// The show event is reported only when the banner goes from hidden to visible, so
		// restoring a cached visible state on Start also reports it.
		if(!vrcShowBanner)
		{
			if(vrpVisible)
			{
				ReportShowBanner();
			}
		}


		vrcShowBanner = vrpVisible;
		vrcWebPage = vrpWebPage;
        // Restarting the timer gives the first sprite a full interval before Update swaps it.
        vrcLastTimeBannerChanged = Time.time;
		ToggleNextSprite(true);
		UpdateViewsPositions();
		ChangeBannerVisibility();
	}

	void InitOnStart()
	{
		bool vrcCacheBool = PlayerPrefs.GetInt(KEY_ENABLED_VALUE, 0) == 1;
		// With no stored page the default is null, so OnBannerButtonClicked returns without
		// opening anything.
		string vrcCacheString = PlayerPrefs.GetString(KEY_WEB_VALUE, null);
		SetBannerVisibile(vrcCacheBool, vrcCacheString);
	}

	void UpdateViewsPositions()
	{
		float vrcContentNewPos = ContentNormalPos;
		float vrcBottomButtonsNewPos = BottomButtonsNormalPos;
		if (vrcShowBanner)
		{
			vrcContentNewPos = ContentUpPos;
			vrcBottomButtonsNewPos = BottomButtonsUpPos;
		}

		SetTopPos(ContentTransf, vrcContentNewPos);
		SetTopPos(BottomButtonsTransf, vrcBottomButtonsNewPos);

	}

	void ChangeBannerVisibility()
	{
		Banner.SetActive(vrcShowBanner);
	}

	void SetTopPos(RectTransform vrpRect, float vrpPos)
	{
		// Only the y of anchoredPosition changes; a null transform is skipped, so either transform
		// may be left unassigned.
		if (vrpRect == null)
			return;

		Vector2 newPos = vrpRect.anchoredPosition;
		newPos.y = vrpPos;
		vrpRect.anchoredPosition = newPos;
	}

	public void OnBannerButtonClicked()
	{
		if (string.IsNullOrEmpty(vrcWebPage))
		{
			return;
		}

		ReportBannerBtnClick();
		
		Application.OpenURL(vrcWebPage);
	}

	#region GA_REPORT
	void ReportBannerBtnClick()
	{
		GAHelper.ReportEvent(GAHelper.CategoryContest, GAHelper.ActionGoUrl, GAHelper.LabelBannerMainMenu);
	}

	void ReportShowBanner()
	{
		GAHelper.ReportEvent(GAHelper.CategoryContest, GAHelper.ActionShow, GAHelper.LabelBannerMainMenu);
	}


	#endregion


	#endregion
}
