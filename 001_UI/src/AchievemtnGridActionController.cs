/*
 * Drives the achievements grid screen: it labels the difficulty legend, routes the Escape key
 * through open overlays and handles buying an achievement from a grid item. Start takes the shared
 * TextManager from SceneLoader's parameters. Update first offers each Escape press to the overlays
 * through OnHardwareBackBtnPressed and navigates back through the top bar only when none of them
 * consumed it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievemtnGridActionController : MonoBehaviour
{
    public TopBarScript TopBar;
    public InstructionPanelManager InstructionPanel;
    public ExperiencePopupController ExperiencePopup;
    public AchievementInfoPanel InfoPanel;
    public Text LegendTitleEasy;
    public Text LegendTitleNormal;
    public Text LegendTitleHard;

    private void Start()
    {
        ExperiencePopup.Pr_CurrentSceneName = "AchievementsGrid";

        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        // The keys go to TextManager as written; the legend shows whatever it returns.
        LegendTitleEasy.text = vrlTextManager.Get("ŁATWY");
        LegendTitleNormal.text = vrlTextManager.Get("NORMALNY");
        LegendTitleHard.text = vrlTextManager.Get("TRUDNY");
    }

    /// <summary>
    /// Returns true when something consumed the back press. A showing ad swallows it. Otherwise the
    /// info panel, instruction panel and experience popup are asked in that order, and the first
    /// that handles it ends the chain; the last two also play a click sound.
    /// </summary>
    private bool OnHardwareBackBtnPressed()
    {
        if (AdsManager.IsShowing)
        {
            return true;
        }

        if(InfoPanel.OnHardwareButtonClicked())
        {
            return true;
        }

        if (InstructionPanel.OnHardwareButtonBackPressed())
        {
            MenuSoundManager.PlayBtnClick(true);

            return true;
        }

        if (ExperiencePopup.OnHardwareButtonBackClicked())
        {
            MenuSoundManager.PlayBtnClick(true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// When the store allows the unlock price, the achievement is bought and unlocked through the
    /// manager, which saves it. The experience bar animates and the item refreshes before its info
    /// view opens, then the payment is logged with the price. Otherwise a click plays and the
    /// experience popup opens instead.
    /// </summary>
    public void OnAchievementClick(Achievement vrpAchiv, AchievementGridItem vrpItem)
    {
        bool vrlIsPhurchaseAllowed = VirtualStoreAssets.CheckIfPurhaseIsAllowed(vrpAchiv.Pr_UnlockPrice);

        if (vrlIsPhurchaseAllowed)
        {
            VirtualStoreAssets.BuyAchievement(vrpAchiv);
            FindObjectOfType<AchievementsManager>().UnlockAchievemnt(vrpAchiv);
            ExperiencePopup.ExperienceBarAnim.AnimateExperienceValue(-1);
            vrpItem.RefreshState();
            vrpItem.OnInfoClicked(); //otwarcie IfoPanel

            ReportBuyAchievements(vrpAchiv.Pr_Id, vrpAchiv.Pr_UnlockPrice);
        }
        else
        {
            MenuSoundManager.PlayBtnClick(true);
            ExperiencePopup.Show(false);
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!OnHardwareBackBtnPressed())
            {
                OnBackButtonClick();
            }
        }
    }

    public void OnBackButtonClick()
    {
        TopBar.OnBackButtonClickedEventFromGUI();
    }

    private void ReportBuyAchievements(long vrpId, int vrpPrice)
    {
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockAchievements, "ID:" + vrpId, vrpPrice);
    }
}
