/*
 * Holds the top bar's state: title, help visibility, green button and back behaviour. It replaces
 * that state whenever a ReloadTopBarEvent arrives while the bar is active.
 * SetIsActiveIndicator(true) subscribes to reload and hardware-back events, and
 * SetIsActiveIndicator(false) removes both subscriptions. On-screen and hardware back presses both
 * end in OnBack, which picks a custom action, main-menu navigation or default back navigation.
 * Refresh pushes the four displayed values to the bound view.
 */
using System;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using MVVM;
using Sounds;
using UI.EveryDayPoints;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.Controls
{
    [CoreRegister]
    public class TopBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Every field of this event replaces the bar's previous setting, so omitted optional
        /// arguments reset help to hidden, main-menu back to off and both actions to none.
        /// </summary>
        public class ReloadTopBarEvent : CoreGameEvent
        {
            public string TranslatedTitle { get; }
            public bool BackButtonToMainMenu { get; }
            public bool HelpButtonVisible { get; }
            public Action GreenButtonAction { get; }
            public Action BackButtonCustomAction { get; }

            public ReloadTopBarEvent(string translatedTitle, bool helpButtonVisible = false, bool backButtonToMainMenu = false,
                Action greenButtonAction = null, Action backButtonAction = null)
            {
                TranslatedTitle = translatedTitle;
                HelpButtonVisible = helpButtonVisible;
                BackButtonToMainMenu = backButtonToMainMenu;
                GreenButtonAction = greenButtonAction;
                BackButtonCustomAction = backButtonAction;
            }
        }

        /// <summary>
        /// These four values are the ones Refresh pushes to the view; the two actions below are
        /// kept only for click handling.
        /// </summary>
        private string _title { get; set; }
        private bool _backButtonToMainMenu { get; set; }
        private bool _helpButtonVisible { get; set; }

        private bool _showGreenButton { get; set; }
        private Action _greenButtonAction { get; set; }

        private Action _backButtonCustomAction { get; set; }

        private Button _backButton;

        /// <summary>
        /// Set only by Init. When it is false and neither a custom action nor the main-menu flag is
        /// set, a back press changes no scene.
        /// </summary>
        private bool _enableDefaultBackButtonAction;

        /// <summary>
        /// Reload events never touch this, so the help button keeps opening whichever instruction
        /// type was last assigned.
        /// </summary>
        internal InstructionType TypeOfInstruction;

        internal void Init(bool enableDefaultBackButtonAction, Button backButton)
        {
            _backButton = backButton;
            _enableDefaultBackButtonAction = enableDefaultBackButtonAction;
        }

        internal void OnGreenButtonClick()
        {
            // Does nothing when the last reload supplied no green action.
            _greenButtonAction?.Invoke();
        }

        internal void OnBackClick()
        {
            // Only on-screen presses publish the click event; the hardware-back path calls OnBack
            // directly without it.
            CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
            OnBack();
        }

        private void OnBack()
        {
            // The first match wins: custom action, then main menu, then default Back. For example,
            // a reload with a custom action and backButtonToMainMenu true runs only the custom
            // action.
            if (_backButtonCustomAction != null)
            {
                _backButtonCustomAction();
            }
            else if (_backButtonToMainMenu)
            {
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, true, false));
            }
            else if (_enableDefaultBackButtonAction)
            {
                // Both navigations load in Single mode and differ only in target scene and the
                // first boolean argument.
                CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back, null, null, LoadSceneMode.Single, false, false));
            }
        }

        internal void OnInstructionClick()
        {
            InstructionView.Show(TypeOfInstruction);
        }

        public override void SetIsActiveIndicator(bool value)
        {
            if (value)
            {
                // Subscriptions exist only while active, so an inactive bar neither reconfigures
                // nor reacts to hardware back.
                CoreGameEventsManager.Subscribe<ReloadTopBarEvent>(OnReloadTopBarEvent, false);
                CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent, false);
            }
            else
            {
                CoreGameEventsManager.Unsubscribe<ReloadTopBarEvent>(OnReloadTopBarEvent);
                CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
            }
        }

        private void OnReloadTopBarEvent(object sender, EventArgs arg)
        {
            // The cast relies on this handler being subscribed only to ReloadTopBarEvent; Consumed
            // marks the event as handled.
            ReloadTopBarEvent e = arg as ReloadTopBarEvent;
            e.Consumed = true;

            _title = e.TranslatedTitle;
            _backButtonToMainMenu = e.BackButtonToMainMenu;
            _helpButtonVisible = e.HelpButtonVisible;
            _greenButtonAction = e.GreenButtonAction;
            // Green-button visibility follows from whether an action was supplied, so a reload
            // without one hides it.
            _showGreenButton = e.GreenButtonAction != null;
            _backButtonCustomAction = e.BackButtonCustomAction;

            Refresh();
        }

        private void OnHardwareBackButtonEvent(object sender, EventArgs arg)
        {
            HardwareBackButtonEvent e = arg as HardwareBackButtonEvent;
            // The event is marked consumed before OnBack runs, even when OnBack ends up doing
            // nothing.
            e.Consumed = true;
            OnBack();
        }

        public override void Refresh()
        {
            // Any exception while notifying the view is logged at Error level instead of
            // propagating to the caller.
            try
            {
                FireOnPropertyChanged<string>(() => _title);
                FireOnPropertyChanged<bool>(() => _backButtonToMainMenu);
                FireOnPropertyChanged<bool>(() => _helpButtonVisible);
                FireOnPropertyChanged<bool>(() => _showGreenButton);
            }
            catch (Exception e)
            {
                CoreLogger.Log(this,"Exception occur during refreshing TopBarViewModel. Probably one or more View fields are not assigned. \n" + e,
                    LogLevel.Error);
            }
        }
    }
}
