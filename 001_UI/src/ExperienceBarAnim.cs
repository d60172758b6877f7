/*
 * Animates a star counter whose Text label also stores the current value. Each
 * AnimateExperienceValue call tweens the label to a new total, adding a colour flash and an icon
 * pulse, all in one GoTweenFlow. Only one flow runs at a time. Targets requested meanwhile are
 * queued and replayed in order from the completion handler, each one starting from the value the
 * previous one left. RefreshExperienceValue snaps the label to the stored star count but does
 * nothing while a flow is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExperienceBarAnim : MonoBehaviour {

	public Text ExperienceValue;
    public Image ExperienceStarIcon;
    public Color ExperienceValuePlusColor;
    public Color ExperienceValueMinusColor;
    public Color ExperienceValueBaseColor;    
    public int ExperienceValueBaseFontSize = 40;

    private GoTweenFlow vrcFlow;
    private List<int> vrcStarsQueue;

    /// <summary>
    /// The getter parses the label, so the text must always hold a plain integer; the tween drives
    /// this property by name.
    /// </summary>
    public int Stars
    {
        get { return int.Parse(ExperienceValue.text); }
        set { ExperienceValue.text = value.ToString(); }
    }

    void Start () {
        vrcStarsQueue = new List<int>();
        RefreshExperienceValue();
        Canvas.ForceUpdateCanvases();
    }

    void OnDestroy() {
        // Clears pending targets and stops and releases any flow, which targets this component and
        // its Text.
        vrcStarsQueue.Clear();
        if (vrcFlow != null) {
            vrcFlow.pause();
            vrcFlow.destroy();
            vrcFlow = null;
        }
    }

    public void RefreshExperienceValue() {
		if (vrcFlow != null && vrcFlow.state == GoTweenState.Running) return;
		int vrlStars = StoreAssets.GetAvailableStars();
        Stars = vrlStars;
    }

	/// <summary>
	/// -1 means the target is read from StoreAssets, so a total of -1 cannot be passed in directly.
	/// </summary>
	public void AnimateExperienceValue(int vrpNewStars = -1) {
        // When the keyLockAnimation scene parameter is present, the value is set directly with no
        // animation.
        if (SceneLoader.HasParams() && SceneLoader.ContainsParam("keyLockAnimation")) {
            RefreshExperienceValue();
            return;
        }

        int vrlNewStars = vrpNewStars != -1 ? vrpNewStars : StoreAssets.GetAvailableStars();
        if (vrcFlow != null) {
            // A flow is running, so this target waits in the queue until the current flow
            // completes.
            vrcStarsQueue.Add(vrlNewStars);
            return;
        }

		int vrlOldStars = int.Parse (ExperienceValue.text);
		int vrlDelta = vrlNewStars - vrlOldStars;

        // Nothing to animate; the next queued target, if any, is taken so the queue keeps
        // draining.
        if (vrlDelta == 0) {
            if (vrcStarsQueue.Count > 0) {
                int vrlNextStars = vrcStarsQueue[0];
                vrcStarsQueue.RemoveAt(0);
                AnimateExperienceValue(vrlNextStars);
            }
            return;
        }

        int vrlBaseFontSize = ExperienceValueBaseFontSize;
        Color vrlBaseColor = ExperienceValueBaseColor;
		GoTween vrlValueTween = new GoTween(this, 1.0f, new GoTweenConfig()
            .intProp("Stars", vrlNewStars)
            .setEaseType(GoEaseType.SineIn));

        // A zero delta never reaches this point, so the minus colour marks only decreases.
        Color vrlValueColor = vrlDelta <= 0 ? ExperienceValueMinusColor : ExperienceValuePlusColor;
        GoTween vrlToValueColorTween = new GoTween(ExperienceValue, 0.15f, new GoTweenConfig()
            .colorProp("color", vrlValueColor)
            .setEaseType(GoEaseType.SineIn));
        GoTween vrlBackValueColorTween = new GoTween(ExperienceValue, 0.15f, new GoTweenConfig()
            .colorProp("color", vrlBaseColor)
            .setEaseType(GoEaseType.SineOut));
        GoTween vrlToValueScaleTween = new GoTween(ExperienceStarIcon.transform, 0.2f, new GoTweenConfig()
            .scale(2.0f)
            .setEaseType(GoEaseType.ExpoIn));
        GoTween vrlBackValueScaleTween = new GoTween(ExperienceStarIcon.transform, 0.2f, new GoTweenConfig()
            .scale(1.0f)
            .setEaseType(GoEaseType.ExpoOut));

        // Timeline in seconds: the colour and the count start at 0, and the count runs for 1.0.
        // The icon grows from 0.8 to 1.0, the colour returns from 0.85 to 1.0, and the icon
        // shrinks from 1.0 to 1.2.
        vrcFlow = new GoTweenFlow();
        // Unscaled time keeps the animation running while Time.timeScale is 0.
        vrcFlow.useUnscaledTime(true);
		vrcFlow.insert(0, vrlToValueColorTween);
		vrcFlow.insert(0, vrlValueTween);
		vrcFlow.insert(0.8f, vrlToValueScaleTween);
        vrcFlow.insert(0.85f, vrlBackValueColorTween);
        vrcFlow.insert(1.0f, vrlBackValueScaleTween);

        // Sets the final colour, value and font size explicitly. vrcFlow is cleared before the
        // queued call, so that call starts a new flow instead of queueing again.
        vrcFlow.setOnCompleteHandler((x) => {
            ExperienceValue.color = vrlBaseColor;
            Stars = vrlNewStars;
			ExperienceValue.fontSize = vrlBaseFontSize;
            vrcFlow = null;

            if (vrcStarsQueue.Count > 0) {
                vrlNewStars = vrcStarsQueue[0];
                vrcStarsQueue.RemoveAt(0);
                AnimateExperienceValue(vrlNewStars);
            }
        });

        vrcFlow.play();
	}
}
