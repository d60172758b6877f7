/*
 * Fades a panel and its item graphics in or out by setting the alpha of each graphic from a
 * LerpScript that this component owns and ticks from Update. Show and Hide store the start and end
 * alpha in two fields. The value callback interpolates between them, and the state callback reads
 * the end value to turn the panel's GameObject on before a fade-in and off after a fade-out. A
 * call made while a fade runs is ignored unless forced, and a zero duration skips the fade and
 * only toggles activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstructionPanelAnim : MonoBehaviour 
{
	public Graphic PanelGraphic;
	public Graphic[] ItemsGraphic;
	private float vrcStartValue;
	private float vrcEndValue;
	private LerpScript vrcLerpScript;

	void Awake()
	{
		vrcLerpScript = new LerpScript();
		vrcLerpScript.Pr_UseUnscaledTime = true;
		vrcLerpScript.Pr_LerpForwardAndBackward = false;

		vrcLerpScript.Ev_StateChanged += OnLerpStateChanged;
		vrcLerpScript.Ev_ValueChanged += OnValueChanged;
	}

	void OnValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime)
	{
		// Mathf.Lerp clamps the factor to 0..1, so with start 1 and end 0 a factor of 0.25 gives
		// alpha 0.75.
		float alpha = Mathf.Lerp(vrcStartValue, vrcEndValue, vrpTime);
		SetAlphaToObject(PanelGraphic, alpha );

		if (ItemsGraphic != null && ItemsGraphic.Length > 0) {
			foreach(Graphic g in ItemsGraphic) {
				SetAlphaToObject(g, alpha);
			}
		}
	}

	void SetAlphaToObject(Graphic vrpObj, float vrpAlpha)
	{
		if (vrpObj == null)
			return;
	
		// Color is a struct, so it is copied, changed and written back; assigning to
		// vrpObj.color.a directly would not compile.
		Color c = vrpObj.color;
		c.a = vrpAlpha;
		vrpObj.color = c;
	}

	void OnLerpStateChanged( LerpScript vrpScript, bool vrpForward, bool vrpStarted)
	{
		if (vrpStarted) {
			//jeżeli startujemy od wartości 0 do 1 należy najpierw ustawić widoczny element
			if (vrcEndValue == 1.0f) {
				SetVisible(true);
			}
		} else {
			//w przypadku zakończenia animacji jeżeli ostatnia wartość wynosi 0 ustawiamy widocznośc na false
			if ((vrcEndValue == 0.0f)) {
				SetVisible(false);
			}
		}
	}

	public void SetVisible( bool vrpVisible )
	{
		PanelGraphic.gameObject.SetActive(vrpVisible);
	}

	public void Show(float vrpAnimDuration, bool vrpForceStop = false)
	{
		if (vrcLerpScript.Pr_Lerping) {
			if (!vrpForceStop)
				return;

			vrcLerpScript.Pr_Lerping = false;
		}

		if (Mathf.Approximately(vrpAnimDuration, 0.0f)) {
			SetVisible(true);
			return;
		}
			
		vrcStartValue = 0;
		vrcEndValue = 1;
			
		vrcLerpScript.StartLerp(vrpAnimDuration);
	}

	public void Hide(float vrpAnimDuration, bool vrpForceStop = false)
	{
		if (vrcLerpScript.Pr_Lerping) {
			if (!vrpForceStop)
				return;

			vrcLerpScript.Pr_Lerping = false;
		}

		if (Mathf.Approximately(vrpAnimDuration, 0.0f)) {
			SetVisible(false);
			return;
		}

		vrcStartValue = 1;
		vrcEndValue = 0;

		vrcLerpScript.StartLerp(vrpAnimDuration);
	}

	/// <summary>
	/// The lerp advances only when this Update calls it, so disabling the component freezes the
	/// fade where it is.
	/// </summary>
	void Update()
	{
		vrcLerpScript.OnUpdateFunctionCalled();
	}
}
