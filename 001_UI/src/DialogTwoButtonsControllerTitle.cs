/*
 * Adds a translated, upper-cased title to the two-button dialog. Init and refresh call the base
 * first, so both button labels are set before the title, and the stored title label is
 * re-translated on each showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTwoButtonsControllerTitle : DialogTwoButtonsController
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
        this.DialogTitleTranslation = vrpText;
        if (DialogTitle != null) DialogTitle.text = vrpText;
    }
}
