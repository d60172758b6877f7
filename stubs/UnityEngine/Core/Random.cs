// Stands in for the Unity engine (UnityEngine.CoreModule): UnityEngine.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		// Float range: min and max both included. Int range: max excluded (or min when min == max).
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (minInclusive > maxExclusive)
				return maxExclusive + 1 + s_Random.Next(minInclusive - maxExclusive);
			return s_Random.Next(minInclusive, maxExclusive);
		}

		public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double l_angle = s_Random.NextDouble() * Math.PI * 2.0;
				double l_radius = Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(Math.Cos(l_angle) * l_radius), (float)(Math.Sin(l_angle) * l_radius));
			}
		}
	}
}
