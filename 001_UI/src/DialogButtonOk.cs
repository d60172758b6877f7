/*
 * A one-button dialog whose OK label is translated, upper-cased and reapplied on every showing.
 * Pressing OK goes through the base click path and reports CANCELED.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButtonOk : DialogBase
{
    public string ButtonOKTranslation;
    public Text ButtonOkText;

    public override void OnDialogInited()
    {
        SetButtonOkTranslation(ButtonOKTranslation);
    }

    public void SetButtonOkTranslation(string vrpButtonTranslation)
    {
        this.ButtonOKTranslation = vrpButtonTranslation;
        SetButtonOkText(GetTextFromTranslations(vrpButtonTranslation, true));
    }

    public void SetButtonOkText(string vrpText)
    {
        this.ButtonOKTranslation = vrpText;
        if (ButtonOkText != null) ButtonOkText.text = vrpText;
    }

    public void OnButtonOkClicked()
    {
        // Listeners get CANCELED here; there is no separate OK value.
        OnButtonClicked(En_DialogButtons.CANCELED);
    }

    public override void OnDialogRefreshTexts()
    {
        SetButtonOkTranslation(ButtonOKTranslation);
    }
}
