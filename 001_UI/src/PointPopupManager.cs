/*
 * Shows a banner that slides in to name the scoring team and the judge's reason, then slides back.
 * Start records the popup's resting y and subscribes to point, challenge, enlarge and canvas-scale
 * events. No banner appears until the canvas has been scaled once, and each scale or enlarge event
 * re-measures the resting position. After a challenge the banner is hidden, and the next
 * updated-score event shows it once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointPopupManager : EventsBase
{
    /// <summary>
    /// Extra distance, on top of the rect height, that the banner travels when it slides in.
    /// </summary>
    public int OutlineY = 15;

    public GameObject PopUpObj;
    public Text ScoreText;
    public Image ScoreTeamFlag;
    public Text TitleBar;
    public RectTransform PopupRect;
    public ItemEnlarger ItemEnlarger;

    private GameRulesJudge vrcJudge;

    private float vrcLabelY;
    private float vrcScaleY;
    private float vrcScaleX;
    private float vrcRectHeight;
    private float vrcScreenHeight;
    private float vrcBaseYPos;
    /// <summary>
    /// Set by the first CanvasScaled event; until then ShowPointPopup returns at once.
    /// </summary>
    private bool vrcCanvasScaled;

    /// <summary>
    /// The tweens in ShowPointPopup animate this property by the name "LabelY", so the setter moves
    /// the popup on each tween step. Renaming it breaks the animation.
    /// </summary>
    public float LabelY
    {
        get
        { return vrcLabelY; }

        set
        {
            vrcLabelY = value;
            Vector3 pos = PopupRect.transform.localPosition;
            pos.y = vrcLabelY;
            PopupRect.transform.localPosition = pos;
        }
    }

    void Start()
    {
        SetBaseValues();

        Pr_EventsManager.Ev_TeamScoredPoint += OnTeamScoredPoint;
        Pr_EventsManager.Ev_TeamTookChallenge += OnTeamTookChallange;
        Pr_EventsManager.Ev_ItemEnlarged += OnItemEnlarged;
        Pr_EventsManager.Ev_CanvasScaled += OnCanvasScaled;

        vrcJudge = FindObjectOfType<GameRulesJudge>();

        ItemEnlarger.EnlargeIfPossible();
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, then re-measures because the layout has changed.
    /// </summary>
    private void OnCanvasScaled(string vrpIdentifier)
    {
        vrcCanvasScaled = true;

        Pr_EventsManager.Ev_CanvasScaled -= OnCanvasScaled;
        SetBaseValues();
    }

    private void OnItemEnlarged()
    {
        Pr_EventsManager.Ev_ItemEnlarged -= OnItemEnlarged;
        SetBaseValues();
    }

    /// <summary>
    /// Captures the rect height and the resting y, then snaps the popup back to that resting y.
    /// </summary>
    private void SetBaseValues()
    {
        vrcRectHeight = PopupRect.rect.height;
        vrcScreenHeight = Screen.height;
        vrcBaseYPos = PopupRect.transform.localPosition.y;

        SetDefault();
    }

    private void OnTeamTookChallange(TeamScript vrpTeamChallenge, GameRulesChallenge vrpSender)
    {
        // Subscribed only after a challenge, and the handler removes itself after one call, so
        // only the first updated score after each challenge shows the banner.
        Pr_EventsManager.Ev_TeamScoredPointUpdated += OnTeamScoredPointUpdated;

        HidePointPopup();
    }

    private void OnTeamScoredPointUpdated(GameRulesPoints vrpPoints)
    {
        ShowPointPopup(vrpPoints.Pr_PointsInfo.Pr_TeamIdLastScoredPoint, vrpPoints);

        Pr_EventsManager.Ev_TeamScoredPointUpdated -= OnTeamScoredPointUpdated;
    }

    private void OnTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender)
    {
        ShowPointPopup(vrpSender.Pr_PointsInfo.Pr_TeamIdLastScoredPoint, vrpSender);
    }

    private void SetDefault()
    {
        LabelY = vrcBaseYPos;
    }

    /// <summary>
    /// Example: with a resting y of 100, a rect height of 80 and an OutlineY of 15, LabelY eases to
    /// 100 - 80 - 15 = 5 over 0.5 s, holds until 2.2 s, then eases back to 100 by 2.5 s.
    /// </summary>
    private void ShowPointPopup(long vrpLastScoredTeamId, GameRulesPoints vrpGameRulesPoints)
    {
        if (!vrcCanvasScaled)
        {
            return;
        }

        GameRules vrlGameRules = vrpGameRulesPoints.Pr_GameRules;

        SetDefault();

        PopUpObj.SetActive(true);

        TextManager lTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        TeamInfoScript lTeamScript = vrlGameRules.GetTeamViaId(vrpLastScoredTeamId).Pr_TeamInfo.Pr_Team;
        string lTeamName = string.Empty;

        ScoreTeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(lTeamScript.Pr_FlagFileName));
        lTeamName = lTeamScript.GetTeamNameForCurrentLanguage().ToUpper();

        // German places the point word before the team name; other languages put it after.
        if (GameHelper.GetGameLanguage() == En_GameLanguage.DE)
        {
            ScoreText.text = lTextManager.Get("PUNKT") + " " + lTeamName;
        }
        else
        {
            ScoreText.text = lTeamName + " " + lTextManager.Get("PUNKT");
        }

        // The title key comes from the judge's last decision, taking into account whether a
        // challenge was taken.
        string vrlTxtKey = GetTextKeyByDecision(vrcJudge.Pr_JudgeInfo.Pr_LastJudgeDecisiion, vrpGameRulesPoints.Pr_PointsInfo.Pr_ChallengeTaken);

        TitleBar.text = lTextManager.Get(vrlTxtKey).ToUpper();

        GoTween vrlInTween = new GoTween(
            this,
            0.5f,
            new GoTweenConfig()
            .floatProp("LabelY", vrcBaseYPos - vrcRectHeight - OutlineY, false)
            .setEaseType(GoEaseType.SineIn));

        GoTween vrlOutTween = new GoTween(
            this,
            0.3f,
            new GoTweenConfig()
            .floatProp("LabelY", vrcBaseYPos, false)
            .setEaseType(GoEaseType.SineOut)
                .onComplete((AbstractGoTween tween) => { return; }));

        GoTweenFlow vrlFlow = new GoTweenFlow();
        vrlFlow.insert(0, vrlInTween);
        vrlFlow.insert(2.2f, vrlOutTween);
        vrlFlow.play();
    }

    public void HidePointPopup()
    {
        PopUpObj.SetActive(false);
    }

    private string GetTextKeyByDecision(GameRulesJudgeEntry vrpLastJudgeDecision, bool vrpUseAfterChallenge)
    {
        switch (GameRulesJudge.GetJudgeDecision(vrpLastJudgeDecision, vrpUseAfterChallenge))
        {
            case En_JudgeDecisionPointType.JUDGE_DECISION_ANTENNA:
                return "JUDGE_DECISION_ANTENNA";
            case En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA:
                return "JUDGE_DECISION_BLOCK_ANTENNA";
            case En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD:
                return "JUDGE_DECISION_BLOCK_FIELD";
            case En_JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT:
                return "JUDGE_DECISION_BLOCK_OUT";
            case En_JudgeDecisionPointType.JUDGE_DECISION_FIELD:
                return "JUDGE_DECISION_FIELD";
            case En_JudgeDecisionPointType.JUDGE_DECISION_OUT:
                return "JUDGE_DECISION_OUT";
            // Any decision without its own case uses the error key.
            default:
                return "JUDGE_DECISION_ERROR";
        }
    }
}
