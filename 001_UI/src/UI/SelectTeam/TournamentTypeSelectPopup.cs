/*
 * Popup asking whether a tournament uses a random or a predefined setup. It is shown by publishing
 * ShowTournamentTypeSelectPopupEvent with a callback; the handler stores that callback and reveals
 * the content. The random button reports a Positive result and the predefined button a Negative
 * one, each with an empty message, and then the content is hidden.
 */
using Core;
using Core.Attributes;
using Sounds;
using System;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectTeam
{
    public class ShowTournamentTypeSelectPopupEvent : Core.InternalCommunication.CoreGameEvent
    {
        public ShowTournamentTypeSelectPopupEvent(Action<PopupResult> result)
        {
            Result = result;
        }

        public Action<PopupResult> Result { get; }
    }

    public class TournamentTypeSelectPopup : CoreBehaviour
    {
        [SerializeField]
        private GameObject _content;

        [SerializeField]
        private Button _randomButton;

        [SerializeField]
        private Button _predefinedButton;

        private Action<PopupResult> _onResult;

        protected override void OnAwake()
        {
            base.OnAwake();

            _randomButton.onClick.AddListener(OnRandom);
            _predefinedButton.onClick.AddListener(OnPredefined);
        }

        [CoreRegisterEventHandler(typeof(ShowTournamentTypeSelectPopupEvent))]
        private void OnShowTournamentTypeSelectPopupEvent(object sender, EventArgs arg)
        {
            var showSettingsPopupEvent = arg as ShowTournamentTypeSelectPopupEvent;

            // The callback is kept until the next show event replaces it. The buttons invoke it
            // only if it is set.
            _onResult = showSettingsPopupEvent.Result;

            _content.SetActive(true);
        }

        private void OnRandom()
        {
            this.Publish(new ButtonClickEvent());

            _onResult?.Invoke(new PopupResult(PopupResultType.Positive, ""));
            _content.SetActive(false);
        }

        private void OnPredefined()
        {
            this.Publish(new ButtonClickEvent());

            _onResult?.Invoke(new PopupResult(PopupResultType.Negative, ""));
            _content.SetActive(false);
        }
    }
}
