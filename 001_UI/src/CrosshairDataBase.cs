using UnityEngine;


/**
 * Class:          	CrosshairDataBase
 * Description:		Base class for the data info that will be returned after a crosshair 
 * 						calc function.
 * Category:		MatchCrosshair
 * 
 */
public abstract class CrosshairDataBase {

	// properries
	/// <summary>
	/// Gets or sets the pr_ was overflow.
	/// </summary>
	public bool Pr_WasOverflow {get; set;}
	/// <summary>
	/// Gets or sets the pr_ time started.
	/// </summary>
	public float Pr_TimeStarted {get; set;}
	/// <summary>
	/// Gets or sets the pr_ time end.
	/// </summary>
	public float Pr_TimeEnd {get; set;}
	/// <summary>
	/// Gets or sets the pr_ time working.
	/// </summary>
	public float Pr_TimeWorking {get; set;}
	/// <summary>
	/// After stopping the working process, this will be the result of the calculations
	/// </summary>
	public float Pr_TimeCalculations {get; set;}
	/// <summary>
	/// Gets or sets the pr_ time from M.
	/// </summary>
	public float Pr_TimeFromMinToMax {get; set;}
	/// <summary>
	/// If this should have overflow
	/// </summary>
	public bool Pr_OverflowPossible {get; set;}
	/// <summary>
	/// If after the max, should bounce and not simply reset
	/// </summary>
	public bool Pr_Bounce {get; set;}
	
	/// <summary>
	/// Copy the specified vrpCopy.
	/// </summary>
	/// <param name="vrpCopy">Vrp copy.</param>
	protected void Copy( CrosshairDataBase vrpCopy ) {
		// Pr_Bounce is not copied, so a copied info always has it false.
		Pr_WasOverflow = vrpCopy.Pr_WasOverflow;
		Pr_TimeStarted = vrpCopy.Pr_TimeStarted;
		Pr_TimeEnd = vrpCopy.Pr_TimeEnd;
		Pr_TimeWorking = vrpCopy.Pr_TimeWorking;
		Pr_TimeCalculations = vrpCopy.Pr_TimeCalculations;
		Pr_TimeFromMinToMax = vrpCopy.Pr_TimeFromMinToMax;
		Pr_OverflowPossible = vrpCopy.Pr_OverflowPossible;
	}
	
	// methods
	/// <summary>
	/// Start this innstance.
	/// </summary>
	public virtual void Start() {
		// IsWorking needs a start time above zero, so a start at game time 0 reads as not working.
		Pr_TimeStarted = UnityEngine.Time.time;
		// A negative end time marks the run as still in progress.
		Pr_TimeEnd = -1;
	}
	/// <summary>
	/// Determines whether this instance is working.
	/// </summary>
	/// <returns><c>true</c> if this instance is working; otherwise, <c>false</c>.</returns>
	public bool IsWorking() {
		// Both conditions are needed: a new instance has start and end at 0 and is not working.
		return Pr_TimeStarted > 0 && Pr_TimeEnd < 0;
	}
	/// <summary>
	/// Stop this instance.
	/// </summary>
	public virtual void Stop() {
		// A second Stop keeps the end time and result of the first.
		if(IsWorking() == false)
			return;
		// the time
		Pr_TimeEnd = UnityEngine.Time.time;
		// the duration
		Pr_TimeWorking = Pr_TimeEnd - Pr_TimeStarted;
		// wants overflow and did the overflow
		if(Pr_OverflowPossible && Pr_TimeWorking > Pr_TimeFromMinToMax) {
			// The flag is set only, never cleared, so it stays true if the instance is started
			// again.
			Pr_WasOverflow = true;
		}
		// calc
		Pr_TimeCalculations = GetTimeCalculations();
	}
	/// <summary>
	/// Gets the time calculations.
	/// </summary>
	/// <returns>The time calculations.</returns>
	public virtual float GetTimeCalculations() {
		// the time of the end (or now, if not ended, like when in Trick animation mode)
		float vrlTimeEnd = UnityEngine.Time.time;
		// While running, the current time is used, so the value can be read live.
		if(!IsWorking()) {
			// time end ok
			vrlTimeEnd = Pr_TimeEnd;
		}
		// time
		float vrpTimeReference = vrlTimeEnd - Pr_TimeStarted;
		// less than 0?
		if(vrpTimeReference < 0 || UnityEngine.Mathf.Approximately(Pr_TimeFromMinToMax,0) == true) {
			// A zero period would divide by zero below, so it returns 0.
			return 0;
		}

		// the calc
		if(Pr_OverflowPossible) {
			// the overflow
			int vrpCounter = 0;
			// Folds elapsed time into one period; for example 2.5 s with a 1 s period gives 0.5 s
			// with a counter of 2.
			while(vrpTimeReference > Pr_TimeFromMinToMax) {
				vrpTimeReference -= Pr_TimeFromMinToMax;
				vrpCounter++;
			}
			// bouncing?
			if(Pr_Bounce && vrpCounter % 2 == 1) {
				// On odd passes with bounce, the value runs back down; 1.25 s with a 1 s period
				// gives 0.75.
				return (Pr_TimeFromMinToMax - vrpTimeReference) / Pr_TimeFromMinToMax;
			}
		}
		else {
			// without the overflow, it will be always the max
			if(vrpTimeReference > Pr_TimeFromMinToMax) {
				// Without overflow the value clamps at 1 once the period has passed.
				return 1;
			}
		}
		// force time
		return vrpTimeReference / Pr_TimeFromMinToMax;
	}
}
