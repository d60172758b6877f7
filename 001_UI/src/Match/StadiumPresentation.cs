/*
 * Controls the stadium intro before play. In multiplayer, it only wires the skip button.
 * Otherwise, a match not yet started shows the skip button and passes 12 as the delay for the
 * ready events, and an already started match publishes them at once.
 */
using Core;
using Core.Attributes;
using Match.InGameEvents;
using Saveable;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace Match
{
    public class StadiumPresentation : CoreBehaviour
    {
        [SerializeField]
        private GameObject _buttonSkip;
        [SerializeField]
        private bool _isMultiplayer;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        private void Start()
        {
            _buttonSkip.GetComponent<Button>().onClick.AddListener(OnSkipButtonClick);

            if (_isMultiplayer)
            {
                return;
            }
            if (!_gameSaveManager.CurrentGame.Value.MatchStarted)
            {
                _buttonSkip.SetActive(true);
                StartCoroutine(InvokeWithDelayCoroutine(() => InvokeGameIsReadyEvent(true), 12f));
            }
            else
            {
                InvokeGameIsReadyEvent(false);
            }
        }

        private void OnSkipButtonClick()
        {
            Publish(new ButtonClickEvent(true));
            // Stopping all coroutines cancels the pending delayed call, so the ready events are
            // not published twice.
            StopAllCoroutines();
            InvokeGameIsReadyEvent(true);
        }

        private void InvokeGameIsReadyEvent(bool withDelay)
        {
            _buttonSkip.SetActive(false);
            Publish(new CameraIsReadyEvent());
            // CameraIsReadyEvent always goes out first. With the delay flag, GameIsReadyEvent
            // follows after a delay of 1; without it, it is published in the same call.
            if (withDelay)
            {
                StartCoroutine(InvokeWithDelayCoroutine(() => Publish(new GameIsReadyEvent()), 1f));
            }
            else
            {
                Publish(new GameIsReadyEvent());
            }
        }
    }
}
