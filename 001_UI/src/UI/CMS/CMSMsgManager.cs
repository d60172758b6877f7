/*
 * Shows remote CMS popups and carries out the actions chosen in them. Two event handlers read
 * fields from the snapshot each event carries: the bonus popup grants stars once answered, and the
 * message popup maps each button to an action string plus a platform-specific extra. Start marks
 * the scene as loaded and starts the social provider, which a resume then starts again.
 */
using System;
using Core;
using BririTor;
using UI.Popups;
using UnityEngine.SceneManagement;
using Core.Attributes;
using Development.Logging;
using Saveable;
using Firebase.RemoteConfig;
using Firebase;
using UnityEngine;

namespace UI.CMS {
    public class CMSMsgManager : CoreBehaviour {
        /// <summary>
        /// install_promo serves both as the PlayerPrefs flag written when the bonus popup is
        /// answered and as the remote config key holding the star amount.
        /// </summary>
        const string KEY_FORCE_UPDATE = "update_force";
        const string KEY_NORMAL_UPDATE = "update_normal";
        const string KEY_INSTALL_PROMO = "install_promo";
        const string KEY_AD_ENABLED = "new_ad_enabled";
        const string KEY_AD_IMG_URL = "ad_img_url";
        const string KEY_AD_URL = "ad_url";

        const string DB_URL = "https://volley-db.example/";
        const string REF_UPDATE = "updates";
        const string REF_BONUS = "bonus";
        const string CHILD_NORMAL = "normal";
        const string CHILD_FORCE = "force";
        const string CHILD_TITLE = "title";
        const string CHILD_MSG = "msg";
        const string CHILD_BTN_TEXT = "btn_text";
        const string  CHILD_BUTTON1_TEXT = "button1_text";
        const string  CHILD_BUTTON1_ACTION = "button1_action";
        const string  CHILD_BUTTON1_EXTRA_IOS = "button1_extra_ios";
        const string  CHILD_BUTTON1_EXTRA_ANDROID = "button1_extra_android";
        const string  CHILD_BUTTON2_TEXT = "button2_text";
        const string  CHILD_BUTTON2_ACTION = "button2_action";
        const string  CHILD_BUTTON2_EXTRA_IOS = "button2_extra_ios";
        const string CHILD_BUTTON2_EXTRA_ANDROID = "button2_extra_android";
 
        /// <summary>
        /// Action values from the snapshot are matched against these exactly; any other string
        /// makes the button do nothing.
        /// </summary>
        private const string ACTION_OPEN_URL="open_url";
        private const string ACTION_OPEN_SCENE="open_scene";
        private const string ACTION_CANCEL="cancel";
        private const string ACTION_CLOSE="close";
        
        private bool _forceUpdate;
        /// <summary>
        /// Set in Start so that a resume before the scene has started does not initialise the
        /// provider.
        /// </summary>
        private bool _sceneLoaded;

        private DependencyStatus _dependencyStatus = DependencyStatus.UnavailableOther;

        [CoreInject]
        private BririTorProvider _socialProvider;
        [CoreInject]
        private StoreAssets _storeAssets;

        /// <summary>
        /// Once the menu's scene has loaded, Firebase and Facebook start: the remote config and the
        /// CMS messages reach this manager from then on.
        /// </summary>
        private void Start() {
            _sceneLoaded = true;
            _socialProvider?.Init();
        }

        /// <summary>
        /// Unity calls this with false when the app comes back to the foreground, so the provider
        /// is initialised again on every resume after Start.
        /// </summary>
        private void OnApplicationPause(bool pause) {
            if (!pause) {
                if (_sceneLoaded) {
                    _socialProvider?.Init();
                }
            }
        }

        [CoreRegisterEventHandler(typeof(ShowCmsBonusPopupEvent), true)]
        void OnShowCmsBonusPopupEvent(object sender, System.EventArgs arg) {
            var eve = arg as ShowCmsBonusPopupEvent;
            // Title, message and button text are read with ToString directly, so these children
            // must hold values.
            var title = eve.SnapShot.Child(CHILD_TITLE).Value.ToString();
            var msg = eve.SnapShot.Child(CHILD_MSG).Value.ToString();
            var ok_btn = eve.SnapShot.Child(CHILD_BTN_TEXT).Value.ToString();

            CoreLogger.Log(this, "Dodać sprytnie obsługę obrazków na popupie żeby wyświetlić te gwiazki", LogLevel.ToDo);
            Publish(new ShowPopupEvent(PopupOptions.Positive, title, msg,
                ok_btn, (result) => {
                    PlayerPrefs.SetInt(KEY_INSTALL_PROMO, 1);
                    // The remote value is read as a long and cast to int when the popup is
                    // answered, not when the event arrives, so it reflects the config at that
                    // moment.
                    var value = (int)FirebaseRemoteConfig.GetValue(KEY_INSTALL_PROMO).LongValue;
                    _storeAssets.AddStars(value, true);
                }));
        }

        [CoreRegisterEventHandler(typeof(ShowCmsMsgPopupEvent), true)]
        void OnShowCmsMsgPopupEvent(object sender, System.EventArgs arg) {
            var eve = arg as ShowCmsMsgPopupEvent;
            _forceUpdate = eve.ForceUpdate;
            var title = eve.SnapShot.Child(CHILD_TITLE).Value.ToString();
            var msg = eve.SnapShot.Child(CHILD_MSG).Value.ToString();
            // Title, message, and button 1 text and action use ToString directly and must be
            // present; the remaining fields go through Convert.ToString, which turns a null value
            // into an empty string.
            var positive_btn = eve.SnapShot.Child(CHILD_BUTTON1_TEXT).Value.ToString();
            var positiveActionString = eve.SnapShot.Child(CHILD_BUTTON1_ACTION).Value.ToString();
            var positiveButtonAdditionalParameter = "";

            // The iOS extra is read on iOS devices, the Android extra on every other platform.
            positiveButtonAdditionalParameter = Convert.ToString(eve.SnapShot.Child(Application.platform == RuntimePlatform.IPhonePlayer ? CHILD_BUTTON1_EXTRA_IOS : CHILD_BUTTON1_EXTRA_ANDROID).Value);

            var negative_btn = Convert.ToString(eve.SnapShot.Child(CHILD_BUTTON2_TEXT).Value);
            var negativeActionString = Convert.ToString(eve.SnapShot.Child(CHILD_BUTTON2_ACTION).Value);
            var negativeButtonAdditionalParameter = "";

            negativeButtonAdditionalParameter = Convert.ToString(eve.SnapShot.Child(Application.platform == RuntimePlatform.IPhonePlayer ? CHILD_BUTTON2_EXTRA_IOS : CHILD_BUTTON2_EXTRA_ANDROID).Value);

            // The two-button popup is used when a negative label exists; without one the
            // message gets a single button.
            if (!String.IsNullOrEmpty(negative_btn)) {
                Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, title,positive_btn.ToUpper(),
                    negative_btn.ToUpper(), msg, (result) => {
                        // Both callbacks route a positive result to button 1's action and a
                        // negative result to button 2's; other result types do nothing.
                        switch (result.ResultType) {
                            case PopupResultType.Positive:
                                OnCmsMsgPositiveBtnClick(positiveActionString, positiveButtonAdditionalParameter);
                                break;
                            case PopupResultType.Negative:
                                OnCmsMsgNegativeBtnClick(negativeActionString, negativeButtonAdditionalParameter);
                                break;
                        }
                    }));
            } else
                Publish(new ShowPopupEvent(PopupOptions.Positive, title, msg,
                    positive_btn.ToUpper(), (result) => {
                        switch (result.ResultType) {
                            case PopupResultType.Positive:
                                OnCmsMsgPositiveBtnClick(positiveActionString, positiveButtonAdditionalParameter);
                                break;
                            case PopupResultType.Negative:
                                OnCmsMsgNegativeBtnClick(negativeActionString, negativeButtonAdditionalParameter);
                                break;
                        }
                    }));
        }

        private void OnCmsMsgPositiveBtnClick(string positiveActionString, string positiveButtonAdditionalParameter) {
            switch (positiveActionString) {
                case ACTION_OPEN_SCENE:
                    // The extra must be the name of a SceneName member; Enum.Parse throws on any
                    // other text.
                    Publish(new SceneChangeEvent((SceneName)Enum.Parse(typeof(SceneName), positiveButtonAdditionalParameter)));
                    break;
                case ACTION_OPEN_URL:
                    // For open_url the extra is the address handed to Application.OpenURL.
                    Application.OpenURL(positiveButtonAdditionalParameter);
                    break;
                case ACTION_CANCEL:
                    break;
                case ACTION_CLOSE :
                    // close quits the application; cancel has no action of its own.
                    Application.Quit();
                    break;
            }
        }
        
        private void OnCmsMsgNegativeBtnClick(string negativeActionString, string negativeAdditionalParameter) {
            // Same dispatch as the positive handler, applied to button 2's action and extra.
            switch (negativeActionString) {
                case ACTION_OPEN_SCENE:
                    Publish(new SceneChangeEvent((SceneName)Enum.Parse(typeof(SceneName), negativeAdditionalParameter)));
                    break;
                case ACTION_OPEN_URL:
                    Application.OpenURL(negativeAdditionalParameter);
                    break;
                case ACTION_CANCEL:
                    break;
                case ACTION_CLOSE :
                    Application.Quit();
                    break;
            }
        }
    }
}
