/*
 * Adds a stars text to the titled OK dialog. The value is written untranslated, once on init, and
 * is not reapplied when texts refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButtonOkStarsTitle : DialogButtonOkTitle
{
    public string DialogButtonStars;

    public Text DialogButtonStarsText;

    public override void OnDialogInited()
    {
        base.OnDialogInited();
        SetStarsValue(DialogButtonStars);
    }

    public void SetStarsValue(string vrpText)
    {
        if (DialogButtonStarsText != null) DialogButtonStarsText.text = vrpText;
    }
}
