/*
 * Plays a short popup announcing an achievement, driven by three LerpScript timers chained through
 * their state events. The up phase slides the panel from its resting position to a raised one, the
 * stay phase holds it there, and the bottom phase slides it back. Update advances all three timers
 * each frame. Callers can use IsAnimating, or the ending lerp returned by GetEndingLerp, to know
 * when the popup is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour {

	public RectTransform PanelTransform;
	public Text PanelTitle;
	public Text AchivTitle;
	public Image AchivIcon;
	public Text AchivReward;

	private LerpScript vrcLerpToUp;
	private LerpScript vrcLerpStay;
	private LerpScript vrcLerpBottom;

	public float TimeToShow = 0.5f;
	public float TimeStay = 1.0f;
	public float TimeToHide = 0.5f;

	private Vector2 vrcTopPos;
	private Vector2 vrcBottomPos;

	void Awake() {

		vrcLerpToUp = new LerpScript();
		vrcLerpToUp.Pr_UseUnscaledTime = true;
		vrcLerpToUp.Pr_LerpForwardAndBackward = false;
		vrcLerpToUp.Ev_StateChanged += OnLerpStateChanged;
		vrcLerpToUp.Ev_ValueChanged += OnLerpValueChanged;

		vrcLerpStay = new LerpScript();
		vrcLerpStay.Pr_UseUnscaledTime = true;
		vrcLerpStay.Pr_LerpForwardAndBackward = false;
		vrcLerpStay.Ev_StateChanged += OnLerpStateChanged;
		vrcLerpStay.Ev_ValueChanged += OnLerpValueChanged;

		vrcLerpBottom = new LerpScript();
		vrcLerpBottom.Pr_UseUnscaledTime = true;
		vrcLerpBottom.Pr_LerpForwardAndBackward = false;
		vrcLerpBottom.Ev_StateChanged += OnLerpStateChanged;
		vrcLerpBottom.Ev_ValueChanged += OnLerpValueChanged;

		// The raised position is the starting top-right offset lifted by the panel height plus 30
		// units, so a 120-high panel at y 0 rises to 150. Both positions are captured once here,
		// so later layout changes to the panel are not picked up.
		vrcTopPos = PanelTransform.offsetMax;
		vrcTopPos.y += (PanelTransform.sizeDelta.y + 30);

		vrcBottomPos = PanelTransform.offsetMax;
	}

	/// <summary>
	/// Returns false without touching the UI when the achievement or its title is null; otherwise
	/// it fills the texts and icon and starts the up phase.
	/// </summary>
	public bool ShowAchievement(Achievement vrpAchiv, AchievementsManager vrpManager) {
		if (vrpAchiv == null) {
			return false;
		}

        string title = vrpAchiv.GetAchievementTitleForCurrentLangugage();
		if (title == null) {
			return false;
		}

		PanelTitle.text = (SceneLoader.GetParams ("keyTextManager") as TextManager).Get ("ACHIEV_GLOBAL_POPUP_TITLE");
		AchivTitle.text = title;
		AchivIcon.sprite = vrpManager.Pr_SpriteIcons.GetSpriteForAchievement(vrpAchiv);
		AchivReward.text = vrpAchiv.Pr_Reward.ToString ();

		StartUpLerp ();

		return true;
	}

	public bool IsAnimating() {
		return vrcLerpToUp.Pr_Lerping || vrcLerpStay.Pr_Lerping || vrcLerpBottom.Pr_Lerping;
	}

	public LerpScript GetEndingLerp() {
		return vrcLerpBottom;
	}

	void Update () {
		
		vrcLerpToUp.OnUpdateFunctionCalled ();
		vrcLerpStay.OnUpdateFunctionCalled ();
		vrcLerpBottom.OnUpdateFunctionCalled ();

	}

	/// <summary>
	/// Only the end of a phase (started false) triggers the next one; the end of the bottom phase
	/// ends the chain.
	/// </summary>
	void OnLerpStateChanged (LerpScript vrpScript, bool vrpForward, bool vrpStarted) {
		if (vrpScript == vrcLerpToUp) {
			if (!vrpStarted) {
				StartStayLerp ();
			}
		} else if (vrpScript == vrcLerpStay) {
			if (!vrpStarted) {
				StartBottomLerp ();
			}
		}
	}

	void OnLerpValueChanged (LerpScript vrpScript, bool vrpForward, float vrpTime) {
		if (vrpScript == vrcLerpToUp) {
			Vector2 pos = Vector2.Lerp (vrcBottomPos, vrcTopPos, vrpTime);
			PanelTransform.offsetMax = pos;
		} else if (vrpScript == vrcLerpBottom) {
			Vector2 pos = Vector2.Lerp (vrcTopPos, vrcBottomPos, vrpTime);
			PanelTransform.offsetMax = pos;
		}
	}

	private void StartStayLerp() {
		vrcLerpStay.StartLerp (TimeStay);
	}

	private void StartBottomLerp() {
		vrcLerpBottom.StartLerp (TimeToHide);
	}

	private void StartUpLerp() {
		vrcLerpToUp.StartLerp (TimeToShow);
	}

}
