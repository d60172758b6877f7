/*
 * One cell of the pause score table: an overlay image that marks the current set and a text that
 * holds the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseTableSet : MonoBehaviour {
	public Image CurrentSetOverlay;
	public Text Text;

	#region Methods

	public void SetCurrentSetOverlayVisible(bool vrpVisible) {
		this.CurrentSetOverlay.enabled = vrpVisible;
	}

	public void SetValue(string vrpValue) {
		this.Text.text = vrpValue;
	}

	#endregion
}
