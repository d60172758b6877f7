/*
 * Applies the global match-width-or-height value to this canvas scaler on Awake, and forces canvas
 * layout updates in Awake and Start.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
	[RequireComponent(typeof(CanvasScaler))]
	public class GameManagerCanvas : MonoBehaviour
	{
		private void Awake()
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = CanvasScalerModify.GlobalMatchWidthOrHeightValue;
			Canvas.ForceUpdateCanvases();
		}

		private void Start()
		{
			Canvas.ForceUpdateCanvases();
		}
	}
}
