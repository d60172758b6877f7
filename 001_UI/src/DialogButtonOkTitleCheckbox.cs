/*
 * A titled OK dialog with a checkbox whose state is saved to PlayerPrefs under PreferenceKey each
 * time the dialog is hidden: 1 when checked, 0 otherwise. With CheckIfCanShown set and a stored 1,
 * every visibility request is ignored. The checkbox label is translated and refreshed alongside
 * the title.
 */
using Core.InternalCommunication;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

public class DialogButtonOkTitleCheckbox : DialogButtonOkTitle
{
    public string DialogCheckboxLabelTranslation;

    public Text DialogCheckboxLabel;

    public Toggle DialogCheckbox;

    public string PreferenceKey;

    /// <summary>
    /// Enables the stored-preference check in SetDialogVisible.
    /// </summary>
    public bool CheckIfCanShown;

    public override void OnDialogInited()
    {
        base.OnDialogInited();
        SetCheckboxLabelTranslation(DialogCheckboxLabelTranslation);
    }

    public override void OnDialogRefreshTexts()
    {
        base.OnDialogRefreshTexts();
        SetCheckboxLabelTranslation(DialogCheckboxLabelTranslation);
    }

    public void SetCheckboxLabelTranslation(string vrpLabelTranslation)
    {
        this.DialogCheckboxLabelTranslation = vrpLabelTranslation;
        SetCheckboxLabelText(GetTextFromTranslations(vrpLabelTranslation, true));
    }

    public void SetCheckboxLabelText(string vrpText)
    {
        if (DialogCheckboxLabel != null) DialogCheckboxLabel.text = vrpText;
    }

    public bool IsOn()
    {
        return DialogCheckbox.isOn;
    }

    public override void SetDialogVisible(bool vrpVisible)
    {
        // With a stored 1, the method returns before doing anything: the call is neither shown nor
        // hidden, and the checkbox state is not saved.
        if (!string.IsNullOrEmpty(PreferenceKey) && CheckIfCanShown)
        {
            bool vrpIsChecked = PlayerPrefs.GetInt(PreferenceKey, 0) == 1;
            if (vrpIsChecked)
            {
                return;
            }
        }

        base.SetDialogVisible(vrpVisible);

        // Saving happens only on hide, so the stored value reflects the checkbox as it was when
        // the dialog closed.
        if (!vrpVisible)
        {
            SetPreferenceValue();
        }
    }

    private void SetPreferenceValue()
    {
        // With no key there is nothing to store.
        if (string.IsNullOrEmpty(PreferenceKey))
        {
            return;
        }

        bool vrpIsOn = IsOn();

        PlayerPrefs.SetInt(PreferenceKey, (vrpIsOn ? 1 : 0));
    }

    public void OnCheckboxValueChanged(bool vrpValue)
    {
        // Toggling only publishes the click-sound event; the checkbox value itself is read when
        // the dialog is hidden.
        CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
    }
}
