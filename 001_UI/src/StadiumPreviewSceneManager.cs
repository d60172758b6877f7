/*
 * Shows one stadium chosen for preview, scaled so its playing area fits the panel, and lets the
 * player buy it. Start loads the product whose id the save holds as the preview, fills in image,
 * price and title, then sizes the image once. A purchase, when allowed, also makes that stadium
 * the current game's stadium, saves, reports analytics, turns on the lock and goes back after 1.1
 * seconds. A refused purchase only opens the experience popup. Escape takes the same back path
 * unless an ad is showing or the popup handles it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StadiumPreviewSceneManager : MonoBehaviour
{
    public CanvasScaler CanvasScaler;
    public Image StadiumImage;
    public GameObject ImageContainerParent;
    public GameObject ImageContainer;
    public GameObject GlobalLock;
    public GameObject MaskScene;
    public GameObject MaskStadium;
    public GameObject ExperienceBar;
    public TopBarScript TopBar;
    public ExperiencePopupController ExperiencePopup;
    public Text StadiumPrice;
    public Text BttnTxt;

    private GameSaveManager vrcGameSave { get; set; }
    private StadiumProduct vrcStadiumProduct;
    private float vrcImageHeight;
    private TextManager vrcTextManager;
    private bool vrcOneTimeInitialization = true;
    private float vrcImageWidth = 1558;
    private float vrcImageAspectRatio = 1;
    /// <summary>
    /// Stadium area inside the 1558-wide source image, as left, top, right and bottom pixels: 1137
    /// wide and 1545 tall.
    /// </summary>
    private Vector4 vrcBaseStadiumCoords = new Vector4(180, 12, 180 + 1137, 12 + 1545);

    private void Awake()
    {
        CanvasScaler.matchWidthOrHeight = CanvasScalerModify.GlobalMatchWidthOrHeightValue;
        // Forces layout now so that Start and SetLayout read real rect sizes.
        Canvas.ForceUpdateCanvases();
    }

    private void Start()
    {
        vrcGameSave = FindObjectOfType<GameSaveManager>();

        if (SceneLoader.HasParams())
        {
            SceneLoader.AddParams("keyLastSceneName", "StadiumSelectScene");

            vrcTextManager = SceneLoader.GetParams("keyTextManager") as TextManager;
            BttnTxt.text = vrcTextManager.Get("UNLOCK");
        }

        Canvas.ForceUpdateCanvases();
        vrcImageHeight = vrcImageWidth / vrcImageAspectRatio;
        ReloadStadium();
        SetLayout();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (AdsManager.IsShowing) return;

            MenuSoundManager.PlayBtnClick(true);
            // The popup gets the back press first; when it reports handling it, the scene stays.
            if (ExperiencePopup.OnHardwareButtonBackClicked()) return;

            LockClick();
            TopBar.OnBackButtonClicked();
        }
    }

    private void ReloadStadium()
    {
        var availableStadiums = VirtualStoreAssets.GetStadiums();
        var selectedItemId = vrcGameSave.Pr_PreviewStadiumId;
        // The saved preview id must match a listed stadium, since the result is dereferenced on
        // the next lines.
        vrcStadiumProduct = availableStadiums.Find(x => x.Pr_Id == selectedItemId);

        StadiumImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetStadiumBigImagePath(vrcStadiumProduct.Pr_Id));
        StadiumPrice.text = vrcStadiumProduct.Pr_Price.ToString();
        TopBar.SetTitleTranslationLabel(vrcStadiumProduct.Pr_NameTag);
    }

    private void SetLayout()
    {
        float selectorWidth;
        selectorWidth = (ImageContainerParent.transform as RectTransform).rect.width;
        float selectorHeight;
        selectorHeight = (ImageContainerParent.transform as RectTransform).rect.height - (ExperienceBar.transform as RectTransform).rect.height;

        // Runs once, and only after layout gives a positive width; the flag is cleared even when
        // no scaling happens.
        if (!vrcOneTimeInitialization || selectorWidth <= 0) return;

        vrcOneTimeInitialization = false;

        float stadiumImageWidth = vrcBaseStadiumCoords.z - vrcBaseStadiumCoords.x;
        float stadiumImageHeight = vrcBaseStadiumCoords.w - vrcBaseStadiumCoords.y;

        // Only a panel no wider than the 1137-pixel stadium area rescales the image: selectorWidth
        // + p equals selectorWidth / m, so the area spans the panel exactly. For a 1000-wide
        // panel, m is 1137/1558, and the image becomes floor(1370.27) = 1370 square.
        if (selectorWidth <= stadiumImageWidth)
        {
            float k = vrcBaseStadiumCoords.x / vrcImageWidth;
            float l = vrcBaseStadiumCoords.y / vrcImageHeight;
            float m = stadiumImageWidth / vrcImageWidth;
            float n = stadiumImageHeight / vrcImageHeight;
            float o = 1 - m;
            float p = selectorWidth * o / m;
            float q = vrcImageWidth;
            float r = vrcImageHeight;

            vrcImageWidth = Mathf.FloorToInt(selectorWidth + p);
            vrcImageHeight = vrcImageWidth / vrcImageAspectRatio;
            ImageContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(vrcImageWidth, vrcImageHeight);
            // The image moves left by the area's scaled left offset plus half the width lost to
            // shrinking, and up by the matching vertical amounts; for 1370 that is about 158.3 +
            // 94 left and 10.6 + 94 up.
            float t = vrcImageWidth * k + Mathf.Ceil((q - vrcImageWidth) / 2);
            float u = vrcImageHeight * l + Mathf.Ceil((r - vrcImageHeight) / 2);
            ImageContainer.transform.localPosition = new Vector3(ImageContainer.transform.localPosition.x - t, ImageContainer.transform.localPosition.y + u, ImageContainer.transform.localPosition.z);
            stadiumImageHeight = vrcImageHeight * n;

            // The stadium mask is used when the scaled area's height (about 1358.6 in the example)
            // fits above the experience bar; otherwise the scene mask is used.
            if (stadiumImageHeight <= selectorHeight)
            {
                MaskStadium.SetActive(true);
                MaskScene.SetActive(false);
            }
            else
            {
                MaskStadium.SetActive(false);
                MaskScene.SetActive(true);
            }
        }
    }

    public void OnStadiumBtnClick(int vrpStadiumPosition)
    {
        bool isAllowed = VirtualStoreAssets.CheckIfPurhaseIsAllowed(vrcStadiumProduct);

        if (isAllowed)
        {
            VirtualStoreAssets.BuyVirtualProduct(vrcStadiumProduct);
            ExperiencePopup.RefreshTrainerExperienceValue(true);


            //Check achievement
            En_TeamCompetitionType vrlTeamCompetitionType = vrcGameSave.Pr_CurrentGameSaveInfo.Pr_CompetitionType;
            AchievementInfo vrlAchievementInfo = AchievementInfo.CreateNewStadium(vrlTeamCompetitionType);
            AchievementsManager.AchievementEvent(vrlAchievementInfo);

            ReportUnlockStadium(vrcStadiumProduct);
        }
        else
        {
            ExperiencePopup.Show(false);
            return;
        }

        // Read before the id is overwritten, so a change event is sent only when the stadium
        // really differs.
        var isAlreadySelected = vrcGameSave.Pr_CurrentGame.Pr_Result.Pr_StadiumId == vrcStadiumProduct.Pr_Id;

        vrcGameSave.Pr_CurrentGame.Pr_Result.Pr_StadiumId = vrcStadiumProduct.Pr_Id;
        vrcGameSave.Pr_CurrentGame.Save();

        if (!isAlreadySelected)
        {
            ReportChangeStadium(vrcStadiumProduct);
        }

        // The lock object is on for the 1.1-second wait before returning; nothing in this class
        // turns it off.
        LockClick();
        StartCoroutine(MoveBackWithDelay(1.1f));

    }

    private IEnumerator MoveBackWithDelay(float vrpDelay)
    {
        // WaitForSeconds counts scaled time, so a zero time scale holds the return.
        yield return new WaitForSeconds(vrpDelay);
        TopBar.OnBackButtonClicked();
    }

    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    private void ReportChangeStadium(I_VirtualProduct vrpStadium)
    {
        // Change events carry a value of 0, while unlock events below carry the product price.
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionChangeStadium, vrpStadium.GetProductId(), 0L);
    }

    private void ReportUnlockStadium(I_VirtualProduct vrpProduct)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockStadium, vrpProduct.GetProductId(), vrpProduct.GetPrice());
    }
}
