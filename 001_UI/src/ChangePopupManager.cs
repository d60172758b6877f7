/*
 * Shows the substitution popup during a match, either one player swapped for another or a generic
 * multiple-change panel, with the team name in the title. The popup slides down and back up by
 * tweening the LabelY property, which moves PopupRect vertically. The base position and height are
 * captured in Start and captured again once after the canvas-scaled and item-enlarged events, so
 * the animation uses the final layout. The slide only plays after a canvas-scaled event has
 * arrived.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ChangePopupManager : EventsBase
{
    public GameObject SingleChangePanel;
    public GameObject MultiChangePanel;
    public GameObject PopupObj;
    public RectTransform PopupRect;
    public ItemEnlarger ItemEnlarger;

    private float vrcLabelY = 0.0f;
    private float vrcRectHeight;
    private float vrcScreenHeight;
    private float vrcBaseYPos;
    private bool vrcCanvasScaled;

    public Text TopBarTitle;

    public Text PlayerInName;
    public Text PlayerOutName;
    string vrcSingleTitleText;

    public Text MultipleChangeText;

    #region Properties 
    /// <summary>
    /// Animated by name through GoTweenConfig.floatProp("LabelY"), so renaming this property would
    /// silently stop the tween from moving the popup.
    /// </summary>
    public float LabelY
    {
        get
        {
            return vrcLabelY;
        }
        set
        {
            vrcLabelY = value;

            // Only the y coordinate of the local position changes; x and z are preserved.
            Vector3 vrlTransform = PopupRect.transform.localPosition;
            vrlTransform.y = vrcLabelY;

            PopupRect.transform.localPosition = vrlTransform;
        }
    }
    #endregion
    private void Start()
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        SetBaseValues();

        vrcSingleTitleText = vrlTextManager.Get("CHANGE");
        TopBarTitle.text = vrcSingleTitleText;

        MultipleChangeText.text = vrlTextManager.Get("MULTIPLE CHANGE");

        Pr_EventsManager.Ev_ItemEnlarged += OnItemEnlarged;
        Pr_EventsManager.Ev_CanvasScaled += OnCanvasScaled;

        // Subscriptions are made before this call so that an enlargement it triggers is caught by
        // OnItemEnlarged.
        ItemEnlarger.EnlargeIfPossible();
    }

    private void OnCanvasScaled(string vrpIdentifier)
    {
        vrcCanvasScaled = true;
        // Each handler unsubscribes itself, so the base values are recaptured at most once per
        // event.
        Pr_EventsManager.Ev_CanvasScaled -= OnCanvasScaled;
        SetBaseValues();
    }
    private void OnItemEnlarged()
    {
        Pr_EventsManager.Ev_ItemEnlarged -= OnItemEnlarged;
        SetBaseValues();
    }

    // SetBaseValues required so we can set the default value first time when PopupRect is enabled and the rect hasn't been set yet
    void SetBaseValues()
    {
        vrcRectHeight = PopupRect.rect.height;
        vrcScreenHeight = Screen.height;
        vrcBaseYPos = PopupRect.transform.localPosition.y;
        SetDefault();
    }

    void SetDefault()
    {
        LabelY = vrcBaseYPos;
    }
    public int OutlineY = 15;

    public void ShowSingleChange(string vrpPlayerInName, string vrpPlayerOutName, string vrpTeamName)
    {
        PlayerInName.text = vrpPlayerInName;
        PlayerOutName.text = vrpPlayerOutName;

        this.gameObject.SetActive(true);
        PopupObj.SetActive(true);
        SingleChangePanel.SetActive(true);
        MultiChangePanel.SetActive(false);
        // vrpTeamName must be non-null here, since ToUpper is called on it unconditionally.
        TopBarTitle.text = vrcSingleTitleText + " - " + vrpTeamName.ToUpper();
        StartAnimationPopup();
    }
    public void ShowMultipleChange(string vrpTeamName = "")
    {
        this.gameObject.SetActive(true);
        PopupObj.SetActive(true);
        SingleChangePanel.SetActive(false);
        MultiChangePanel.SetActive(true);
        if (!string.IsNullOrEmpty(vrpTeamName))
        {
            TopBarTitle.text = vrcSingleTitleText + " - " +vrpTeamName.ToUpper();
        }
        else
        {
            TopBarTitle.text = vrcSingleTitleText;
        }
        
        StartAnimationPopup();
    }

    void StartAnimationPopup()
    {
        //Animate forwards and reverse
        if (vrcCanvasScaled)
        {
            // Resetting to the base position first makes repeated popups start from the same
            // place.
            SetDefault();
            // Example: base y 0, rect height 200 and OutlineY 15 give a target of -215, reached
            // linearly in 0.6 s. The reverse tween starts at 1.6 s, so the popup holds for 1.0 s,
            // returns in 0.3 s and is deactivated at about 1.9 s.
            var forwardTween = new GoTween(this, 0.6f, new GoTweenConfig().floatProp("LabelY", vrcBaseYPos - vrcRectHeight - OutlineY).setEaseType(GoEaseType.Linear));
            var reverseTween = new GoTween(this, 0.3f, new GoTweenConfig().floatProp("LabelY", vrcBaseYPos).setEaseType(GoEaseType.QuadInOut).onComplete(
                (tween) =>
                {
                    PopupObj.SetActive(false);
                }
            ));

            var flow = new GoTweenFlow();
            flow.insert(0f, forwardTween);
            flow.insert(1.6f, reverseTween);
            flow.play();
        }
    }
}
