using UnityEngine;

/// <summary>
/// Class: CrosshairDataInfo
/// Desc:
///		Comtains info about all the crosshair values. After a crosshair
///		calculation function has ended, it generates this data so it
///		takes easier to send it over the net or use it in a more simple
///		context.
/// Category: MatchCrosshair
/// </summary>
public class CrosshairDataInfo {

	// properties
	// ----------------------------------------
	// info about the accuracy of the crosshair
	/// <summary>
	/// Gets or sets the pr_ accuracy info.
	/// </summary>
	public CrosshairAccuracyInfo Pr_AccuracyInfo {get; set;}
	// info about the force info, can be null if both are in the same info
	/// <summary>
	/// Gets or sets the pr_ force info.
	/// </summary>
	public CrosshairForceInfo Pr_ForceInfo {get; set;}
	// info about the move, if recorded. Can be null.
	/// <summary>
	/// Gets or sets the pr_ movement data.
	/// </summary>
	public CrosshairMovementData Pr_MovementData {get; set;}
	// info about the last position, always needed
	/// <summary>
	/// Gets or sets the pr_ crosshair last position.
	/// </summary>
	public UnityEngine.Vector3 Pr_CrosshairLastPosition {get; set;}

	/// <summary>
	/// Initializes a new instance of the <see cref="CrosshairDataInfo"/> class.
	/// </summary>
	public CrosshairDataInfo () {
	}
}
