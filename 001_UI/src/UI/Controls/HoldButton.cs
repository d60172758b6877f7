/*
 * Extends the UI Button with a Pressed flag that Update refreshes each frame from the button's
 * pressed state. PressedStateChanged is raised only when that state flips, so listeners get one
 * call per press and one per release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace UI.Controls
{
    public class HoldButton : Button
    {
        private bool _wasPressed = false;
        public Action<bool> PressedStateChanged;

        public bool Pressed
        {
            get
            {
                return _wasPressed;
            }
            set
            {
                bool invokeEvent = !(_wasPressed == value);

                _wasPressed = value;

                if (invokeEvent)
                {
                    PressedStateChanged?.Invoke(_wasPressed);
                }
            }
        }
        
        public void Update()
        {
            Pressed = IsPressed();
        }
    }
}
