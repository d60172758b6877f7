/*
 * Runs the scene that previews a single effect and lets the player unlock it. Start reads the
 * effect id to preview from the GameSaveManager, finds the matching EffectProduct, and switches on
 * the matching entry in ParticleDragManager so the player can drag it around. Buying goes through
 * VirtualStoreAssets, equips the effect, saves the competition and returns after a short delay.
 * Going back either unloads this scene, when it was opened from MatchScene, or hands the top bar
 * its normal back action. GlobalLock is switched on before any exit so later taps are blocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EffectPreviewSceneManager : MonoBehaviour
{
    #region VARS 

    public CanvasScaler CanvasScaler;
    public GameObject GlobalLock;
    public GameObject ExperienceBar;
    public TopBarScript TopBar;
    public ExperiencePopupController ExperiencePopup;

    public Text EffectPrice, BttnTxt, UserInfo;
    public ParticleDragManager ParticleDragManager;
    public Light LightSource;

    private TrailShadowManager vrcEffect;
    private GameSaveManager vrcGameSave           { get; set; }
    private EffectProduct vrcEffectProduct;
    private TextManager vrcTextManager;

    #endregion

    #region UNITY METHODS

    private void Awake()
    {
        // The shared match value is set in Awake so the layout is already right before Start
        // forces a canvas update.
        CanvasScaler.matchWidthOrHeight = CanvasScalerModify.GlobalMatchWidthOrHeightValue;
        Canvas.ForceUpdateCanvases();
    }

    private void Start()
    {
        vrcGameSave = GameObject.FindObjectOfType<GameSaveManager>();
        if (SceneLoader.HasParams())
        {
            if (SceneLoader.ContainsParam("keyLastSceneName"))
            {
                // When the scene was opened from a match, the light is turned off and the top
                // bar's back button is routed to OnBackButtonClicked, which unloads this scene. In
                // every other case the previous scene is recorded as EffectSelectScene.
                if (SceneLoader.GetParams("keyLastSceneName").ToString().Equals("MatchScene"))
                {
                    LightSource.gameObject.SetActive(false);
                    TopBar.BackBttnDelegateAction = OnBackButtonClicked;
                }
                else
                {
                    SceneLoader.AddParams("keyLastSceneName", "EffectSelectScene");
                }
            }
            else
            {
                SceneLoader.AddParams("keyLastSceneName", "EffectSelectScene");
            }

            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
            BttnTxt.text = vrcTextManager.Get("UNLOCK");
            UserInfo.text = vrcTextManager.Get("EFFECT_PREVIEW_INFO").ToUpper();
        }
        Canvas.ForceUpdateCanvases();
        // ReloadEffect must run first because SetEffect needs vrcEffectProduct.
        ReloadEffect();
        SetEffect();
    }

    private void Update()
    {
        // The back key does nothing while an ad is showing, and it closes the experience popup
        // first if that popup handles it.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (AdsManager.IsShowing)
            {
                return;
            }

            MenuSoundManager.PlayBtnClick(true);

            if (ExperiencePopup.OnHardwareButtonBackClicked())
                return;

            LockClick();
            TopBar.OnBackButtonClicked();
        }
    }

    #endregion

    #region PRIVATE METHODS
    private void SetEffect()
    {
        if (ParticleDragManager.Effects != null && vrcEffectProduct != null)
            ParticleDragManager.Effects[vrcEffectProduct.Pr_Id - 1].IsActive = true;
    }

    private void ReloadEffect()
    {
        // Without a GameSaveManager no product is chosen, so SetEffect and the price label are
        // skipped.
        if (vrcGameSave != null)
        {
            List<EffectProduct> vrlEffects = VirtualStoreAssets.GetEffects();
            int vrlPreviewEffectId = vrcGameSave.Pr_PreviewEffectId;
            vrcEffectProduct = vrlEffects.Find(x => x.Pr_Id == vrlPreviewEffectId);
            EffectPrice.text = vrcEffectProduct.Pr_Price.ToString();
            TopBar.SetTitleTranslationLabel(vrcEffectProduct.Pr_NameTag);
        }
    }
    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// The parameter is not used; the purchase always applies to the effect loaded from the save.
    /// </summary>
    public void OnEffectBtnClick(int vrpStadiumPosition)
    {
        bool vrlIsEnough = VirtualStoreAssets.CheckIfPurhaseIsAllowed(vrcEffectProduct);

        if (vrlIsEnough )
        {
            VirtualStoreAssets.BuyVirtualProduct(vrcEffectProduct);

            ExperiencePopup.RefreshTrainerExperienceValue(true);

            ReportUnlockEffect(vrcEffectProduct);
        }
        else
        {
            // When the player cannot afford the effect, only the experience popup is shown and
            // nothing is equipped.
            ExperiencePopup.Show(false);
            return;
        }

        // Read before SetEffect changes the last effect id, so a change is reported only when the
        // equipped effect really differs.
        bool vrlIsSameEffect = vrcGameSave.Pr_CurrentCompetition.Pr_Result.Pr_LastEffectId == vrcEffectProduct.Pr_Id;

        EffectsManager.SetEffect(vrcGameSave, vrcEffectProduct.Pr_Id, true);
        vrcGameSave.Pr_CurrentCompetition.Save();

        if (!vrlIsSameEffect)
        {
            ReportChangeEffect(vrcEffectProduct);
        }

        LockClick();
        // Realtime wait, so a time scale of 0 does not hold up the return after 1.1 seconds.
        StartCoroutine(MoveBackWithDelay(1.1f));
    }

    private IEnumerator MoveBackWithDelay(float vrpDelay)
    {
        yield return new WaitForSecondsRealtime(vrpDelay);
        OnBackButtonClicked();
    }


    public void OnBackButtonClicked()
    {
        LockClick();
        if (SceneLoader.GetParams("keyLastSceneName").ToString().Equals("MatchScene"))
        {
            SceneLoader.UnloadScene("EffectPreviewScene");
        }
        else
        {
            // Clears any back delegate so the top bar runs its own back handling.
            TopBar.BackBttnDelegateAction = null;
            TopBar.OnBackButtonClicked();
        }
    }
    #endregion
    
    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    #region REPORT
    private void ReportChangeEffect(I_VirtualProduct vrpEffect)
    {
        // A change event carries a value of 0, while an unlock event carries the product's price.
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionChangeEffect, vrpEffect.GetProductId(), 0);
    }

    private void ReportUnlockEffect(I_VirtualProduct vrpProduct)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockEffect, vrpProduct.GetProductId(), vrpProduct.GetPrice());
    }

    #endregion
}
