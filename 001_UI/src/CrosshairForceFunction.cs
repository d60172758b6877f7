using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class: CrosshairForceFunction
/// Desc:
///		This is the crosshair function responsible for the force of the crosshair.
///		The greater the force, the less accurate it will be.
/// Category: MatchCrosshair
/// </summary>
public class CrosshairForceFunction {

	// events
	/// <summary>
	/// Called when the function starts or stops.
	/// </summary>
	public delegate void OnForceFunctionStateChanged( CrosshairForceFunction vrpScript, bool vrpStarted );

	/// <summary>
	/// Occurs when the state changed.
	/// </summary>
	public event OnForceFunctionStateChanged Ev_StateChanged;

	/// <summary>
	/// The pr_ init data.
	/// </summary>
	public CrosshairForceInitData Pr_InitData { get; internal set; }
	/// <summary>
	/// The pr_ working.
	/// </summary>
	public bool Pr_Working { get; internal set; }
	/// <summary>
	/// The pr_ force info.
	/// </summary>
	public CrosshairForceInfo Pr_ForceInfo { get; internal set; }


	/// <summary>
	/// Starts the function.
	/// </summary>
	/// <param name="vrpInit">Vrp init.</param>
	public void StartForce( CrosshairForceInitData vrpInit) {
		// Null init data leaves the function stopped and keeps any earlier init data.
		if(vrpInit == null) {
			Pr_Working = false;
			return;
		}
		Pr_InitData = vrpInit;
		// When the init data defers the start, the timer starts on the first position change
		// instead.
		if(!vrpInit.Pr_StartForceOnPositionChanged) {
			// start force or just accuracy?
			StartForce();
		}
	}

	/// <summary>
	/// Raises the position changed event.
	/// </summary>
	/// <param name="vrpPosition">Vrp position.</param>
	public void OnPositionChanged( Vector3 vrpPosition ) {
		// With a deferred start, only the first move starts the timer because the working flag
		// then stays set.
		if(!Pr_Working && Pr_InitData != null && Pr_InitData.Pr_StartForceOnPositionChanged) {
			StartForce();
		}
	}

	// ------------------------------
	// events
	// ------------------------------
	private void InvokeEventStateChanged(bool vrpStarted) {
		if(Ev_StateChanged != null) {
			Ev_StateChanged(this, vrpStarted);
		}
	}

	/// <summary>
	/// Starts.
	/// </summary>
	private void StartForce() {
		// A second start while working keeps the original start time.
		if(!Pr_Working) {
			Pr_Working = true;
			// the data
			Pr_ForceInfo = new CrosshairForceInfo();
			// the time needed to reach the max force from min or vice versa
			Pr_ForceInfo.Pr_TimeFromMinToMax = Pr_InitData.Pr_TimeFromMaxToMin;
			// The force info has overflow enabled, so the value wraps after each full period.
			Pr_ForceInfo.Start();
			InvokeEventStateChanged(true);
		}
	}
	
	/// <summary>
	/// Stop the function.
	/// </summary>
	public void Stop() {
		// Raises the stop event even if the function never started.
		Pr_Working = false;
		StopAndCaluclateForceValue();
		InvokeEventStateChanged(false);
	}

	/// <summary>
	/// Gets the time calculations.
	/// </summary>
	/// <returns>The time calculations.</returns>
	public float GetTimeCalculations() {
		// Returns 0 before the first start.
		if(Pr_ForceInfo == null)
			return 0;
		return Pr_ForceInfo.GetTimeCalculations();
	}

	/// <summary>
	/// Stops the and caluclates the force value.
	/// </summary>
	private void StopAndCaluclateForceValue() {
		if(Pr_ForceInfo == null)
			return;
		// The info keeps its own end time; a second Stop does not change the result.
		Pr_ForceInfo.Stop();
		// values
		Pr_ForceInfo.Pr_Value = CalculateValueFromTime(Pr_ForceInfo.Pr_TimeCalculations);
	}

	/// <summary>
	/// Gets the current values.
	/// </summary>
	/// <returns>The current values.</returns>
	public CrosshairForceInfo GetCurrentValues() {
		// Recomputes the value every time it is read, so it reflects the current moment while
		// running.
		if(Pr_ForceInfo == null)
			return null;
		Pr_ForceInfo.Pr_Value = CalculateValueFromTime(GetTimeCalculations());
		return Pr_ForceInfo;
	}

	/// <summary>
	/// Calculates the value from time.
	/// </summary>
	/// <returns>The value from time.</returns>
	/// <param name="vrpTime">Vrp time.</param>
	private float CalculateValueFromTime(float vrpTime) {
		// The input is normalized to 0–1; values outside that range are clamped to the worst and
		// best values.
		if(vrpTime <= 0)
			// min
			return Pr_InitData.Pr_WorstValue;
		if(vrpTime >= 1)
			// max
			return Pr_InitData.Pr_BestValue;

		
		// second function
		if(Pr_InitData.Pr_UseSecondFunction) {
			// before the intersection
			if(vrpTime < Pr_InitData.Pr_TimeSecondFunctionOn) {
				// Linear from the worst value at 0 to the start value at the switch time; for
				// example worst 0, start 0.8, switch 0.5 and time 0.25 gives 0.4.
				return (Pr_InitData.Pr_ValueSecondFunctionStart - Pr_InitData.Pr_WorstValue) / Pr_InitData.Pr_TimeSecondFunctionOn * vrpTime + Pr_InitData.Pr_WorstValue;
			}	
			// after the intersection
			float vrlA = (Pr_InitData.Pr_BestValue - Pr_InitData.Pr_ValueSecondFunctionStart) / (1 - Pr_InitData.Pr_TimeSecondFunctionOn);
			// A line from the start value at the switch time to the best value at 1; for example
			// start 0.8, switch 0.5, best 1 and time 0.75 gives 0.9.
			return vrlA * vrpTime + Pr_InitData.Pr_ValueSecondFunctionStart - vrlA * Pr_InitData.Pr_TimeSecondFunctionOn;
		}
		else {
			// the calculus
			return (Pr_InitData.Pr_BestValue - Pr_InitData.Pr_WorstValue) * vrpTime + Pr_InitData.Pr_WorstValue;
		}
	}
}
