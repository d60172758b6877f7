using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.RemoteConfig;
using Firebase.Messaging;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CMSMsgManager : MonoBehaviour
{
    [SerializeField]
    private bool ShowDebug;

    #region PUBLIC_FIELDS

    const string KEY_FORCE_UPDATE = "update_force";
    const string KEY_NORMAL_UPDATE = "update_normal";
    const string KEY_INSTALL_PROMO = "install_promo";
    const string KEY_AD_ENABLED = "new_ad_enabled";
    const string KEY_AD_IMG_URL = "ad_img_url";
    const string KEY_AD_URL = "ad_url";


    const string DB_URL = "https://game-cms.example/";
    const string REF_UPDATE = "updates";
    const string REF_BONUS = "bonus";
    const string CHILD_NORMAL = "normal";
    const string CHILD_FORCE = "force";
    const string CHILD_TITLE = "title";
    const string CHILD_MSG = "msg";
    const string CHILD_BTN_TEXT = "btn_text";
    const string CHILD_BUTTON1_TEXT = "button1_text";
    const string CHILD_BUTTON1_ACTION = "button1_action";
    const string CHILD_BUTTON1_EXTRA_IOS = "button1_extra_ios";
    const string CHILD_BUTTON1_EXTRA_ANDROID = "button1_extra_android";
    const string CHILD_BUTTON2_TEXT = "button2_text";
    const string CHILD_BUTTON2_ACTION = "button2_action";
    const string CHILD_BUTTON2_EXTRA_IOS = "button2_extra_ios";
    const string CHILD_BUTTON2_EXTRA_ANDROID = "button2_extra_android";

    const string ACTION_OPEN_URL = "open_url";
    const string ACTION_OPEN_SCENE = "open_scene";
    const string ACTION_CANCEL = "cancel";
    const string ACTION_CLOSE = "close";


    public DialogTwoButtonsControllerTitle CmsMsgPopup2ButtonsController;
    public DialogButtonOkTitle CmsMsgPopup1ButtonController;

    string vrcPositiveBtnAction = string.Empty;
    string vrcPositiveBtnExtra = string.Empty;
    string vrcNegativeBtnAction = string.Empty;
    string vrcNegativeBtnExtra = string.Empty;

    public DialogButtonOkStarsTitle BonusPopupController;
    public Canvas LogCanvas;
    public Text LogText;

    #endregion



    #region NO_PUBLIC_FIELDS


    DependencyStatus vrcDependencyStatus = DependencyStatus.UnavailableOther;
    bool vrcForceUpdate;    //Block close popup if true;
    bool vrcSceneLoaded;
    bool vrcBonusHandlerAdded;

    #endregion
    #region INTERNAL_METHODS
    void OnApplicationPause(bool vrpPause)
    {
        if (!vrpPause && vrcSceneLoaded)
            InitFirebase();
    }

    void Awake()
    {
        ShowDebug &= Debug.isDebugBuild;
        vrcSceneLoaded = true;
        //Check if came from launch scene --> if yes not init remote config and fetch data oncemore
        if (!SceneLoader.ContainsParam("keyGameWasLaunched"))
        {
            LogCanvas.gameObject.SetActive(ShowDebug);
            InitFirebase();
        }

    }

    public bool OnHardwareBackBtnClick()
    {
        if (CmsMsgPopup2ButtonsController.IsVisible())
        {
            if(!vrcForceUpdate)
            {
                MenuSoundManager.PlayBtnClick();
                CmsMsgPopup2ButtonsController.OnHardwareBackButtonClick();
            }  
            return true;
        }
        else if (CmsMsgPopup1ButtonController.IsVisible())
        {
            if (!vrcForceUpdate)
            {
                CmsMsgPopup1ButtonController.OnHardwareBackButtonClick();
                MenuSoundManager.PlayBtnClick();
            }
                
            return true;
        }
        else if (BonusPopupController.OnHardwareBackButtonClick())
        {
            OnConfirmBonusBtnClick();
            return true;
        }

        return false;
    }

    void InitFirebase()
    {
        vrcDependencyStatus = FirebaseApp.CheckDependencies();
        if (vrcDependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                vrcDependencyStatus = FirebaseApp.CheckDependencies();
                if (vrcDependencyStatus == DependencyStatus.Available)
                {
                    InitFirebaseRemoteConfig();
                    FetchData();
                    InitFirebaseDB();
                }
                else
                {
                    if(ShowDebug && Debug.isDebugBuild)
                    {
                        LogText.text += "Could not resolve all Firebase dependencies: " + vrcDependencyStatus + "\n";
                        Debug.LogError("Could not resolve all Firebase dependencies: " + vrcDependencyStatus);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            InitFirebaseRemoteConfig();
            FetchData();
            InitFirebaseDB();
        }

    }

    void InitFirebaseDB()
    {
        var app = FirebaseApp.DefaultInstance;
        app.Options.DatabaseUrl = new Uri(DB_URL);
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
        if (ShowDebug)
            Debug.Log("Firebase INITED INTERNALL");
    }

    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Firebase Received Registration Token: " + token.Token);
        }

    }

    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        if (ShowDebug)
        {
            Firebase.Messaging.FirebaseNotification notification = e.Message.Notification;
            if (notification != null)
            {
            }
            if (e.Message.From.Length > 0 && e.Message.Data.Count > 0)
            {
                foreach (KeyValuePair<string, string> iter in
                    e.Message.Data)
                {
                }
            }
        }
    }

    void InitFirebaseRemoteConfig()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add(KEY_NORMAL_UPDATE, 0);
        defaults.Add(KEY_FORCE_UPDATE, 0);
        defaults.Add(KEY_INSTALL_PROMO, 0);
        defaults.Add(KEY_AD_ENABLED, false);
        defaults.Add(KEY_AD_URL, string.Empty);
        defaults.Add(KEY_AD_IMG_URL, string.Empty);
        FirebaseRemoteConfig.SetDefaults(defaults);
    }

    void FetchData()
    {
        System.TimeSpan cacheTime = ShowDebug ? System.TimeSpan.Zero : new System.TimeSpan(0, 12, 0);
        var fetchTask = FirebaseRemoteConfig.FetchAsync(cacheTime);
        fetchTask.ContinueWith(OnFetchDataComplete, TaskScheduler.FromCurrentSynchronizationContext());
    }

    void OnFetchDataComplete(Task vrpFetchTask)
    {
    
        if (vrpFetchTask.IsCanceled)
        {
            if (ShowDebug && Debug.isDebugBuild)
            {
                LogText.text += "Fetch canceled. " + vrcDependencyStatus + "\n";
                Debug.Log("Fetch canceled.");
            }
        }
        else if (vrpFetchTask.IsFaulted)
        {
            if (ShowDebug && Debug.isDebugBuild)
            {
                LogText.text += "Fetch encountered an error.\n";
                Debug.Log("Fetch encountered an error.");
            }
        }
        else if (vrpFetchTask.IsCompleted)
        {
            if (ShowDebug && Debug.isDebugBuild)
            {
                LogText.text += "Fetch completed successfully!.\n";
                Debug.Log("Fetch completed successfully!");
            }
        }

        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
            FirebaseRemoteConfig.ActivateFetched();
            if (ShowDebug && Debug.isDebugBuild)
            {
                LogText.text += string.Format("Remote data loaded and ready (last fetch time {0}).",
                    info.FetchTime) + "\n";
                Debug.Log(string.Format("Remote data loaded and ready (last fetch time {0}).",
                                info.FetchTime));
            }


            CheckIfRequireShowUpdate();
            CheckIfRequireShowBonusPopup();
            CheckIfRequireShowAdBanner();
            break;

            case LastFetchStatus.Failure:
            switch (info.LastFetchFailureReason)
            {
                case Firebase.RemoteConfig.FetchFailureReason.Error:
                if (ShowDebug && Debug.isDebugBuild)
                {
                    LogText.text += "Fetch failed for unknown reason\n";
                    Debug.Log("Fetch failed for unknown reason");
                }

                break;
                case Firebase.RemoteConfig.FetchFailureReason.Throttled:
                if (ShowDebug && Debug.isDebugBuild)
                {
                    LogText.text += "Fetch throttled until " + info.ThrottledEndTime + "\n";
                    Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                }

                break;
            }
            break;
            case LastFetchStatus.Pending:
            if (ShowDebug && Debug.isDebugBuild)
            {
                LogText.text += "Latest Fetch call still pending." + info.ThrottledEndTime + "\n";
                Debug.Log("Latest Fetch call still pending.");
            }

            break;
        }
    
    }

    void CheckIfRequireShowUpdate()
    {
        int vrcRCForceValue = (int)FirebaseRemoteConfig.GetValue(KEY_FORCE_UPDATE).LongValue;
        int vrcRCNormalValue = (int)FirebaseRemoteConfig.GetValue(KEY_NORMAL_UPDATE).LongValue;

        int vrcCurrVersion = GetCurrentVersionCode();
        string vrcLang = GameHelper.GetGameLanguage() == 0 ? "pl" : "en";
        if (ShowDebug)
        {
            LogText.text += "FORCE UPDATE : " + vrcRCForceValue + " NORMAL UPDATE : " + vrcRCNormalValue + " CURRENT : " + vrcCurrVersion + "\n";
            Debug.Log("FORCE UPDATE : " + vrcRCForceValue + " NORMAL UPDATE : " + vrcRCNormalValue + " CURRENT : " + vrcCurrVersion);
        }

        var vrDbInstance = FirebaseDatabase.DefaultInstance;
        if (vrcRCForceValue >= vrcCurrVersion)
        {

            vrDbInstance.GetReference(REF_UPDATE).Child(CHILD_FORCE).Child(vrcLang).ValueChanged += OnDBForceUpdateValueChanged;  //QUERY START
        }
        else if (vrcRCNormalValue >= vrcCurrVersion)
        {
            vrDbInstance.GetReference(REF_UPDATE).Child(CHILD_NORMAL).Child(vrcLang).ValueChanged += OnDBNormalUpdateValueChanged;  //QUERY START
        }
    }

    void OnDBForceUpdateValueChanged(object sender, ValueChangedEventArgs e)
    {
        var vrDbInstance = FirebaseDatabase.DefaultInstance;
        string vrcLang = GameHelper.GetGameLanguage() == 0 ? "pl" : "en";
        vrDbInstance.GetReference(REF_UPDATE).Child(CHILD_FORCE).Child(vrcLang).ValueChanged -= OnDBForceUpdateValueChanged;
        if (e.DatabaseError != null)
        {
            if (ShowDebug)
            {
                LogText.text += "Firebase DB value changed err : " + e.DatabaseError.Message + "\n";
                Debug.Log("Firebase DB value changed err : " + e.DatabaseError.Message);
            }

        }
        else
        {
            ShowCmsMsgPopup(e.Snapshot, true);
        }

    }

    void OnDBNormalUpdateValueChanged(object sender, ValueChangedEventArgs e)
    {
        var vrDbInstance = FirebaseDatabase.DefaultInstance;
        string vrcLang = GameHelper.GetGameLanguage() == 0 ? "pl" : "en";
        vrDbInstance.GetReference(REF_UPDATE).Child(CHILD_NORMAL).Child(vrcLang).ValueChanged -= OnDBNormalUpdateValueChanged;
        if (e.DatabaseError != null)
        {
            if (ShowDebug)
            {
                LogText.text += "Firebase DB value changed err : " + e.DatabaseError.Message + "\n";
                Debug.Log("Firebase DB value changed err : " + e.DatabaseError.Message);
            }

        }
        else
        {
            ShowCmsMsgPopup(e.Snapshot, false);
        }
    }


    void ShowCmsMsgPopup(DataSnapshot vrpSnapshot, bool vrpForce)
    {
        vrcForceUpdate = vrpForce;
        string vrcTitle = vrpSnapshot.Child(CHILD_TITLE).Value.ToString();
        string vrcMsg = vrpSnapshot.Child(CHILD_MSG).Value.ToString();
        string vrcButton1Text = vrpSnapshot.Child(CHILD_BUTTON1_TEXT).Value.ToString();
        string vrcButton1Action = vrpSnapshot.Child(CHILD_BUTTON1_ACTION).Value.ToString();
        string vrcButton1Extra = string.Empty;
#if UNITY_IPHONE
        vrcButton1Extra = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON1_EXTRA_IOS).Value); 
#else
        vrcButton1Extra = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON1_EXTRA_ANDROID).Value);
#endif

        string vrcButton2Text = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON2_TEXT).Value);
        string vrcButton2Action = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON2_ACTION).Value);
        string vrcButton2Extra = string.Empty;
#if UNITY_IPHONE
        vrcButton2Extra = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON2_EXTRA_IOS).Value);
#else
        vrcButton2Extra = Convert.ToString(vrpSnapshot.Child(CHILD_BUTTON2_EXTRA_ANDROID).Value);
#endif


        vrcPositiveBtnExtra = vrcButton1Extra;
        vrcPositiveBtnAction = vrcButton1Action;

        vrcNegativeBtnAction = vrcButton2Action;
        vrcNegativeBtnExtra = vrcButton2Extra;

        if(ShowDebug)
            Debug.Log("FIREBASE CMS MSG : TITLE " + vrcTitle + " MSG : " + vrcMsg + " BUTTON1 TEXT: " + vrcButton1Text + " BUTTON2TEXT: " + vrcButton2Text);

        if (!string.IsNullOrEmpty(vrcButton2Text))
        {
            CmsMsgPopup2ButtonsController.SetTitleText(vrcTitle.ToUpper());
            CmsMsgPopup2ButtonsController.SetContentTranslationText(vrcMsg);
            CmsMsgPopup2ButtonsController.SetPositiveButtonText(vrcButton1Text.ToUpper());
            CmsMsgPopup2ButtonsController.SetNegativeButtonTranslation(vrcButton2Text.ToUpper());
            CmsMsgPopup2ButtonsController.Ev_Buttons -= OnCmsMsgPopupBtnClick;
            CmsMsgPopup2ButtonsController.Ev_Buttons += OnCmsMsgPopupBtnClick;
            CmsMsgPopup2ButtonsController.SetDialogVisible(true);
        }
        else
        {
            CmsMsgPopup1ButtonController.SetTitleText(vrcTitle.ToUpper());
            CmsMsgPopup1ButtonController.SetContentText(vrcMsg);
            CmsMsgPopup1ButtonController.SetButtonOkText(vrcButton1Text.ToUpper());
            CmsMsgPopup1ButtonController.Ev_Buttons -= OnCmsMsgPopupBtnClick;
            CmsMsgPopup1ButtonController.Ev_Buttons += OnCmsMsgPopupBtnClick;
            CmsMsgPopup1ButtonController.SetDialogVisible(true);
        }
    }

    void OnCmsMsgPopupBtnClick(DialogBase vrpScript, En_DialogButtons vrpButtons)
    {
        switch(vrpButtons)
        {
            case En_DialogButtons.CANCELED:
            OnCmsMsgNegativeBtnClick();
            break;
            case En_DialogButtons.POSITIVE:
            OnCmsMsgPositiveBtnClick();
            break;
            case En_DialogButtons.NEGATIVE:
            OnCmsMsgNegativeBtnClick();
            break;
        }
    }

    void OnCmsMsgPositiveBtnClick()
    {
        switch (vrcPositiveBtnAction)
        {
            case ACTION_OPEN_SCENE:
            CmsMsgPopup1ButtonController.SetDialogVisible(false);
            CmsMsgPopup2ButtonsController.SetDialogVisible(false);
            SceneLoader.LoadScene(vrcPositiveBtnExtra);
            break;

            case ACTION_OPEN_URL:
            if (!vrcForceUpdate)
            {
                CmsMsgPopup1ButtonController.SetDialogVisible(false);
                CmsMsgPopup2ButtonsController.SetDialogVisible(false);
            }
            Application.OpenURL(vrcPositiveBtnExtra);
            break;

            case ACTION_CANCEL:

            CmsMsgPopup1ButtonController.SetDialogVisible(false);
            CmsMsgPopup2ButtonsController.SetDialogVisible(false);

            break;

            case ACTION_CLOSE:
            Application.Quit();
            break;
        }
    }

    void OnCmsMsgNegativeBtnClick()
    {
        switch (vrcNegativeBtnAction)
        {
            case ACTION_OPEN_SCENE:
            CmsMsgPopup1ButtonController.SetDialogVisible(false);
            CmsMsgPopup2ButtonsController.SetDialogVisible(false);
            SceneLoader.LoadScene(vrcNegativeBtnExtra);
            break;
            case ACTION_OPEN_URL:
            if (!vrcForceUpdate)
            {
                CmsMsgPopup1ButtonController.SetDialogVisible(false);
                CmsMsgPopup2ButtonsController.SetDialogVisible(false);
            }
            Application.OpenURL(vrcNegativeBtnExtra);
            break;

            case ACTION_CANCEL:
            CmsMsgPopup1ButtonController.SetDialogVisible(false);
            CmsMsgPopup2ButtonsController.SetDialogVisible(false);
            break;

            case ACTION_CLOSE:
            Application.Quit();
            break;
        }
    }

    int GetCurrentVersionCode()
    {
        return CurrentVersion.versionCode;
        
    }

    void CheckIfRequireShowAdBanner()
    {
        bool vrForceNewAd = (bool)FirebaseRemoteConfig.GetValue(KEY_AD_ENABLED).BooleanValue;
        AdsMenuBannerController vrMenuBannerAd = FindObjectOfType<AdsMenuBannerController>();
        if(vrMenuBannerAd != null)
        {
            string vrNewAdImageUrl = FirebaseRemoteConfig.GetValue(KEY_AD_URL).StringValue;
            string vrTitle = FirebaseRemoteConfig.GetValue(KEY_AD_IMG_URL).StringValue;
            if (vrForceNewAd)
            {
                vrMenuBannerAd.Show(vrNewAdImageUrl, vrTitle);
            }
            else
            {
                vrMenuBannerAd.Hide();
            }
        }
    }

    void CheckIfRequireShowBonusPopup()
    {
        int vrcBonusTarget = (int)FirebaseRemoteConfig.GetValue(KEY_INSTALL_PROMO).LongValue;

        string vrcLang = GameHelper.GetGameLanguage() == 0 ? "pl" : "en";
        string vrcPlatform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";

        if (ShowDebug)
        {
            LogText.text += "BONUS : " + vrcBonusTarget.ToString() + "\n";
            Debug.Log("BONUS : " + vrcBonusTarget.ToString());
        }
        

        var vrDbInstance = FirebaseDatabase.DefaultInstance;
        if(vrcBonusTarget != 0 && !GameHelper.GetPlayerGotBonus())
        {
            vrDbInstance.GetReference(REF_BONUS).Child(vrcLang).Child(vrcPlatform).ValueChanged += OnBonusPopupValueChanged;  //QUERY START    
        }

    }

    void OnBonusPopupValueChanged(object sender, ValueChangedEventArgs e)
    {
        var vrDbInstance = FirebaseDatabase.DefaultInstance;
        string vrcLang = GameHelper.GetGameLanguage() == 0 ? "pl" : "en";
        string vrcPlatform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        vrDbInstance.GetReference(REF_BONUS).Child(vrcLang).Child(vrcPlatform).ValueChanged -= OnBonusPopupValueChanged;
        if (e.DatabaseError != null)
        {
            if (ShowDebug)
            {
                LogText.text += "Firebase DB value changed err : " + e.DatabaseError.Message + "\n";
                Debug.Log("Firebase DB value changed err : " + e.DatabaseError.Message);
            }

        }
        else
        {
            ShowBonusPopup(e.Snapshot);
        }
    }

    void ShowBonusPopup(DataSnapshot vrpSnapshot)
    {
        int vrcBonusTarget = (int)FirebaseRemoteConfig.GetValue(KEY_INSTALL_PROMO).LongValue;
        string vrcTitle = vrpSnapshot.Child(CHILD_TITLE).Value.ToString();
        string vrcMsg = vrpSnapshot.Child(CHILD_MSG).Value.ToString();
        string vrcButtonText = vrpSnapshot.Child(CHILD_BTN_TEXT).Value.ToString();

        BonusPopupController.SetStarsValue(vrcBonusTarget.ToString());
        BonusPopupController.SetTitleTranslation(vrcTitle);
        BonusPopupController.SetContentTranslationText(vrcMsg);
        BonusPopupController.SetButtonOkTranslation(vrcButtonText);
        if (!vrcBonusHandlerAdded)
        {
            BonusPopupController.Ev_Buttons += delegate {
                OnConfirmBonusBtnClick();
            };
            vrcBonusHandlerAdded = true;
        }
        BonusPopupController.SetDialogVisible(true);
    }

    public void OnConfirmBonusBtnClick()
    {
        GameHelper.SetPlayerGotBonus(true);
        int vrcBonusTarget = (int)FirebaseRemoteConfig.GetValue(KEY_INSTALL_PROMO).LongValue;
        StoreAssets.AddStars(vrcBonusTarget);
        BonusPopupController.SetDialogVisible(false);
    }

    public void OnLogFocusBtnClick()
    {
        LogCanvas.gameObject.SetActive(false);
    }

    #endregion
}
