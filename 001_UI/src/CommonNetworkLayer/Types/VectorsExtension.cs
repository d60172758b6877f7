using Unity.Mathematics;
using UnityEngine;

namespace CommonNetworkLayer.Types
{
	public static class VectorsExtension
	{
		/// <summary>
		/// The six equal parts of a circle, counted from the +x axis towards +z.
		/// </summary>
		public enum CirclePart
		{
			First,
			Second,
			Third,
			Fourth,
			Fifth,
			Sixth
		}

		/// <summary>
		/// Time to cover the straight distance between the two points at the given speed.
		/// </summary>
		public static float CalculateTimeForSpeed(this Vector3 fromPosition, Vector3 toPosition, float speed)
		{
			return Vector3.Distance(fromPosition, toPosition) / speed;
		}

		public static Vector3 MoveVectorInDirection(this Vector3 vector, Vector3 direction, float distance)
		{
			return vector + direction * distance;
		}

		/// <summary>
		/// The point as the other side of the court sees it: x and z negated, height kept.
		/// </summary>
		public static Vector3 RevertWithoutY(this Vector3 vector)
		{
			return new Vector3(-vector.x, vector.y, -vector.z);
		}

		/// <summary>
		/// The point at the middle of the given sixth of a circle around the centre, on the court
		/// plane.
		/// </summary>
		public static Vector3 PositionInCircle(this Vector3 center, float radius, CirclePart part)
		{
			float l_angle = (int) part * 60f * Mathf.Deg2Rad;
			return center + new Vector3(Mathf.Cos(l_angle), 0f, Mathf.Sin(l_angle)) * radius;
		}

		/// <summary>
		/// Degrees between the court's forward axis and the way from this point to the other, on the
		/// court plane.
		/// </summary>
		public static float AngleBetweenPositions(this Vector3 fromPosition, Vector3 toPosition)
		{
			Vector3 l_direction = toPosition - fromPosition;
			l_direction.y = 0f;
			return Vector3.Angle(Vector3.forward, l_direction);
		}

		public static float2 ToFloat2(this Vector3 vector)
		{
			return new float2(vector.x, vector.y);
		}
	}
}
