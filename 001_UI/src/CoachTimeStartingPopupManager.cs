/*
 * Shows a popup that slides into view when a team's coach time starts, with the team flag, the
 * team name and a localized title, then slides back and hides itself. Start captures the popup's
 * resting height and y position and subscribes to three events. The canvas-scaled and
 * item-enlarged handlers each unsubscribe after their first call and capture those values again,
 * because the layout may have changed. No popup is shown until the canvas-scaled event has
 * arrived. The slide is a GoTween flow that animates the LabelY property by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoachTimeStartingPopupManager : EventsBase {

	public GameObject PopUpObj;
	public Text PopupText;
	public Image TeamFlag;
	public Text TitleBar;
    public RectTransform PopupRect;
    public ItemEnlarger ItemEnlarger;

    /// <summary>
    /// Extra distance, beyond the popup's own height, that the popup travels when sliding in.
    /// </summary>
    public int OutlineY = 15;

    /// <summary>
    /// The tweens drive this property through the string "LabelY", so renaming it breaks the
    /// animation. The setter changes only the local y of PopupRect and keeps x and z.
    /// </summary>
    public float LabelY
    {
        get { return vrcLabelY; }
        set
        {
            vrcLabelY = value;
            Vector3 vrlPos = PopupRect.transform.localPosition;
            vrlPos.y = vrcLabelY;
            PopupRect.transform.localPosition = vrlPos;
        }
    }

    #region NATIVE MONOBEHAVIOUR
    // Use this for initialization
    void Start()
    {
        SetBaseValue();
        Pr_EventsManager.Ev_TeamCoachTimeStarted += OnTeamTrainerTimeStarted;
        Pr_EventsManager.Ev_ItemEnlarged += OnItemEnlarged;
        Pr_EventsManager.Ev_CanvasScaled += OnCanvasScaled;

        ItemEnlarger.EnlargeIfPossible();
    }

    private void OnCanvasScaled(string vrpIdentifier)
    {
        vrcCanvasScaled = true;
        // Unsubscribing makes only the first canvas scaling capture the base values again; later
        // scalings leave them as they are.
        Pr_EventsManager.Ev_CanvasScaled -= OnCanvasScaled;

        SetBaseValue();
    }

    private void OnItemEnlarged()
    {
        Pr_EventsManager.Ev_ItemEnlarged -= OnItemEnlarged;
        SetBaseValue();
    }

    private void SetBaseValue()
    {
        // Reads the current layout as the resting state, then snaps the popup back to that base y
        // through SetDefault.
        vrcRectHeight = PopupRect.rect.height;
        vrcScreenHeight = Screen.height;
        vrcBaseYPos = PopupRect.transform.localPosition.y;
        SetDefault();
    }


    void OnTeamTrainerTimeStarted(TeamScript vrpTeamTrainerTime)
    {
        ShowTrainerTimePopup(vrpTeamTrainerTime);
    }

    #endregion

    #region MY FUNC
    //label y
    private float vrcLabelY;

    //scale
    private float vrcScaleY;
    private float vrcScaleX;

    //heights
    private float vrcRectHeight;
    private float vrcScreenHeight;

    //pos
    private float vrcBaseYPos;

    private bool vrcCanvasScaled = false;
    #endregion

    #region MY FUNCS
    void SetDefault()
    {
        LabelY = vrcBaseYPos;
    }

    void ShowTrainerTimePopup(TeamScript vrpTeamTrainerTime)
    {
        // Before the canvas has scaled, the captured height and position may be stale, so the
        // event is ignored and no popup appears.
        if (!vrcCanvasScaled)
        {
            return;
        }

        TeamInfoScript vrlTeamInfo = vrpTeamTrainerTime.Pr_TeamInfo.Pr_Team;

        // Resets to the base y before building a new flow, so each show starts from the resting
        // position.
        SetDefault();
		PopUpObj.SetActive(true);

        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamInfo.Pr_FlagFileName));
        PopupText.text = vrlTeamInfo.GetTeamNameForCurrentLanguage().ToUpper();
        TitleBar.text = vrlTextManager.Get("COACH_TIME_STARTING_DIALOG_TITLE").ToUpper();

        //transform
        GoTween vrlInTween = new GoTween(this, 0.5f, new GoTweenConfig().floatProp("LabelY", vrcBaseYPos - vrcRectHeight - OutlineY).setEaseType(GoEaseType.SineIn));

        GoTween vrlOutTween = new GoTween(this, 0.3f, new GoTweenConfig().floatProp("LabelY", vrcBaseYPos).setEaseType(GoEaseType.SineOut)
            .onComplete((vrpTween) =>
            {
                PopUpObj.SetActive(false);
            }));

        // Timeline: the in tween runs for 0.5 s towards base − height − OutlineY, and the out
        // tween starts at 2.2 s and returns to base over 0.3 s, then hides the object. For
        // example, with base 0, height 100 and OutlineY 15, the popup moves to −115, stays there
        // from 0.5 s to 2.2 s, and is gone at 2.5 s.
        GoTweenFlow vrlTweenFlow = new GoTweenFlow();

        vrlTweenFlow.insert(0, vrlInTween);
        vrlTweenFlow.insert(2.2f, vrlOutTween);

        vrlTweenFlow.play();
    }

    public void HidePointPopup()
    {
        PopUpObj.SetActive(false);
    }
    #endregion
}
