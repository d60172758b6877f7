using UnityEngine;

/// <summary>
/// Class: CrosshairForceInitData
/// Desc:
///		This will be sent so the force function knows the
///		possible values that we and this should use.
/// Category: MatchCrosshair
/// </summary>
public class CrosshairForceInitData {

	// properties
	/// <summary>
	/// The pr_ best value.
	/// </summary>
	public float Pr_BestValue { get; internal set; }
	/// <summary>
	/// The pr_ worst value.
	/// </summary>
	public float Pr_WorstValue { get; internal set; }
	/// <summary>
	/// The pr_ time second function on.
	/// </summary>
	public float Pr_TimeSecondFunctionOn { get; internal set; }
	/// <summary>
	/// The pr_ value second function start.
	/// </summary>
	public float Pr_ValueSecondFunctionStart { get; internal set; }
	/// <summary>
	/// The pr_ use second function.
	/// </summary>
	public bool Pr_UseSecondFunction { get; internal set; }
	/// <summary>
	/// The pr_ time from m.
	/// </summary>
	public float Pr_TimeFromMaxToMin { get; internal set; }
	/// <summary>
	/// If the force function should only start when the position changes.
	/// </summary>
	public bool Pr_StartForceOnPositionChanged { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="CrosshairForceInitData"/> class.
	/// </summary>
	/// <param name="vrpBestValue">Vrp best value.</param>
	/// <param name="vrpWorstValue">Vrp worst value.</param>
	/// <param name="vrpTimeFromMaxToMin">Vrp time from max to min.</param>
	/// <param name="vrpUseSecondFunction">If set to <c>true</c> vrp use second function.</param>
	/// <param name="vrpTimeSecondFunctionOn">Vrp time second function on.</param>
	/// <param name="vrpValueSecondFunctionStart">Vrp value second function start.</param>
	public CrosshairForceInitData( float vrpBestValue, float vrpWorstValue, 
								  float vrpTimeFromMaxToMin, bool vrpUseSecondFunction = false,
								  float vrpTimeSecondFunctionOn = 0, float vrpValueSecondFunctionStart = 0 ) {
		// Best is reached at normalized time 1 and worst at 0.
		Pr_BestValue = vrpBestValue;
		Pr_WorstValue = vrpWorstValue;
		Pr_TimeSecondFunctionOn = vrpTimeSecondFunctionOn;
		Pr_ValueSecondFunctionStart = vrpValueSecondFunctionStart;
		Pr_UseSecondFunction = vrpUseSecondFunction;
		// Used as the force info's period from minimum to maximum; it must not be zero or the
		// value stays at the worst.
		Pr_TimeFromMaxToMin = vrpTimeFromMaxToMin;
	}
}
