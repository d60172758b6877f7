/*
 * A dialog with positive and negative buttons. Each button's translation label is translated and
 * upper-cased on init and again on every showing. Clicks map to POSITIVE or NEGATIVE through the
 * base click path, which hides the dialog, notifies listeners, and may destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using Rules;

public class DialogTwoButtonsController : DialogBase
{
    /// <summary>
    /// Translation label for the positive button. The text setter below overwrites it with whatever
    /// text it is given.
    /// </summary>
    public string PositveButtonTranslation;
    public string NegativeButtonTranslation;
    public Text ButtonPositiveText;
    public Text ButtonNegativeText;

    public override void OnDialogInited()
    {
        SetPositiveButtonTranslation(PositveButtonTranslation);
        SetNegativeButtonTranslation(NegativeButtonTranslation);
    }

    public void SetPositiveButtonTranslation(string vrpPositiveButtonTranslation)
    {
        this.PositveButtonTranslation = vrpPositiveButtonTranslation;
        SetPositiveButtonText(GetTextFromTranslations(vrpPositiveButtonTranslation, true));
    }

    public void SetNegativeButtonTranslation(string vrpNegativeButtonTranslation)
    {
        this.NegativeButtonTranslation = vrpNegativeButtonTranslation;
        SetNegativeButtonText(GetTextFromTranslations(vrpNegativeButtonTranslation, true));
    }

    public void SetPositiveButtonText(string vrpButtonText)
    {
        this.PositveButtonTranslation = vrpButtonText;
        if (ButtonPositiveText != null) ButtonPositiveText.text = vrpButtonText;
    }

    public void SetNegativeButtonText(string vrpButtonText)
    {
        this.NegativeButtonTranslation = vrpButtonText;
        if (ButtonNegativeText != null) ButtonNegativeText.text = vrpButtonText;
    }

    /// <summary>
    /// Reports NEGATIVE, then hides the dialog and destroys it if DestroyDialogOnExit is set.
    /// </summary>
    public void OnDialogNegativeButtonClicked()
    {
        OnButtonClicked(En_DialogButtons.NEGATIVE);
    }

    public void OnDialogPositiveButtonClicked()
    {
        OnButtonClicked(En_DialogButtons.POSITIVE);
    }

    public override void OnDialogRefreshTexts()
    {
        SetPositiveButtonTranslation(PositveButtonTranslation);
        SetNegativeButtonTranslation(NegativeButtonTranslation);
    }

    /// <summary>
    /// Only WorldChampionship2018 changes anything. Its label is stored and then translated through
    /// the setter, and every other type leaves the current label as it is.
    /// </summary>
    public void SetPositiveButtonTranslationForCompetitionType(CompetitionType vrpCompetitionType)
    {
        switch (vrpCompetitionType)
        {
            case CompetitionType.WorldChampionship2018:
                {
                    PositveButtonTranslation = "OFICJALNY 2018";
                    SetPositiveButtonTranslation(PositveButtonTranslation);
                    break;
                }
        }
    }
}
