/*
 * Adds a translated, upper-cased title to the OK dialog. Init and refresh call the base first, so
 * the OK label is set before the title, and the stored title label is re-translated each time the
 * dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButtonOkTitle : DialogButtonOk
{
    public string DialogTitleTranslation;

    public Text DialogTitle;

    public override void OnDialogInited()
    {
        base.OnDialogInited();
        SetTitleTranslation(DialogTitleTranslation);
    }

    public override void OnDialogRefreshTexts()
    {
        base.OnDialogRefreshTexts();
        SetTitleTranslation(DialogTitleTranslation);
    }

    public void SetTitleTranslation(string vrpTitleTranslation)
    {
        this.DialogTitleTranslation = vrpTitleTranslation;
        SetTitleText(GetTextFromTranslations(vrpTitleTranslation, true));
    }

    public void SetTitleText(string vrpText)
    {
        if (DialogTitle != null) DialogTitle.text = vrpText;
    }
}
