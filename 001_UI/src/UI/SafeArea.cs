/*
 * Pulls UI rectangles in from the screen edges by fixed amounts when safe-area layout is switched
 * on, and announces that choice once per run. Start, or the first Update when _scaleOnUpdate is
 * set, calls ScaleIfPossible. That method derives _trueAspect, _trueDevice and _layoutSafeArea,
 * then calls LayoutSafeArea, which may set the static UseSafeAreaLayout and applies the offsets
 * chosen by _safeAreaType to _safeAreaPrefab and _mainContainer. After that, each Update tries to
 * publish UseSafeAreaEvent while _layoutSafeArea is true, but the static _eventPushed flag lets
 * only the first publish through across all instances.
 */
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class SafeArea : Core.CoreBehaviour
	{
		/// <summary>
		/// Offsets are in canvas units: TOP and BOTTOM inset the safe-area object, and the margin
		/// values inset the main container.
		/// </summary>
		public const float TOP = 44;
		public const float TOP_MARGIN = 20;
		public const float BOTTOM = 32;
		public const float BOTTOM_MARGIN = 10;
		public const float LEFT_MARGIN = 10;
		public const float RIGHT_MARGIN = 10;

		[SerializeField] private GameObject _safeAreaPrefab;
		[SerializeField] private GameObject _mainContainer;
		[SerializeField] private SafeAreaType _safeAreaType;

		/// <summary>
		/// Static, so once any instance has published UseSafeAreaEvent, no instance publishes it
		/// again.
		/// </summary>
		private static bool _eventPushed;

		public static bool UseSafeAreaLayout = false;

		[SerializeField] private bool _independentSafeArea;
		[SerializeField] private bool _doNotSetGlobalAreaUse;
		[SerializeField] private bool _scaleOnUpdate;
		[SerializeField] private bool _iOsOver2Ratio = true;
		[SerializeField] private bool _androidOver2Ratio;
		[SerializeField] private bool _layoutSafeArea;
		[SerializeField] private bool _trueAspect;
		[SerializeField] private bool _trueDevice;

		private void Start()
		{
			// With _scaleOnUpdate set, scaling waits for the first Update instead.
			if (_scaleOnUpdate)
				return;

			ScaleIfPossible();
		}

		private void ScaleIfPossible()
		{
			// Only a global match value of exactly 0 counts as true aspect. When neither this nor
			// _independentSafeArea holds, _trueDevice and _layoutSafeArea keep their serialized
			// values.
			_trueAspect = CanvasScalerModify.GlobalMatchWidthOrHeightValue == 0;
			if (_trueAspect || _independentSafeArea)
			{
				_trueDevice = _androidOver2Ratio;

				// Example: _androidOver2Ratio false and _independentSafeArea true gives
				// _layoutSafeArea true but _trueDevice false, so offsets are applied without
				// turning on the global UseSafeAreaLayout.
				_layoutSafeArea = _androidOver2Ratio || _independentSafeArea;
			}

			LayoutSafeArea();
		}

		private void Update()
		{
			if (_scaleOnUpdate)
			{
				// Cleared first so the scaling runs on one frame only.
				_scaleOnUpdate = false;
				ScaleIfPossible();
			}

			if (_layoutSafeArea)
			{
				InvokeSafeAreaSetIfNotEmitted();
			}
		}

		private void InvokeSafeAreaSetIfNotEmitted()
		{
			if (_eventPushed)
			{
				return;
			}
			
			_eventPushed = true;
			Publish(new UseSafeAreaEvent());
		}

		private void LayoutSafeArea()
		{
			if (!_layoutSafeArea)
				return;

			// The global flag is only set to true here; this class never resets it.
			if (_trueAspect && _trueDevice && !_doNotSetGlobalAreaUse)
			{
				UseSafeAreaLayout = true;
			}

			// An enum value without a case leaves both rectangles untouched.
			switch (_safeAreaType)
			{
				case SafeAreaType.FullScreen:
					LayoutFullScreen();
					break;
				case SafeAreaType.TopAndTopBottomMargins:
					LayoutTopAndTopBottomMargins();
					break;
				case SafeAreaType.BottomAndTopBottomMargins:
					LayoutBottomAndTopBottomMargins();
					break;
				case SafeAreaType.BottomAndBottomMargins:
					LayoutBottomAndBottomMargins();
					break;
				case SafeAreaType.TopAndTopMargins:
					LayoutTopAndTopMargins();
					break;
				case SafeAreaType.BottomAndBottomRightLeftMargins:
					LayoutBottomAndBottomRightLeftMargins();
					break;
			}
		}

		private void LayoutFullScreen()
		{
			if (_safeAreaPrefab != null)
			{
				// offsetMin.y of 32 lifts the bottom edge 32 units and offsetMax.y of -44 drops
				// the top edge 44 units, so the safe-area object loses 76 units of height.
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM);
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP);
			}

			if (_mainContainer != null)
			{
				// The main container is inset 10 on the left, right and bottom, and 20 at the top.
				_mainContainer.GetComponent<RectTransform>().offsetMin = new Vector2(LEFT_MARGIN, BOTTOM_MARGIN);
				_mainContainer.GetComponent<RectTransform>().offsetMax = new Vector2(-RIGHT_MARGIN, -TOP_MARGIN);
			}
		}

		private void LayoutTopAndTopBottomMargins()
		{
			if (_safeAreaPrefab != null)
			{
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP);
			}

			if (_mainContainer != null)
			{
				_mainContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM_MARGIN);
				_mainContainer.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP_MARGIN);
			}
		}

		private void LayoutBottomAndTopBottomMargins()
		{
			if (_safeAreaPrefab != null)
			{
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM);
			}

			if (_mainContainer != null)
			{
				_mainContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM_MARGIN);
				_mainContainer.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP_MARGIN);
			}
		}

		private void LayoutBottomAndBottomMargins()
		{
			if (_safeAreaPrefab != null)
			{
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM);
			}

			if (_mainContainer != null)
			{
				// The literal 10 equals BOTTOM_MARGIN.
				_mainContainer.GetComponent<RectTransform>().offsetMin = new Vector2(0, 10);
			}
		}

		private void LayoutTopAndTopMargins()
		{
			if (_safeAreaPrefab != null)
			{
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP);
			}

			if (_mainContainer != null)
			{
				_mainContainer.GetComponent<RectTransform>().offsetMax = new Vector2(0, -TOP_MARGIN);
			}
		}

		private void LayoutBottomAndBottomRightLeftMargins()
		{
			if (_safeAreaPrefab != null)
			{
				_safeAreaPrefab.GetComponent<RectTransform>().offsetMin = new Vector2(0, BOTTOM);
			}

			if (_mainContainer != null)
			{
				_mainContainer.GetComponent<RectTransform>().offsetMin = new Vector2(LEFT_MARGIN, 10);
				// The right inset reuses LEFT_MARGIN; both are 10.
				_mainContainer.GetComponent<RectTransform>().offsetMax = new Vector2(-LEFT_MARGIN, 0);
			}
		}
	}
}
