/*
 * Pairs a view and a view model for a popup with ads, no-ads, academy and background-cancel
 * buttons. ShowExperiencePopupEvent stores the caller's callback, starts listening for the
 * hardware back button and raises OnEnableDisable(true). Every button, and the back button, ends
 * in Finalize. Finalize stops listening, hands a PopupResult to the callback once and raises
 * OnEnableDisable(false). The view links its buttons to the model's private handlers by name, and
 * on Refresh it swaps the ads and no-ads buttons according to the ads manager's availability.
 */
using System;
using Core;
using Core.Attributes;
using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{

    public class ExperiencePopupView : View<ExperiencePopupViewModel>
    {

        /// <summary>
        /// The binding string matches a method name in ExperiencePopupViewModel; renaming either
        /// side breaks the link.
        /// </summary>
        [SerializeField]
        [ButtonBind("OnBackgroundCancelButtonClick")]
        private Button _backgroundCancelButton;

        [SerializeField]
        [ButtonBind("OnAdsButtonClick")]
        private Button _adsButton;

        [SerializeField]
        [ButtonBind("OnNoAdsButtonClick")]
        private Button _noAdsButton;
        
        [SerializeField]
        [ButtonBind("OnAcademyButtonClick")]
        private Button _academyButton;

        /// <summary>
        /// The setter keeps exactly one of the ads and no-ads buttons active.
        /// </summary>
        [PropertyBind]
        private bool _adsAvailable
        {
            set
            {
                _adsButton.gameObject.SetActive(value);
                _noAdsButton.gameObject.SetActive(!value);
            }
            get => false;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Starts hidden until the popup is requested.
            gameObject.SetActive(false);
        }
    }

    [CoreRegister]
    public class ExperiencePopupViewModel : ViewModelBase
    {
        private Action<PopupResult> _resultCallback;

        private readonly Ads.AdsManager _adsManager;

        public ExperiencePopupViewModel(Ads.AdsManager adsManager)
        {
            _adsManager = adsManager;
        }

        /// <summary>
        /// Asked of the ads manager on every read, not cached.
        /// </summary>
        private bool _adsAvailable => _adsManager.IsAvailable();

        public override void Refresh()
        {
            base.Refresh();
            // The lambda names the property whose change is pushed to the view's bound
            // _adsAvailable.
            FireOnPropertyChanged(() => _adsAvailable);
        }

        /// <summary>
        /// Result mapping: background and no-ads give Cancel, ads gives Positive, academy gives
        /// Negative.
        /// </summary>
        private void OnBackgroundCancelButtonClick()
        {
            Finalize(PopupResultType.Cancel);
        }

        private void OnAdsButtonClick()
        {
            Finalize(PopupResultType.Positive);
        }

        private void OnNoAdsButtonClick()
        {
            Finalize(PopupResultType.Cancel);
        }

        private void OnAcademyButtonClick()
        {
            Finalize(PopupResultType.Negative);
        }

        [CoreRegisterEventHandler(typeof(ShowExperiencePopupEvent), false)]
        void OnShowExperiencePopupEvent(object sender, EventArgs arg)
        {
            var evt = arg as ShowExperiencePopupEvent;
            
            // Subscribed only while the popup is open; Finalize removes it.
            Core.InternalCommunication.CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
            
            _resultCallback = evt.Callback;
            OnEnableDisable?.Invoke(true);
        }

        private void Finalize(PopupResultType resultType)
        {
            // Every exit path comes through here, so this is the single place the back-button
            // subscription is removed.
            Core.InternalCommunication.CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
            
            _resultCallback?.Invoke(new PopupResult(resultType));
            // Cleared so that a later Finalize without a new show event calls nobody.
            _resultCallback = null;
            OnEnableDisable?.Invoke(false);
        }

        void OnHardwareBackButtonEvent(object sender, System.EventArgs arg) {
            var evt = arg as HardwareBackButtonEvent;
            evt.Consumed = true;
            // A back press counts as Cancel, the same as tapping the background.
            Finalize(PopupResultType.Cancel);
        }
    }
}
