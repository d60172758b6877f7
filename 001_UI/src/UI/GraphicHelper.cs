using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Fades of canvas groups and small helpers for graphics and button labels. The Internal* fades are coroutines for
	/// the caller to run; Show, Hide and the alpha-based visibility run on the canvas group's own game object (and stop
	/// with it). Fades use unscaled time, so they also run while the game is paused.
	/// </summary>
	public static class GraphicHelper
	{
		private const float BLINK_FADE_TIME = 1f;
		private const float BLINK_PAUSE_TIME = 0.1f;

		private static readonly Dictionary<CanvasGroup, Coroutine> _blinking = new Dictionary<CanvasGroup, Coroutine>();

		/// <summary>
		/// Fades the group in to full alpha over time seconds.
		/// </summary>
		public static void Show(this CanvasGroup canvasGroup, float time)
		{
			canvasGroup.GetComponent<MonoBehaviour>().StartCoroutine(InternalShow(canvasGroup, time));
		}

		/// <summary>
		/// Fades the group out over time seconds; onComplete runs at the end. The group keeps taking input meanwhile.
		/// </summary>
		public static void Hide(this CanvasGroup canvasGroup, float time, Action onComplete = null)
		{
			canvasGroup.GetComponent<MonoBehaviour>().StartCoroutine(InternalHide(canvasGroup, time, onComplete));
		}

		public static IEnumerator InternalShow(CanvasGroup canvasGroup, float time)
		{
			yield return Fade(canvasGroup, 1f, time);
		}

		public static IEnumerator InternalHide(CanvasGroup canvasGroup, float time, Action onComplete = null)
		{
			yield return Fade(canvasGroup, 0f, time);
			onComplete?.Invoke();
		}

		private static IEnumerator Fade(CanvasGroup canvasGroup, float targetAlpha, float time)
		{
			float l_startAlpha = canvasGroup.alpha;
			float l_elapsed = 0f;
			while (l_elapsed < time)
			{
				l_elapsed += Time.unscaledDeltaTime;
				canvasGroup.alpha = Mathf.Lerp(l_startAlpha, targetAlpha, l_elapsed / time);
				yield return null;
			}
			canvasGroup.alpha = targetAlpha;
		}

		/// <summary>
		/// Makes the group blink to draw the eye: its alpha fades out over a second and, after a short pause, back in,
		/// over and over until UnsubscribeAlphaBasedVisibility.
		/// </summary>
		public static void SubscribeAlphaBasedVisibility(this CanvasGroup canvasGroup)
		{
			UnsubscribeAlphaBasedVisibility(canvasGroup);
			_blinking[canvasGroup] = canvasGroup.GetComponent<MonoBehaviour>().StartCoroutine(Blink(canvasGroup));
		}

		/// <summary>
		/// Stops the blink and leaves the group fully visible.
		/// </summary>
		public static void UnsubscribeAlphaBasedVisibility(this CanvasGroup canvasGroup)
		{
			Coroutine l_blink;
			if (_blinking.TryGetValue(canvasGroup, out l_blink))
			{
				_blinking.Remove(canvasGroup);
				MonoBehaviour l_runner = canvasGroup.GetComponent<MonoBehaviour>();
				if (l_runner != null)
				{
					l_runner.StopCoroutine(l_blink);
				}
			}
			canvasGroup.alpha = 1f;
		}

		private static IEnumerator Blink(CanvasGroup canvasGroup)
		{
			while (true)
			{
				yield return Fade(canvasGroup, 0f, BLINK_FADE_TIME);
				yield return new WaitForSecondsRealtime(BLINK_PAUSE_TIME);
				yield return Fade(canvasGroup, 1f, BLINK_FADE_TIME);
			}
		}

		public static void SetAlpha(this Graphic graphic, float alpha)
		{
			Color l_color = graphic.color;
			l_color.a = alpha;
			graphic.color = l_color;
		}

		public static void SetAlpha(this Graphic[] graphics, float alpha)
		{
			foreach (Graphic l_graphic in graphics)
			{
				SetAlpha(l_graphic, alpha);
			}
		}

		/// <summary>
		/// Writes the text of the button's label (the Text among its children); also called as button.SetText(text).
		/// A hidden button's label is written too (the pick screen relabels its choose button while it is hidden).
		/// </summary>
		public static void SetText(this Button button, string text)
		{
			button.GetComponentInChildren<Text>(true).text = text;
		}
	}
}
