/*
 * Draws one cell of the effect selection grid from an EffectProduct. SetData picks one of three
 * layouts by price: -1 is the no-effect entry, 0 is a coming-soon placeholder, and any other price
 * is a normal product whose preview and price are shown only while it is locked. The normal and
 * no-effect layouts store the grid manager and slot position, which OnEffectBtnClick later passes
 * back to the manager's OnEffectBtnClick. Text comes from the TextManager stored in SceneLoader
 * under "keyTextManager", and the thumbnails are loaded from Resources.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class EffectGridItem : MonoBehaviour {

    #region VARS

    public Text EffectName;
    public Image EffectNameImage;
    public Color UnlockColorText;
    public Color LockColorText;
    public Text PriceText;
    public Text UnlockText;
    public Text PreviewText;
    public GameObject PriceObj;
    public GameObject UnlockObj;
    public GameObject PreviewObj;
    public Image EffectNameBarSprite;
    public Image EffectNameBackground;
    public Sprite CurrentEffectNameBarSprite;
    public Sprite DefaultEffectNameBarSprite;
    public Color EffectCurrentColorBkg;
    public Color EffectDefaultFirstColorBkg;
    public Color EffectDefaultSecondColorBkg;

    /// <summary>
    /// Checked by OnEffectBtnClick to ignore taps, but nothing in this class sets it; the
    /// coming-soon layout blocks taps by turning off the ScrollButton instead.
    /// </summary>
    private bool vrcCommingSoon = false;
    /// <summary>
    /// Slot index in the grid, passed back unchanged to the manager on click.
    /// </summary>
    private int vrcPosition;
    private ChangeEffectSceneManager vrcManager;

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Price acts as a marker: -1 selects the no-effect layout and 0 the coming-soon layout, so a
    /// real product must have some other price.
    /// </summary>
    public void SetData(ChangeEffectSceneManager vrpManager, int vrpPosition, EffectProduct vrpEffect, bool vrpIsCurrent)
    {
        if (vrpEffect.Pr_Price == -1)
        {
            SetNoEffect(vrpManager, vrpPosition, vrpEffect, vrpIsCurrent);
        }
        else if (vrpEffect.Pr_Price == 0)
        {
            SetComingSoon(vrpEffect);
        }
        else
        {

            // Only this branch and SetNoEffect store the manager and position, so a coming-soon
            // cell keeps whatever values it had before.
            vrcManager = vrpManager;
            vrcPosition = vrpPosition;
            TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
            PreviewText.text = vrlTextManager.Get("PREVIEW");
            EffectName.text = vrlTextManager.Get(vrpEffect.Pr_NameTag);
            EffectName.color = vrpEffect.Pr_IsLock ? LockColorText : UnlockColorText; ;
            EffectNameImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetEffectChangeSmallImagePath(vrpEffect.Pr_Id));
            // Preview and price are shown only for locked effects, because an unlocked effect has
            // nothing left to buy.
            PreviewObj.SetActive(vrpEffect.Pr_IsLock);
            PriceObj.SetActive(vrpEffect.Pr_IsLock);
            EffectNameBarSprite.sprite = vrpIsCurrent ? CurrentEffectNameBarSprite : DefaultEffectNameBarSprite;
            if (vrpIsCurrent)
            {
                EffectNameBackground.color = EffectCurrentColorBkg;
            }
            else
            {
                // Rows alternate by id: id 2 gives (2+1)%2 = 1, so the first colour; id 3 gives
                // 4%2 = 0, so the second colour.
                EffectNameBackground.color = ((vrpEffect.Pr_Id + 1) % 2 != 0) ? EffectDefaultFirstColorBkg : EffectDefaultSecondColorBkg;
            }

            if (vrpEffect.Pr_IsLock)
            {
                PriceText.text = vrpEffect.Pr_Price.ToString();
            }
        }
    }

    /// <summary>
    /// Same look as a normal product, but with all three overlays hidden because this entry has
    /// nothing to buy or preview.
    /// </summary>
    private void SetNoEffect(ChangeEffectSceneManager vrpManager, int vrpPosition, EffectProduct vrpEffect, bool vrpIsCurrent)
    {
        vrcManager = vrpManager;
        vrcPosition = vrpPosition;
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        EffectName.text = vrlTextManager.Get(vrpEffect.Pr_NameTag);
        EffectName.color = vrpEffect.Pr_IsLock ? LockColorText : UnlockColorText;
        EffectNameImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetEffectChangeSmallImagePath(vrpEffect.Pr_Id));
        PriceObj.SetActive(false);
        PreviewObj.SetActive(false);
        UnlockObj.SetActive(false);
        EffectNameBarSprite.sprite = vrpIsCurrent ? CurrentEffectNameBarSprite : DefaultEffectNameBarSprite;

        if (vrpIsCurrent)
        {
            EffectNameBackground.color = EffectCurrentColorBkg;
        }
        else
        {
            EffectNameBackground.color = ((vrpEffect.Pr_Id + 1) % 2 != 0) ? EffectDefaultFirstColorBkg : EffectDefaultSecondColorBkg;
        }
    }

    /// <summary>
    /// The image comes from a shared coming-soon path instead of the effect id, and the cell is
    /// never drawn as the current one.
    /// </summary>
    private void SetComingSoon(EffectProduct vrpEffect)
    {
        ScrollButton vrlSB = GetComponent<ScrollButton>();
        // Turning off the ScrollButton is what blocks taps on this cell.
        vrlSB.interactable = false;
        TextManager vrlTextManager = (TextManager) SceneLoader.GetParams("keyTextManager");
        UnlockText.text = vrlTextManager.Get("COMING_SOON");
        EffectName.text = vrlTextManager.Get(vrpEffect.Pr_NameTag);
        EffectName.color = LockColorText;
        EffectNameImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetEffectChangeComingSoonSmallImagePath());
        PriceObj.SetActive(false);
        EffectNameBarSprite.sprite = DefaultEffectNameBarSprite;
        EffectNameBackground.color = ((vrpEffect.Pr_Id + 1) % 2 != 0) ? EffectDefaultFirstColorBkg : EffectDefaultSecondColorBkg;
        if (vrpEffect.Pr_IsLock)
        {
            PriceText.text = vrpEffect.Pr_Price.ToString();
        }
        UnlockObj.SetActive(vrpEffect.Pr_IsLock);
        PreviewObj.SetActive(false);
    }

    /// <summary>
    /// Forwards the stored slot index to the grid manager, which decides what to do with the chosen
    /// effect.
    /// </summary>
    public void OnEffectBtnClick()
    {
        if (vrcCommingSoon)
        {
            return;
        }
        MenuSoundManager.PlayBtnClick(true);
        vrcManager.OnEffectBtnClick(vrcPosition);
    }
    #endregion
}
