/*
 * Base class for translated dialogs. Start writes the translated content text, then calls the
 * subclass hook OnDialogInited. Each time the dialog is shown, every text is re-translated and the
 * panel is activated with an immediate layout rebuild. A button click publishes a click-sound
 * event, hides the panel, raises Ev_Buttons, and then destroys the GameObject if
 * DestroyDialogOnExit is set. Subclasses supply the two abstract hooks to set their own labels.
 */
using System;
using Core.DI;
using Core.InternalCommunication;
using Sounds;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class DialogBase : MonoBehaviour
{
    /// <summary>
    /// Translation label. Start, and every call to SetDialogVisible(true), translate it into
    /// ContentText.
    /// </summary>
    public string ContentTranslationText;
    public Text ContentText;
    public GameObject DialogContentPanel;
    public ContentSizeFitter MsgContentSizeFitter;

    public delegate void OnEventDialogButton(DialogBase vrpScript, En_DialogButtons vrpButtons);

    public delegate void OnEventDialogBaseStateChanged(DialogBase vrpScript, bool vrpCreated);

    public delegate void OnTextsRefreshed(DialogBase vrpDialogBase);

    public abstract void OnDialogInited();

    public abstract void OnDialogRefreshTexts();

    /// <summary>
    /// A slot for caller data; this class never reads it.
    /// </summary>
    public object Pr_Tag { get; set; }

    /// <summary>
    /// When true, OnButtonClicked destroys the dialog's GameObject after the button handlers have
    /// run.
    /// </summary>
    public bool DestroyDialogOnExit = true;
    public event OnEventDialogButton Ev_Buttons;

    public event OnEventDialogBaseStateChanged Ev_DialogStateChanged;

    public event OnTextsRefreshed Ev_TextRefreshed;

    /// <summary>
    /// The content text is set before OnDialogInited, so subclass hooks run with the content
    /// already in place.
    /// </summary>
    private void Start()
    {
        SetContentTranslationText(ContentTranslationText);
        OnDialogInited();
    }

    private void RefreshTexts()
    {
        SetContentTranslationText(ContentTranslationText);
        OnDialogRefreshTexts();

        if (Ev_TextRefreshed != null)
        {
            Ev_TextRefreshed(this);
        }
    }

    public void SetContentTranslationText(string vrpContentTranslation)
    {
        this.ContentTranslationText = vrpContentTranslation;
        SetContentText(GetTextFromTranslations(vrpContentTranslation));
    }

    public void SetContentText(string vrpText)
    {
        this.ContentTranslationText = vrpText;
        if (ContentText != null) ContentText.text = vrpText;
    }

    /// <summary>
    /// The game's translator is taken from the Core container, so it must be registered before any
    /// text is set.
    /// </summary>
    public string GetTextFromTranslations(string vrpTranslationLabel, bool vrpUpperCase = false)
    {
        GameTranslator vrpTextManager = God.PrayFor<GameTranslator>();

        string vrpMessage = vrpTextManager.Translate(vrpTranslationLabel);

        if (vrpUpperCase)
        {
            return vrpMessage.ToUpper();
        }

        return vrpMessage;
    }

    public virtual void SetDialogVisible(bool vrpVisible)
    {
        if (vrpVisible)
        {
            // Texts are refreshed before the panel becomes active. The size fitter is then forced
            // and the layout rebuilt immediately, so the panel fits the new text in the same
            // frame.
            RefreshTexts();
            this.DialogContentPanel.SetActive(true);

            if (MsgContentSizeFitter != null)
            {
                MsgContentSizeFitter.enabled = true;
                MsgContentSizeFitter.SetLayoutVertical();
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(DialogContentPanel.GetComponent<RectTransform>());
        }
        else
        {
            this.DialogContentPanel.SetActive(false);
        }
    }

    protected void OnDialogHiddenAfterButtonAction()
    {
        if (DestroyDialogOnExit)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Returns true only when the panel was visible and the back press was consumed. It raises
    /// CANCELED but, unlike OnButtonClicked, never destroys the dialog.
    /// </summary>
    public bool OnHardwareBackButtonClick()
    {
        if (DialogContentPanel.activeInHierarchy)
        {
            SetDialogVisible(false);
            InvokeEventButton(En_DialogButtons.CANCELED);
            return true;
        }
        return false;
    }

    public bool IsVisible()
    {
        return DialogContentPanel.activeInHierarchy;
    }

    public void OnDialogCanceledButttonClicked()
    {
        OnButtonClicked(En_DialogButtons.CANCELED);
    }

    /// <summary>
    /// Listeners are notified after the panel is hidden but before any destroy, so they still see a
    /// live object.
    /// </summary>
    public void OnButtonClicked(En_DialogButtons vrpButton)
    {
        CoreGameEventsManager.Publish(this, new ButtonClickEvent(true));
        SetDialogVisible(false);
        InvokeEventButton(vrpButton);
        OnDialogHiddenAfterButtonAction();
    }

    protected void InvokeEventButton(En_DialogButtons vrpButton)
    {
        if (Ev_Buttons != null)
        {
            Ev_Buttons(this, vrpButton);
        }
    }
}
