/*
 * Fills one cell of the ball selection grid from a BallProduct and forwards clicks to
 * ChangeBallSceneManager along with the cell's position. A price of 0 turns the cell into a
 * disabled coming-soon entry; otherwise name, image, highlight and lock state come from the
 * product.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallGridItem : MonoBehaviour
{
    public Text BallName;
    public Image BallImage;
    public Color UnlockColorText;
    public Color LockColorText;
    public Text PriceText;
    public Text UnlockText;

    public GameObject PriceObj;
    public GameObject UnlockObj;

    public Image BallBarSprite;
    public Image BallBackground;
    public Image PadlockImage;
    public Sprite CurrentBallBarSprite;
    public Sprite DefaultBallBarSprite;
    public Color BallCurrentColorBkg;
    public Color BallDefaultFirstColorBkg;
    public Color BallDefaultSecondColorBg;

    /// <summary>
    /// Set only on SetData's priced path; a coming-soon cell keeps the default values.
    /// </summary>
    private int vrcPosition;
    private ChangeBallSceneManager vrcManager;

    public void SetData(ChangeBallSceneManager vrpManager, int vrpPosition, BallProduct vrpBall, bool vrpIsCurrent)
    {
        // A price of 0 takes the coming-soon path, which stores no manager or position and
        // disables the Button instead.
        if(vrpBall.Pr_Price == 0)
        {
            SetComingSoon(vrpBall);

            return;
        }

        vrcManager = vrpManager;
        vrcPosition = vrpPosition;

        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        UnlockText.text = vrlTextManager.Get("UNLOCK");

        BallName.text = vrlTextManager.Get(vrpBall.Pr_NameTag);
        // Lock state chooses the name color and whether the price and unlock objects show.
        BallName.color = !vrpBall.Pr_IsLock ? UnlockColorText : LockColorText;

        BallImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetBallChangeSmallImagePath(vrpBall.Pr_Id));
        PriceObj.SetActive(vrpBall.Pr_IsLock);
        BallBarSprite.sprite = !vrpIsCurrent ? DefaultBallBarSprite : CurrentBallBarSprite;
        
        if(vrpIsCurrent)
        {
            BallBackground.color = BallCurrentColorBkg;
        }
        else
        {
            // Cells that are not current alternate by id parity: odd ids use the first color and
            // even ids the second, so id 3 gets BallDefaultFirstColorBkg.
            BallBackground.color = vrpBall.Pr_Id % 2 != 0 ? BallDefaultFirstColorBkg : BallDefaultSecondColorBg;
        }

        if (vrpBall.Pr_IsLock)
        {
            // Price text is filled only for a locked ball, the only case in which PriceObj is
            // visible.
            PriceText.text = vrpBall.Pr_Price.ToString();
        }

        UnlockObj.SetActive(vrpBall.Pr_IsLock);
    }

    private void SetComingSoon(BallProduct vrpBall)
    {
        Button vrlButton = GetComponent<Button>();
        vrlButton.interactable = false;

        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        UnlockText.text = vrlTextManager.Get("COMING_SOON");

        BallName.text = vrlTextManager.Get(vrpBall.Pr_NameTag);
        BallName.color = LockColorText;

        BallImage.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetBallChangeComingSoonSmallImagePath());
        // The price stays hidden even for a locked ball, while UnlockObj still shows the
        // coming-soon text when the ball is locked.
        PriceObj.SetActive(false);
        BallBarSprite.sprite = DefaultBallBarSprite;
        BallBackground.color = vrpBall.Pr_Id % 2 != 0 ? BallDefaultFirstColorBkg : BallDefaultSecondColorBg;

        if (vrpBall.Pr_IsLock)
        {
            PriceText.text = vrpBall.Pr_Price.ToString();
        }

        UnlockObj.SetActive(vrpBall.Pr_IsLock);
    }

    public void OnBallBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // Passes the stored grid position, not the ball id.
        vrcManager.OnBallBtnClick(vrcPosition);
    }
}
