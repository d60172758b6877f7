/*
 * An immutable event carrying a world position, a zoom value and a lerp multiplier, all set once
 * in the constructor.
 */
using Core.InternalCommunication;
using UnityEngine;

namespace CameraUtils
{
	public class ZoomTargetEvent : CoreGameEvent
	{
		public Vector3 Position { get; }

		public float Zoom { get; }

		public float LerpMultiplier { get; }

		public ZoomTargetEvent(Vector3 position, float zoom, float lerpMultiplier)
		{
			Position = position;
			Zoom = zoom;
			LerpMultiplier = lerpMultiplier;
		}
	}
}
