/*
 * Drives a player's label text, font style and color. It can also flash the color toward a target
 * and back using a two-step Go tween chain. At most one chain is kept: starting a new blink or
 * setting a color first pauses, completes and drops the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTextUI : MonoBehaviour {
    public GameObject CanvasObj;
    public UnityEngine.UI.Text TextComponent;
    public string DisplayText;

    public static Color ColorTextNormal = Color.black;
    public static Color ColorTextMotivated = new Color(0.99609375f, 0.94140625f, 0.26953125f, 1.0f);

    private GoTweenChain vrcChain;
	// Use this for initialization
	void Start () {
        this.SetText(this.DisplayText);
	}

    public void SetText(string vrpText) {
        this.TextComponent.text = vrpText;
        this.DisplayText = vrpText;
    }

    public void SetTextColor(Color vrpColor) {
        // Stops any running blink before the color is applied, so a tween cannot keep changing the
        // color after this call.
        if (this.vrcChain != null) {
            this.vrcChain.pause();
            this.vrcChain.complete();
            this.vrcChain = null;
        }

        this.TextComponent.color = vrpColor;
    }

    public void SetTextStyle(FontStyle vrpFontStyle) {
        this.TextComponent.fontStyle = vrpFontStyle;
    }

    public string GetText() {
        return this.DisplayText;
    }

    public void BlinkText(Color vrpTargetColor) {

        if (this.vrcChain != null) {
            this.vrcChain.pause();
            this.vrcChain.complete();
            this.vrcChain = null;
        }

        // Captured before tweening so that the second step and the completion handler both return
        // to it; each step takes 0.15 s, 0.3 s in total.
        Color vrlLastColor = this.TextComponent.color;

        GoTween firstAnimation = new GoTween(this.TextComponent, 0.15f, new GoTweenConfig().colorProp("color", vrpTargetColor).setEaseType(GoEaseType.SineIn));

        GoTween secondAnimation = new GoTween(this.TextComponent, 0.15f, new GoTweenConfig().colorProp("color", vrlLastColor).setEaseType(GoEaseType.SineOut));

        this.vrcChain = new GoTweenChain();
        this.vrcChain.append(firstAnimation).append(secondAnimation);

        // Forces the saved color and clears the chain reference, so a later blink or color change
        // does not act on a finished chain.
        this.vrcChain.setOnCompleteHandler(x =>
        {
            this.TextComponent.color = vrlLastColor;
            this.vrcChain = null;
        });

        this.vrcChain.play();
    }
}
