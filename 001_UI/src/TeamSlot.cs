/*
 * Shows one team in a horizontal scroll snap: its name, flag, and an optional padlock. Every frame
 * the slot clamps its own x scale to 0.45–1, remaps that to 0–1, and blends the name color from
 * startColor to endColor. Clicks are forwarded through Ev_SlotClicked with the team stored by
 * InitForTeam. Init sets only the text and the flag and leaves Pr_Team unchanged.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;


public class TeamSlot : MonoBehaviour {

	private float minScale = 0.45f;
	private float maxScale = 1f;
	public Color startColor;
	public Color endColor;
	
	public Text teamName;
	public Image teamFlag;
	public Image Padlock;

	public ScaleHorizontalScrollSnap scrollSnap;

    public Text TeamValue;

    public TeamInfoScript Pr_Team { get; internal set; }

	// Use this for initialization
	void Start(){
		
	}

	// Update is called once per frame
	void Update () {

		// Scale 0.725 gives t = (0.725 − 0.45) / 0.55 = 0.5, a halfway blend. Anything below 0.45
		// yields startColor, and anything above 1 yields endColor.
		float scale = transform.localScale.x;
		scale = Mathf.Clamp(scale,  minScale, maxScale);

		float t = Remap(scale, minScale, maxScale, 0, 1);
		teamName.color = Color.Lerp(startColor, endColor, t); 
	}

	/// <summary>
	/// Maps value linearly from [from1, to1] onto [from2, to2]. This requires from1 ≠ to1.
	/// </summary>
	float Remap(float value, float from1, float to1, float from2, float to2) {
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	public void Init(string vrpTeamName, string vrpFlagName, bool vrpUnlock) {
		teamName.text = vrpTeamName;
		teamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpFlagName));

		// The padlock is optional here and is shown only when the team is locked.
		if (Padlock != null) {
			Padlock.enabled = !vrpUnlock;
		}
	}

    public void InitForTeam(TeamInfoScript vrpTeam, bool vrpUnlock) {
        Pr_Team = vrpTeam;
        teamName.text = vrpTeam.GetTeamNameForCurrentLanguage();
        teamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeam.Pr_FlagFileName));

        if (Padlock != null) {
            Padlock.enabled = !vrpUnlock;
        }
    }

    /// <summary>
    /// Passes Pr_Team, which is null if only Init was used.
    /// </summary>
    public void OnSlotClicked() {
        InvokeEventClicked();
    }

    #region Event OnSlotClicked

    public delegate void OnEventTeamSlotClicked(TeamSlot vrpTeamSlot, TeamInfoScript vrpTeam);

    public event OnEventTeamSlotClicked Ev_SlotClicked;

    private void InvokeEventClicked() {
        if (Ev_SlotClicked != null) {
            Ev_SlotClicked(this, Pr_Team);
        }
    }

    #endregion

    /// <summary>
    /// Without animation the padlock is simply disabled. With animation it stays enabled, fades to
    /// alpha 0 over 0.4 s, and from 0.1 s grows to 1.5× over 0.2 s; the callback runs when the flow
    /// completes. Unlike Init, this method requires Padlock to be set.
    /// </summary>
    public void SetPadlockInvisible(bool vrpWithAnim = false, System.Action<AbstractGoTween> vrpCallback = null) {
        if (vrpWithAnim == false) {
            Padlock.enabled = false;
        } else {
            Color xAlphaColor = Padlock.color;
            xAlphaColor.a = 0;
            GoTween xColorFadeTween = new GoTween(Padlock, 0.4f, new GoTweenConfig().colorProp("color", xAlphaColor).setEaseType(GoEaseType.SineOut));

            Vector3 xEndScale = new Vector3(1.5f, 1.5f, 1);
            GoTween xScaleTween = new GoTween(Padlock.transform, 0.2f, new GoTweenConfig().vector3Prop("localScale", xEndScale).setEaseType(GoEaseType.SineIn));

            GoTweenFlow xTweenFlow = new GoTweenFlow();
            xTweenFlow.insert(0f, xColorFadeTween);
            xTweenFlow.insert(0.1f, xScaleTween);
            if (vrpCallback != null) {
                xTweenFlow.setOnCompleteHandler(vrpCallback);
            }
            xTweenFlow.play();
        }
    }
}
