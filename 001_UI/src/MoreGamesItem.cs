/*
 * Drives one entry in a list of other games. On load it hides itself on a mobile platform the
 * entry is not meant for, then shows a language-specific picture and a translated caption.
 * Clicking it plays a sound, reports an analytics event with a label chosen from Game, and opens
 * the store page for that game.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesItem : MonoBehaviour {

    public Image Image;
    public Text Text;
    public string TextTag;
    public Sprite SpritePL;
    public Sprite SpriteENG;
    public En_Platforms[] Platforms;
    public En_MoreGames Game;

    private void Awake()
    {
        // A null or empty Platforms array skips the check, so the entry stays visible everywhere;
        // platforms other than Android and iPhone are never filtered.
        if (Platforms != null && Platforms.Length > 0)
        {
            RuntimePlatform vrlPlatform = Application.platform;

            if (vrlPlatform == RuntimePlatform.Android)
            {
                bool isAndroid = System.Array.Exists(Platforms, x => x == En_Platforms.ANDROID);

                if (isAndroid == false)
                {
                    // Because this runs in Awake, the object is inactive before Start, so Unity
                    // does not call Start for a hidden entry.
                    this.gameObject.SetActive(false);
                }
            }

            if (vrlPlatform == RuntimePlatform.IPhonePlayer)
            {
                bool isIos = System.Array.Exists(Platforms, x => x == En_Platforms.IOS);

                if (isIos == false)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    void Start()
    {
        // Without an English sprite the Polish one is used for every language. With one, a
        // language other than PL or ENG keeps whatever sprite the Image already has.
        if (SpriteENG != null)
        {
            En_GameLanguage vrlLanguage = GameHelper.GetGameLanguage();

            switch (vrlLanguage)
            {
                case En_GameLanguage.PL:
                    Image.sprite = SpritePL;
                    break;
                case En_GameLanguage.ENG:
                    Image.sprite = SpriteENG;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Image.sprite = SpritePL;
        }

        // The text manager must already be stored in the scene loader under "keyTextManager"
        // before this object starts. TextTag is the key used to look up the caption.
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        Text.text = vrlTextManager.Get(TextTag);
    }

    public void OnBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        ReportGamesBtnClick();
        OpenUrl();
    }

    private void OpenUrl()
    {
        string url = string.Empty;

        // Each known En_MoreGames value maps to its own URL getter in Constants. A value with no
        // case leaves url empty when it reaches OpenURL.
        switch (Game)
        {
            case En_MoreGames.Defense39:
                url = Constants.GetD39ShopUrl();
                break;
            case En_MoreGames.AnotherDream:
                url = Constants.GetADShopUrl();
                break;
            case En_MoreGames.DocumentScanner:
                url = Constants.GetDocumentScannerShopUrl();
                break;
            case En_MoreGames.TappingDots:
                url = Constants.GetTDShopUrl();
                break;
            case En_MoreGames.Bomber:
                url = Constants.GetBomberShopURL();
                break;
            default:
                break;
        }

        Application.OpenURL(url);
    }

    private void ReportGamesBtnClick()
    {
        // Games map to labels the same way OpenUrl maps them to URLs; an unmatched game reports an
        // empty label.
        string vrlLabel = string.Empty;

        switch (Game)
        {
            case En_MoreGames.Defense39:
                vrlLabel = GAHelper.LabelD39;
                break;
            case En_MoreGames.AnotherDream:
                vrlLabel = GAHelper.LabelAnotherDream;
                break;
            case En_MoreGames.DocumentScanner:
                vrlLabel = GAHelper.LabelScanner;
                break;
            case En_MoreGames.TappingDots:
                vrlLabel = GAHelper.LabelTappingDots;
                break;
            case En_MoreGames.Bomber:
                vrlLabel = GAHelper.LabelBomber;
                break;
            default:
                break;
        }
        GAHelper.ReportEvent(GAHelper.CategoryMoreGames, GAHelper.ActionOpenShop, vrlLabel, 0);
    }
}
