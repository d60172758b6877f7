using UnityEngine;

/// <summary>
/// Class: CrosshairForceInfo
/// Desc:
/// 	Store the info about the force motion.
/// Category: MatchCrosshair
/// </summary>
public class CrosshairForceInfo : CrosshairDataBase {

	// properties
	/// <summary>
	/// Gets or sets the pr_ value.
	/// </summary>
	public float Pr_Value {get; set;}

	/// <summary>
	/// Initializes a new instance of the <see cref="CrosshairForceInfo"/> class.
	/// </summary>
	public CrosshairForceInfo() {
		// Force always wraps around after its full period rather than clamping.
		Pr_OverflowPossible = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CrosshairForceInfo"/> class.
	/// </summary>
	/// <param name="vrpInfo">Vrp info.</param>
	public CrosshairForceInfo(CrosshairForceInfo vrpInfo) {
		// copy from the base class
		Copy(vrpInfo);
		// copy from this.
		Pr_Value = vrpInfo.Pr_Value;
	}
}
