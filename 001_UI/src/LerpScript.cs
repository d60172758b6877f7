/*
 * Frame-driven timer that reports progress from 0 to 1 over a set duration: an owner calls a Start
 * method, then calls OnUpdateFunctionCalled every frame, which raises Ev_ValueChanged with the
 * clamped fraction and raises Ev_StateChanged on each start and stop. An optional delay is counted
 * down in the same per-frame call before the run begins. On reaching 1 the run either ends or, in
 * loop or forward-and-backward mode, restarts at once.
 */
using System;
using UnityEngine;

[Serializable]
public class LerpScript {

	public bool Pr_Lerping { get; internal set; }
	public float Pr_TimeStart { get; internal set; }
	public float Pr_OverallTime { get; set; }
	public bool Pr_LerpForwardAndBackward { get; set; }
	public bool Pr_Loop { get; set; }
	public bool Pr_Forward { get; internal set; }
	public bool Pr_UseUnscaledTime { get; set; }
	/// <summary>
	/// Holds the normalized fraction of the current run, not seconds.
	/// </summary>
	public float Pr_CurrentTime { get; set; }
	public bool Pr_Delayed { get; internal set; }
	public float Pr_DelayTime { get; internal set; }

	public delegate void OnLerpStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted);
	public event OnLerpStateChanged			Ev_StateChanged;

	public delegate void OnLerpValueChanged(LerpScript vrpScript, bool vrpForward, float vrpTime);
	public event OnLerpValueChanged			Ev_ValueChanged;


	#region Init

	public void StartLerp(float vrpTimeInSec) {
		this.Pr_CurrentTime	= 0.0f;
		this.Pr_OverallTime	= vrpTimeInSec;
		this.StartLerpInternall();
	}

	public void StartLerpDelayed(float vrpDelay, float vrpTimeInSec) {
		this.Pr_CurrentTime	= 0.0f;
		this.Pr_OverallTime	= vrpTimeInSec;

		// A zero delay starts the run immediately and raises the start event in this call.
		if (Mathf.Approximately(vrpDelay, 0.0f)) {
			this.StartLerp(vrpTimeInSec);
		} else {
			this.Pr_Delayed		= true;
			this.Pr_DelayTime	= vrpDelay;
			this.Pr_TimeStart	= this.GetTime();
		}
	}

	public void StartLerp() {
		this.StartLerp(this.Pr_OverallTime);
	}

	float GetTime() {
		return this.Pr_UseUnscaledTime == false ? Time.time : Time.unscaledTime;
	}

	#endregion

	#region Event Handling

	public void OnUpdateFunctionCalled() {
		if (this.Pr_Lerping == true) {
			// With a zero duration the run stays Lerping but never advances or raises value
			// events.
			if (Mathf.Approximately(this.Pr_OverallTime, 0.0f)) {
				return;
			}

			// Example: start at 10 s with a 2 s duration; at 11 s this gives 0.5, and at 12.3 s it
			// clamps to 1, so the run stops.
			float vrlTime = Mathf.Clamp01((GetTime() - this.Pr_TimeStart) / this.Pr_OverallTime);
			this.Pr_CurrentTime  = vrlTime;

			InvokeValueChanged(vrlTime);
			
			if (Mathf.Approximately(vrlTime, 1.0f)) {
				this.StopLerpInternall();				
			}
		} else if (this.Pr_Delayed == true) {
			float vrlTimeLeft = this.Pr_DelayTime - (this.GetTime() - this.Pr_TimeStart);
			if (vrlTimeLeft <= 0.0f) {
				this.Pr_Delayed = false;
				this.StartLerp(this.Pr_OverallTime);
			}
		}
	}

	void StartLerpInternall() {
		this.Pr_TimeStart	= this.GetTime();
		this.Pr_Lerping		= true;
		this.Pr_Delayed		= false;
		this.CheckAndSetForwardValue();

		InvokeStateChanged(true);
	}

	void StopLerpInternall() {
		this.Pr_Lerping = false;

		InvokeStateChanged(false);

		if (this.Pr_LerpForwardAndBackward == true) {
			// Restarting takes its start time from now, so any time that overshot the end in this
			// frame is dropped.
			this.StartLerpInternall();
		} else {
			if (this.Pr_Loop == true) {
				this.StartLerpInternall();
			}
		}
	}

	void CheckAndSetForwardValue() {
		if (this.Pr_LerpForwardAndBackward == true) {
			// In forward-and-backward mode this flips on every start, so a fresh instance's first
			// run goes forward, since Pr_Forward starts false.
			this.Pr_Forward = !(this.Pr_Forward);
		} else {
			this.Pr_Forward = true;
		}
	}

	void InvokeStateChanged(bool vrpStarted) {
		if (this.Ev_StateChanged != null) {
			this.Ev_StateChanged(this, this.Pr_Forward, vrpStarted);
 		}
	}

	void InvokeValueChanged(float vrpTime) {
		if (this.Ev_ValueChanged != null) {
			this.Ev_ValueChanged(this, this.Pr_Forward, vrpTime);
		}
	}

	#endregion

}
