/*
 * Runs a paged tutorial: Start marks it seen, reads the TextManager passed under "keyTextManager",
 * shows the first title and counts pages from Content's children. Button handlers page the scroll
 * view or, past the last page, load the main menu; Escape does the same. OnScreenChanged updates
 * the title, hides Prev on page zero and handles reaching the last page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class TutorialSceneManager : MonoBehaviour
{
    public HorizontalScrollSnap ScrollView;
    public Button PrevBtn;
    public Button NextBtn;
    public GameObject Content;
    public Text SceneTitle;

    TextManager vrcTextManager;
    int vrcScreenCount;
    /// <summary>
    /// Indexed by page, so it needs at least as many tags as Content has children.
    /// </summary>
    string[] vrcScreenTitlesTags = {"TUTORIAL_1_TITLE", "TUTORIAL_2_TITLE", "TUTORIAL_3_TITLE", "TUTORIAL_4_TITLE",
                               "TUTORIAL_5_TITLE", "TUTORIAL_6_TITLE", "TUTORIAL_TRICKS_TITLE",
                               "TUTORIAL_7_TITLE", "TUTORIAL_8_TITLE", "TUTORIAL_9_TITLE", "TUTORIAL_10_TITLE"
                              };

    void Start()
    {
        GameHelper.SetPlayerSawTutorial(true);
        vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        SceneTitle.text = vrcTextManager.Get(vrcScreenTitlesTags[0]);
        // Each child of Content is one page; the last page index is this count minus one.
        vrcScreenCount = Content.transform.childCount;
        ReportTutorialStarted();

        PrevBtn.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            MenuSoundManager.PlayBtnClick(true);
            SceneManager.LoadSceneAsync("MainMenuScene");
        }
    }

    public void OnNextBtnClick()
    {
        // Clicks during a page transition only play the click sound and are otherwise dropped.
        if (ScrollView._lerp)
        {
            MenuSoundManager.PlayBtnClick(true);
            return;
        }
        // Next on the last page leaves the tutorial instead of scrolling, e.g. with 11 pages at
        // page 10.
        if (ScrollView.CurrentPage == vrcScreenCount - 1)
        {
            MenuSoundManager.PlayBtnClick(true);
            SceneManager.LoadSceneAsync("MainMenuScene");
        }
        else
        {
            ScrollView.NextScreen();
        }
    }

    public void OnPrevBtnClick()
    {
        if (ScrollView._lerp)
        {
            MenuSoundManager.PlayBtnClick(true);
            return;
        }
        if (ScrollView.CurrentPage == 0)
        {
            MenuSoundManager.PlayBtnClick(true);
        }
        else
        {
            ScrollView.PreviousScreen();
        }
    }

    public void OnScreenChanged(int currPage)
    {
        MenuSoundManager.PlayBtnClick(false);

        if (ScrollView.CurrentPage == vrcScreenCount - 1)
        {
            // The completion flag makes the analytics report fire only the first time the last
            // page is reached; the achievement event below fires every time.
            if (ScrollView.CurrentPage == vrcScreenCount - 1 && !GAHelper.GetTutorialCompleted())
            {
                GAHelper.SetTutorialCompleted();
                ReportTutorialCompleted();
            }
            AchievementInfo achiv = AchievementInfo.CreateHowToPlay();
            AchievementsManager.AchievementEvent(achiv);
        }
        
        // Out-of-range indices blank the title rather than index the tag array.
        if (currPage >= 0 && currPage <= vrcScreenCount - 1)
        {
            SceneTitle.text = vrcTextManager.Get(vrcScreenTitlesTags[currPage]);
        }
        else
        {
            SceneTitle.text = string.Empty;
        }

        if (currPage == 0)
        {
            PrevBtn.gameObject.SetActive(false);
        }
        else
        {
            PrevBtn.gameObject.SetActive(true);
        }
    }

    void ReportTutorialStarted()
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionTutorialStarted, string.Empty, 0L);
    }

    void ReportTutorialCompleted()
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionTutorialCompleted, string.Empty, 0L);
    }
}
