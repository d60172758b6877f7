using UnityEngine;
using VolleyballChampionshipsMultiCommonTypes;

namespace CommonNetworkLayer.Types
{
	public static class VectorsExtension
	{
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
	}
}
