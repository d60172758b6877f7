/*
 * Moves this object to a given world height and leaves its x and z unchanged.
 */
using UnityEngine;

public class NetPlaneScript : MonoBehaviour {

	#region Methods

	public void SetPlaneOnHeight(float vrpHeight) {
		Vector3 vrlPosition = this.transform.position;
		vrlPosition.y		= vrpHeight;
		this.transform.position = vrlPosition;
	}

	#endregion
}
