/*
 * Serializable data for one point on a path: position, rotation, two handle vectors, and a
 * separate curve type and AnimationCurve for rotation and for position. The constructor defaults
 * the handles to unit back and forward, rotation to ease-in-out 0→1, position to linear, and
 * Chained to true.
 */
using UnityEngine;

namespace CameraUtils.Paths
{
	[System.Serializable]
	public class PathPoint
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 HandlePreview;
		public Vector3 HandleNext;
		public CurveType CurveTypeRotation;
		public AnimationCurve RotationCurve;
		public CurveType CurveTypePosition;
		public AnimationCurve PositionCurve;
		public bool Chained;

		public PathPoint(Vector3 pos, Quaternion rot)
		{
			Position = pos;
			Rotation = rot;

			HandlePreview = Vector3.back;
			HandleNext = Vector3.forward;

			CurveTypeRotation = CurveType.EaseInAndOut;
			RotationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			CurveTypePosition = CurveType.Linear;
			PositionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			Chained = true;
		}
	}
}
