using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Collections
{
	/// <summary>
	/// Random picks for the game's rules. All of them draw from <see cref="Random"/>, the one
	/// shared random source, so two multiplayer clients seeded alike draw alike.
	/// </summary>
	public static class CollectionsExtension
	{
		/// <summary>
		/// A random element of the list, or the type's default for an empty list.
		/// </summary>
		public static T GetRandomElement<T>(this IList<T> list)
		{
			return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
		}

		/// <summary>
		/// A random value of the enum, never one of <paramref name="excluded"/>.
		/// </summary>
		public static T GetRandomEnum<T>(params T[] excluded) where T : struct, Enum
		{
			var l_values = ((T[])Enum.GetValues(typeof(T))).Except(excluded).ToList();
			return l_values.GetRandomElement();
		}

		/// <summary>
		/// The shared random source of the game's rules; <see cref="AssignSeed"/> restarts it.
		/// </summary>
		public static class Random
		{
			private static readonly object _lock = new object();
			private static System.Random _random = new System.Random();

			public static void AssignSeed(int seed)
			{
				lock (_lock)
				{
					_random = new System.Random(seed);
				}
			}

			/// <summary>
			/// An int from min (included) to max (excluded); min when max is not above it.
			/// </summary>
			public static int Range(int min, int max)
			{
				if (max <= min)
				{
					return min;
				}
				lock (_lock)
				{
					return _random.Next(min, max);
				}
			}

			/// <summary>
			/// A float from min to max, both included.
			/// </summary>
			public static float Range(float min, float max)
			{
				double l_sample;
				lock (_lock)
				{
					l_sample = _random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
				}
				return (float)(min + (max - min) * l_sample);
			}
		}
	}
}
