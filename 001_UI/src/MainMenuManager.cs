/*
 * Drives the main menu scene: it reacts to menu buttons and the hardware Back key, switches
 * language and sound, and moves to other scenes either directly or through LoadingSaveManager.
 * Start sets up music, button states, labels and screen sleep, then reports the launch to
 * GAHelper. GlobalLock is switched on before most scene loads, so later taps are blocked until the
 * scene changes. When the player has not yet seen the tutorial, the quick match and tournament
 * paths go through a two-button dialog first. That dialog stores which path started it in Pr_Tag,
 * and answering it re-enters the same path.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Management sceny menu głównej
/// </summary>
[RequireComponent(typeof(ShareButton), typeof(LoadingSaveManager))]
public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Globalna blokada przycisków
    /// </summary>
    public GameObject GlobalLock;
    /// <summary>
    /// Whats new popup
    /// </summary>
    public WhatsNewPopup WhatsNewPopup;

    /// <summary>
    /// Teksty w grze
    /// </summary>
    public TranslationLabelScript[] Labels;

    /// <summary>
    /// Obsługa udostępniania grafiki
    /// </summary>
    private ShareButton vrcShareButton;
    /// <summary>
    /// Obsługa karty zapisu turnieju
    /// </summary>
    private LoadingSaveManager vrcCompetitionSaveManager;

    /// <summary>
    /// Przycisk języka polskiego
    /// </summary>
    public Button PlLngBtn;
    /// <summary>
    /// Przycisk języka angielskiego
    /// </summary>
    public Button EngLngBtn;

    /// <summary>
    /// While this overlay is active in the hierarchy, OnHardwareBackBtnPressed consumes the Back
    /// key, so the app is not quit during loading.
    /// </summary>
    public GameObject LoadingOverlay;

    /// <summary>
    /// CMS msg manager
    /// </summary>
    public CMSMsgManager CmsMsgManager;

    /// <summary>
    /// Looks up the two components that RequireComponent guarantees on this object. This runs in
    /// Awake, so they are set before any button handler or Update can use them.
    /// </summary>
    private void Awake()
    {
        //udostępnianie
        vrcShareButton = GetComponent<ShareButton>();
        //zapisy
        vrcCompetitionSaveManager = GetComponent<LoadingSaveManager>();
    }

    private void Start()
    {
        // Music starts before the buttons and labels are prepared, so it plays whatever state the
        // language setup ends in.
        BackgroundMusic.PlayMenu();
        InitButtons();
        ReloadText();
        FixSleepTimeout();
        // The handler removes itself on the first scene change. ReportRun below reads the launch
        // flag before that handler has set it.
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
        //raport o starcie gry
        ReportRun();

        //sprzątanie po rozgrywce
        SceneLoader.RemoveParam("keyLastSceneName");
        // Navigation keys left over from an earlier visit are removed each time the menu starts,
        // so later scenes do not see stale values.
        SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");

        // The popup is shown last, after the labels have been reloaded for the current language.
        WhatsNewPopup.ShowWhatsNewPopup();
    }

    /// <summary>
    /// Polls input every frame. A Back key release that no open dialog or overlay consumes quits
    /// the app.
    /// </summary>
    private void Update()
    {
        //root - przycisk Back na sprzecie
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Returns false only when no popup, dialog or loading overlay took the key.
            if (!OnHardwareBackBtnPressed())
            {
                Application.Quit();
            }
        }

        // The shortcuts below only work in development builds. R wipes every file and folder under
        // persistentDataPath, all PlayerPrefs and the saved achievement data.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                OnMoreGamesBtnClick();
            }

            if (Input.GetKeyDown(KeyCode.W))
            {
                WhatsNewPopup.ShowWhatsNewPopup();
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                SceneLoader.LoadScene("EveryDayPointsScene");
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                DirectoryInfo direoctory = new DirectoryInfo(Application.persistentDataPath);

                foreach (FileInfo info in direoctory.GetFiles())
                {
                    info.Delete();
                }

                foreach (DirectoryInfo info in direoctory.GetDirectories())
                {
                    info.Delete(true);
                }

                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();

                FindObjectOfType<AchievementsManager>().Pr_AchivsSavedData.DeleteFiles();
            }
        }
    }



    /// <summary>
    /// Repsonsd to virtual Back btn click
    /// </summary>
    private bool OnHardwareBackBtnPressed()
    {
        // Handlers are asked in a fixed order and the first one that consumes the key stops the
        // chain. The CMS message comes first and consumes the key without playing the click sound.
        if (CmsMsgManager != null && CmsMsgManager.OnHardwareBackBtnClick())
        {
            return true;
        }

        // The click sound plays for every Back press that reaches this point, even when the app
        // then quits.
        MenuSoundManager.PlayBtnClick();

        //popup zapis
        if (vrcCompetitionSaveManager.OnHardwareBackBtnPressed())
        {
            return true;
        }

        if (TutorialPopupController.OnHardwareBackButtonClick())
        {
            return true;
        }

        // Back is consumed while loading is in progress.
        if (LoadingOverlay.activeInHierarchy)
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// Inicjalizacja przycisków
    /// </summary>
    private void InitButtons()
    {
        //dezaktywuj wybrany język
        switch (GameHelper.GetGameLanguage())
        {
            // Only the button for the current language is disabled. A language other than PL or
            // ENG leaves both buttons unchanged.
            case En_GameLanguage.PL:
                PlLngBtn.interactable = false;
                EngLngBtn.interactable = true;
                break;

            case En_GameLanguage.ENG:
                PlLngBtn.interactable = true;
                EngLngBtn.interactable = false;
                break;
        }
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku turnieju
    /// </summary>
    public void OnTournamentBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        GoToNewTournament();
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku osiągnięć
    /// </summary>
    public void OnAchievementsBtnClick()
    {
        //zablokuj dalsze kliknięcia
        LockClick();

        // The click lock is set before the sound and the async load start, so a quick second tap
        // cannot start a second load.
        MenuSoundManager.PlayBtnClick();

        ReportAchievementsBtnClick();
        SceneManager.LoadSceneAsync("AchievementsGrid");
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku szybkiego meczu
    /// </summary>
    public void OnQuickMatchBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        GoToQuickMatch();
    }

    /// <summary>
    /// Unsa przycisk przejscia do ekranu z tutoriale.
    /// </summary>
    public void OnTutorialBtnClick()
    {
        LockClick();
        MenuSoundManager.PlayBtnClick();
        SceneManager.LoadSceneAsync("TutorialScene");
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku ixdarix academy
    /// </summary>
    public void OnAcademyBtnClick()
    {
        //zablokuj dalsze kliknięcia
        LockClick();

        MenuSoundManager.PlayBtnClick();
        // The load passes ActionMainMenu under keySource, so the academy scene can tell it was
        // opened from the menu.
        SceneLoader.LoadScene("AcademyScene", "keySource", GAHelper.ActionMainMenu);
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku nagród
    /// </summary>
    public void OnRewardsBtnClick()
    {
        LockClick();
        MenuSoundManager.PlayBtnClick();
        SceneLoader.LoadScene("EveryDayPointsScene");
    }

    /// <summary>
    /// OnEditBtnClick
    /// </summary>
    public void OnEditBtnClick()
    {
        LockClick();
        MenuSoundManager.PlayBtnClick();
        // The edit scene receives the value 1 under keyNamesEditFirstCountryName.
        SceneLoader.LoadScene("TeamsEditScene", "keyNamesEditFirstCountryName", 1);
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku FB
    /// </summary>
    public void OnFbButtonClick()
    {
        MenuSoundManager.PlayBtnClick();
        ReportFbBtnClick();
        Application.OpenURL("https://social.example/volley-game-page/");

        //raport, że udostępniłeś Fb
        AchievementInfo share = AchievementInfo.CreateFacebook();
        // The achievement event is raised as soon as the page is opened, whether or not the player
        // shares anything.
        AchievementsManager.AchievementEvent(share);
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku włączania/wyłączania dźwięków
    /// </summary>
    public void OnSoundBtnClick()
    {
        // The toggle reads the stored state and flips it. The music restarts only when sound is
        // turned back on, with the menu track in MainMenuScene and the match track anywhere else.
        if (GameHelper.GetSoundIsOn())
        {
            //wyłącz dźwięki
            ReportSoundBtnClick(false);
            GameHelper.SetSoundIsOn(false);
            BackgroundMusic.Stop();
        }
        else
        {
            //włącz dźwięki
            GameHelper.SetSoundIsOn(true);

            ReportSoundBtnClick(true);
            if (SceneManager.GetActiveScene().name == "MainMenuScene")
            {
                BackgroundMusic.PlayMenu();
            }
            else
            {
                BackgroundMusic.PlayMatch();
            }
        }
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku udostępniania
    /// </summary>
    public void OnShareBtnClick()
    {
        MenuSoundManager.PlayBtnClick();
        ReportEmailBtnClick();

        if (Debug.isDebugBuild)
        {
            // In development builds each share tap also adds 50 stars.
            StoreAssets.AddStars(50);
        }

        vrcShareButton.OnShareClicked();
    }

    public void OnMoreGamesBtnClick()
    {
        LockClick();

        MenuSoundManager.PlayBtnClick();
        ReportMoreGamesBtnClick();
        SceneManager.LoadSceneAsync("MoreGamesScene");
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku języka polskiego
    /// </summary>
    public void OnPlLanguageBtnClick()
    {
        // The TextManager must already be stored under keyTextManager. The value is cast directly,
        // so a missing or differently typed entry fails here before the language changes.
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        MenuSoundManager.PlayBtnClick();
        // The saved language changes first, so ChangeLanguage and the later ReloadText pick up the
        // new value.
        GameHelper.SetGameLanguage(En_GameLanguage.PL);
        vrlTextManager.ChangeLanguage();

        PlLngBtn.interactable = false;
        EngLngBtn.interactable = true;

        ReloadText();

        ReportLanguageBtnClick(En_GameLanguage.PL);
    }

    /// <summary>
    /// Reakcja na kliknięcie przycisku języka angielskiego
    /// </summary>
    public void OnEngLanguageBtnClick()
    {
        // Mirrors the Polish handler. The order must stay: save the language, refresh the
        // TextManager, then reload the labels.
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        MenuSoundManager.PlayBtnClick();
        GameHelper.SetGameLanguage(En_GameLanguage.ENG);
        vrlTextManager.ChangeLanguage();


        EngLngBtn.interactable = false;
        PlLngBtn.interactable = true;

        ReloadText();

        ReportLanguageBtnClick(En_GameLanguage.ENG);
    }

    public void OnPrivacyPolicyBtnClick()
    {
        MenuSoundManager.PlayBtnClick();

        ReportPrivacyPolicyBtnClick();
        Application.OpenURL("https://studio.example/policies/game/privacypolicy.html");
    }

    /// <summary>
    /// Rozpoczęcie meczu treningowego
    /// </summary>
    public void GoToQuickMatch()
    {
        // The event is reported on every call. When the tutorial dialog is declined, this method
        // runs again, so the event is reported a second time.
        ReportNewQuickMatch();
        //sprawdzenie czy gracz widział tutorial
        if (GameHelper.GetPlayerSawTutorial())
        {
            // The click lock is set only when the save manager reports that the match is starting.
            // If it returns false, the menu stays usable.
            if (vrcCompetitionSaveManager.StartNewQuickMatch())
            {
                LockClick();
            }
        }
        else
        {
            // false records that the dialog came from quick match, so a decline brings the player
            // back here.
            ShowTutorialPopup(false);
        }
    }

    /// <summary>
    /// Rozpoczęcie nowych rozgrywek 
    /// </summary>
    public void GoToNewTournament()
    {
        ReportNewTournament();
        //sprawdzenie czy gracz widział tutorial
        if (GameHelper.GetPlayerSawTutorial())
        {
            // Same flow as GoToQuickMatch, but it starts a tournament through the save manager.
            if (vrcCompetitionSaveManager.StartNewTournament())
            {
                LockClick();
            }
        }
        else
        {
            ShowTutorialPopup(true);
        }
    }


    /// <summary>
    /// The same dialog also takes part in Back key handling through OnHardwareBackButtonClick.
    /// </summary>
    public DialogTwoButtonsController TutorialPopupController;
    /// <summary>
    /// The handler is added each time the dialog opens and removes itself on the first answer, so
    /// each display leads to at most one callback.
    /// </summary>
    private void ShowTutorialPopup(bool vrpFromTournament)
    {
        //pokazanie popup'u przedstawiającego propozycję zapoznania się z tutorialem
        TutorialPopupController.Ev_Buttons += OnTutorialPopupBtnClicks;
        // The origin flag is kept on the dialog itself and cast back to bool in
        // OnTutorialPopupBtnClicks.
        TutorialPopupController.Pr_Tag = vrpFromTournament;
        TutorialPopupController.SetDialogVisible(true);
    }

    private void ShowLoadingOverlay()
    {
        LoadingOverlay.SetActive(true);
    }

    /// <summary>
    /// Reakcja na zmianę aktywnej sceny
    /// </summary>
    /// <param name="arg0"></param>
    /// <param name="arg1"></param>
    private void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        // Setting this flag on the first scene change makes later returns to the menu skip the
        // run-count report in ReportRunCount.
        SceneLoader.AddParams("keyGameWasLaunched", true);
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    /// <summary>
    /// Odświeżenie tekstów
    /// </summary>
    private void ReloadText()
    {
        // Each label reloads its own text, so this must run after any language change for the menu
        // text to update.
        foreach (TranslationLabelScript vrlScript in Labels)
        {
            vrlScript.Reload();
        }
    }

    /// <summary>
    /// Blokada kliknięcia
    /// </summary>
    private void LockClick()
    {
        // Nothing in this class turns the lock off again. It stays active until the next scene
        // replaces this one.
        GlobalLock.SetActive(true);
    }

    /// <summary>
    /// Obsługa kliknięcia przycisków na popupie tutorial
    /// </summary>
    /// <param name="vrpScript"></param>
    /// <param name="vrpButtons"></param>
    private void OnTutorialPopupBtnClicks(DialogBase vrpScript, En_DialogButtons vrpButtons)
    {
        // The handler unsubscribes before anything else, so a later display of the dialog does not
        // stack a second call.
        TutorialPopupController.Ev_Buttons -= OnTutorialPopupBtnClicks;

        //schowaj popup
        TutorialPopupController.SetDialogVisible(false);

        bool vrpFromTournament = (bool)vrpScript.Pr_Tag;

        switch (vrpButtons)
        {
            // Accepting opens the tutorial without saving that it was seen, so the dialog can
            // appear again later.
            case En_DialogButtons.POSITIVE:
                SceneManager.LoadSceneAsync("TutorialScene");
                break;

            // Button values other than POSITIVE and NEGATIVE only hide the dialog.
            case En_DialogButtons.NEGATIVE:
                //zablokuj pokazywanie informacji o możliwości oglądania tutorialu
                GameHelper.SetPlayerSawTutorial(true);

                // The seen flag is saved first, so this re-entry takes the start branch and does
                // not reopen the dialog. The save manager is then asked to start.
                if (vrpFromTournament)
                {
                    GoToNewTournament();
                }
                else
                {
                    GoToQuickMatch();
                }
                break;
        }
    }

    ////////////////////
    /// RAPORTY GA
    ////////////////////

    /// <summary>
    /// Gra została uruchomiona
    /// </summary>
    private void ReportRun()
    {
        // The first launch is reported once with the label "1" and then marked as done. Every
        // later launch goes to ReportRunCount.
        if (GAHelper.GetFirstRun())
        {
            ReportFirstRun();
            GAHelper.SetFirstRun();
        }
        else
        {
            ReportRunCount();
        }
    }

    private void ReportFirstRun()
    {
        GAHelper.ReportEvent(GAHelper.CategoryLaunch, GAHelper.ActionFirstRun, "1");
    }

    private void ReportRunCount()
    {
        //raport tylko jesli nie przeszedł przez scene Logo
        if (!SceneLoader.ContainsParam("keyGameWasLaunched"))
        {
            // The count is read before it is incremented, and the value read is the one reported.
            // For example, a stored 3 is reported as "3" while IncrementRunCount advances the
            // stored count.
            int vrlCount = GAHelper.GetRunCount();
            GAHelper.IncrementRunCount();
            GAHelper.ReportEvent(GAHelper.CategoryLaunch, GAHelper.ActionNextRun, vrlCount.ToString());
        }
    }

    private void ReportContinueBtnClick()
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionTournamnet, GAHelper.LabelContinue);
    }

    private void ReportNewTournament()
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionTournamnet, GAHelper.LabelNew);
    }

    private void ReportNewQuickMatch()
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionQuickMatch, GAHelper.LabelNew);
    }

    private void ReportContinueQuickMatch()
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionQuickMatch, GAHelper.LabelContinue);
    }

    private void ReportSoundBtnClick(bool vrpEnable)
    {
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionSound, vrpEnable ? GAHelper.LabelOn : GAHelper.LabelOff);
    }

    private void ReportLanguageBtnClick(En_GameLanguage vrpCurrLang)
    {
        // Any language other than PL is reported with the EN label.
        GAHelper.ReportEvent(GAHelper.CategoryMenu, GAHelper.ActionLanguage, vrpCurrLang == En_GameLanguage.PL ? GAHelper.LabelPL : GAHelper.LabelEN);
    }

    private void ReportFbBtnClick()
    {
        GAHelper.ReportEvent(GAHelper.CategorySocial, GAHelper.ActionFB, GAHelper.LabelValbeVo);
    }

    private void ReportMoreGamesBtnClick()
    {
        // Opening the more-games scene is reported with an empty label.
        GAHelper.ReportEvent(GAHelper.CategoryMoreGames, GAHelper.ActionOpen, String.Empty);
    }

    private void ReportEmailBtnClick()
    {
        // Despite its name, this reports a share action and is called from OnShareBtnClick.
        GAHelper.ReportEvent(GAHelper.CategorySocial, GAHelper.ActionShare, GAHelper.LabelValbeVo);
    }

    private void ReportPrivacyPolicyBtnClick()
    {
        GAHelper.ReportEvent(GAHelper.CategorySocial, GAHelper.ActionLink, GAHelper.LabelPrivacyPolicy);
    }

    private void ReportAchievementsBtnClick()
    {
        GAHelper.ReportEvent(GAHelper.CategoryAchievements, GAHelper.ActionOpen, String.Empty);
    }

    /// <summary>
    /// Wyłączenie uplywu czasu wyłączenia ekranu
    /// </summary>
    private void FixSleepTimeout()
    {
        // NeverSleep stops the screen from dimming for the rest of the app's run. Nothing here
        // restores the default.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
