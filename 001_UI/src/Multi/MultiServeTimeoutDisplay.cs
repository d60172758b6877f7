/*
 * Shows a serve-timeout countdown driven by SetTimeoutCounterEvent. An event with On true starts a
 * 10-second countdown and shows the canvas; On false hides it. Each frame, Update subtracts the
 * frame time and hides the canvas once the time drops below zero.
 */
using System;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using UnityEngine;
using UnityEngine.UI;

namespace Multi
{
    public class SetTimeoutCounterEvent : CoreGameEvent
    {
        public bool On { get; }

        public SetTimeoutCounterEvent(bool activeTimeout)
        {
            On = activeTimeout;
        }
    }

    public class MultiServeTimeoutDisplay : CoreBehaviour
    {
        [SerializeField]
        private Canvas _timeCanvas;
        [SerializeField]
        private Text _timeText;

        private float _timeToTimeout;
        private bool _active;

        private void Update()
        {
            if (!_active) return;

            _timeToTimeout -= Time.deltaTime;

            if (_timeToTimeout < 0)
            {
                Disable();
                return;
            }

            // The remaining time is shown as an unrounded float followed by "..", so the digits
            // change every frame.
            _timeText.text = $"{_timeToTimeout}..";
        }

        private void Disable()
        {
            _active = false;
            _timeCanvas.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(SetTimeoutCounterEvent))]
        private void OnSetTimeoutCounterEvent(object sender, EventArgs arg)
        {
            if ((arg as SetTimeoutCounterEvent).On)
            {
                // A second On event while counting restarts from 10 rather than adding time.
                _timeToTimeout = 10;
                _active = true;
                _timeCanvas.gameObject.SetActive(true);
            } else Disable();
        }
    }
}
