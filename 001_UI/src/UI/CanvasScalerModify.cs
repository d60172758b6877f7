/*
 * Sets the CanvasScaler's width/height match on start from the screen's height-to-width ratio and
 * the platform, stores the result in a static shared value, then publishes a CanvasScaledEvent
 * with this canvas's identifier. A debug-only simulation flag forces a match of 0.
 */
using System.Diagnostics;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[RequireComponent(typeof(CanvasScaler))]
	public class CanvasScalerModify : CoreBehaviour
	{
		[SerializeField] private bool _forAndroid = true;
		[SerializeField] private bool _forIos = true;

		[SerializeField] private bool _debugGui;
		[SerializeField] private bool _simulateOver2Ratio;
		[SerializeField] private bool _scaleOverRatioOf2;

		public static float GlobalMatchWidthOrHeightValue;
		/// <summary>
		/// Exactly 0 or 1 map to their own cases; any other stored value, including one kept from
		/// the inspector, maps to MatchWidthOrHeight07.
		/// </summary>
		public static CanvasScalerType GetCanvasScalerType()
		{
			if (GlobalMatchWidthOrHeightValue == 0) return CanvasScalerType.MatchWidthOrHeight0;
			else if(GlobalMatchWidthOrHeightValue == 1) return CanvasScalerType.MatchWidthOrHeight1;
			else return CanvasScalerType.MatchWidthOrHeight07;
		}

		public string CanvasIdentifier;
		private float _aspect;

		protected override void OnAwake()
		{
			base.OnAwake();
			// Release builds always drop the simulation flag.
			_simulateOver2Ratio = _simulateOver2Ratio && UnityEngine.Debug.isDebugBuild;
		}

		private void Start()
		{
			var scaler = GetComponent<CanvasScaler>();

			float width = Screen.currentResolution.width;
			float height = Screen.currentResolution.height;
			// For 1080x2340 this is about 2.17, which the platform methods treat as 2 or more.
			_aspect = height / width;

			if (_simulateOver2Ratio)
			{
				scaler.matchWidthOrHeight = 0;
				GlobalMatchWidthOrHeightValue = 0;
				Publish(new CanvasScaledEvent(CanvasIdentifier));
				return;
			}
			
			// Each call is removed from the build unless UNITY_ANDROID or UNITY_IOS respectively is
			// defined; the scaler then keeps its inspector value, and that value is what gets recorded.
			OnAndroid(scaler);
			OnIos(scaler);
			GlobalMatchWidthOrHeightValue = scaler.matchWidthOrHeight;
			Publish(new CanvasScaledEvent(CanvasIdentifier));
		}

		private void OnGUI()
		{
			if(!_debugGui || !UnityEngine.Debug.isDebugBuild) return;

			GUIStyle style = new GUIStyle {fontSize = 40};
			GUI.Label(
				new Rect(10, 10, 400, 500),
				$"A: {this._aspect}",
				style
			);
		}


		[Conditional("UNITY_ANDROID")]
		private void OnAndroid(CanvasScaler scaler)
		{
			if (!this._forAndroid) return;

			// Under this flag only ratios of 2 or more change the scaler; other ratios keep its
			// current value.
			if (_scaleOverRatioOf2)
			{
				if (_aspect >= 2)
				{
					scaler.matchWidthOrHeight = 0f;
				}
				return;
			}

			// E.g. 1080x1920 gives 1.78, which is outside both ranges and below 2, so the match
			// becomes 0.7; 1600x2560 gives 1.6, so it becomes 1.
			if (_aspect > 1.45f && _aspect < 1.7f || _aspect > 1.3f && _aspect < 1.38f)
			{
				scaler.matchWidthOrHeight = 1f;
			}
			else if (_aspect >= 2)
			{
				scaler.matchWidthOrHeight = 0f;
			}
			else
			{
				scaler.matchWidthOrHeight = 0.7f;
			}
		}


		[Conditional("UNITY_IOS")]
		private void OnIos(CanvasScaler scaler)
		{
			if(!this._forIos) return;
			
			if (_scaleOverRatioOf2)
			{
				if (_aspect >= 2)
				{
					scaler.matchWidthOrHeight = 0f;
				}
				return;
			}

			// Here only ratios between 1.3 and 1.4 match height, e.g. 1536x2048 gives 1.33.
			if (_aspect > 1.3 && _aspect < 1.4f)
			{
				scaler.matchWidthOrHeight = 1f;
			}else if (_aspect >= 2)
			{
				scaler.matchWidthOrHeight = 0f;
			}
			else
			{
				scaler.matchWidthOrHeight = 0.7f;
			}
		}
	}
}
