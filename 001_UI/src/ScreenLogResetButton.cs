/*
 * Button handler that resets the linked ScreenLogText, and does nothing when none is assigned.
 */
using UnityEngine;

public class ScreenLogResetButton : MonoBehaviour
{
    public ScreenLogText LogText;

    public void OnResetButtonClick()
    {
        if (LogText != null)
        {
            LogText.Reset();
        }
    }
}
