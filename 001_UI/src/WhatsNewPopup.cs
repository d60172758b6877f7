using UnityEngine;
using UnityEngine.UI;

public class WhatsNewPopup : MonoBehaviour 
{
    public GameObject Content;
    public GameObject Viewport;

    public Text Text;
    public VerticalLayoutGroup VerticalLayoutGroup;

    private TextManager vrcTextManager;
    private int vrcLastVersionCode;

    private string KEY_SHOW_WHATS_NEW = "keyShowWhatsNew";
    private int vrcShowToVersionCode = 1120000;

    /// <summary>
    /// The PlayerPrefs flag is stored inverted: 0 means it may show and 1 means it was shown. It
    /// also needs a known previous version code below 1120000.
    /// </summary>
    private bool vrcShowWhatsNew
    {
        get
        {
            bool vrlShowWhatsNew = (vrcLastVersionCode != 0 && vrcLastVersionCode < vrcShowToVersionCode);
            return PlayerPrefs.GetInt(KEY_SHOW_WHATS_NEW, 0) != 0 ? false : vrlShowWhatsNew;
        }
        set
        {
            PlayerPrefs.SetInt(KEY_SHOW_WHATS_NEW, value ? 0 : 1);
        }
    }

    private void Awake()
    {
        vrcLastVersionCode = VersionInfoHandler.GetLastVersionCode();

        if (SceneLoader.HasParams())
        {
            vrcTextManager = SceneLoader.GetParams("keyTextManager") as TextManager;
        }

        // Static, so it outlives scene reloads and the flag is re-armed only once per app run
        // after an update.
        if (VersionInfoHandler.Pr_VersionHasBeenUpdated && !vrsVersionHasBeenUpdated)
        {
            vrsVersionHasBeenUpdated = true;
            vrcShowWhatsNew = true;
        }
    }

    private void Start()
    {
        Canvas.ForceUpdateCanvases();

        if (Content != null && Content.activeInHierarchy)
        {
            SetLayoutMargins();
        }
    }

    private void Update()
    {

    }

    public void ShowWhatsNewPopup()
    {
        // Without a text manager the popup is skipped and the flag is kept for a later call.
        if (!vrcShowWhatsNew || vrcTextManager == null)
        {
            return;
        }

        if (Text != null)
        {
            Text.text = vrcTextManager.Get("WHATS_NEW").ToUpper();
        }
        if (Content != null)
        {
            Content.SetActive(true);
            // Cleared only when the content was actually shown, so the notice appears once.
            vrcShowWhatsNew = false;
        }
    }

    public void OnPossitiveBttnClick()
    {
        if (Content != null)
        {
            Content.SetActive(false);
        }
    }

    private void SetLayoutMargins()
    {
        if (Text == null || Viewport == null)
        {
            return;
        }

        float vrlTextHigh;
        vrlTextHigh = Text.rectTransform.rect.height;
        float vrlViewportHigh = (Viewport.transform as RectTransform).rect.height;

        //Tinh margin
        if (vrlTextHigh < vrlViewportHigh)
        {
            float vrlSpace = vrlViewportHigh - vrlTextHigh;
            if (VerticalLayoutGroup != null)
            {
                // Leftover space is split evenly, so a 600 viewport with 400 text gives 100 top
                // and 100 bottom. The int cast truncates.
                VerticalLayoutGroup.padding.top = (int)(vrlSpace / 2f);
                VerticalLayoutGroup.padding.bottom = (int)(vrlSpace / 2f);
            }
        }
    }

    //Để là static field, thì sẽ cùng giá trị chung cho tất cả các instances(với class ban đầu không kế thừa từ components
    //- vì có thể có nhiều instance của class đóm dùng chung class đó cũng dùng chung field này được)
    // static trong trường hợp này nên hiểu là: dùng chung cho cả class

    private static bool vrsVersionHasBeenUpdated;
}
