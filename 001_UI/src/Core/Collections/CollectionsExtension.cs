using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Collections
{
	/// <summary>
	/// Collection helpers of the game. The random ones draw from <see cref="Random"/>, the one
	/// shared random source, so two multiplayer clients seeded alike draw alike.
	/// </summary>
	public static class CollectionsExtension
	{
		public static void Each<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var l_element in source)
			{
				action(l_element);
			}
		}

		/// <summary>
		/// Runs the action on the elements that match the predicate.
		/// </summary>
		public static void Each<T>(this IEnumerable<T> source, Func<T, bool> predicate, Action<T> action)
		{
			foreach (var l_element in source)
			{
				if (predicate(l_element))
				{
					action(l_element);
				}
			}
		}

		/// <summary>
		/// Adds the pair unless the key is there already (the value held then stays).
		/// </summary>
		public static void AddIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, value);
			}
		}

		/// <summary>
		/// Sets the value under the key, adding the key when it is not there.
		/// </summary>
		public static void AddOrModify<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary[key] = value;
		}

		/// <summary>
		/// The value under the key, or the type's default when the key is not there.
		/// </summary>
		public static TValue GetIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryGetValue(key, out var l_value) ? l_value : default(TValue);
		}

		public static bool GetIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, out TValue value)
		{
			return dictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Shuffles the list in place and returns it.
		/// </summary>
		public static List<T> Shuffle<T>(this List<T> list)
		{
			for (int l_index = list.Count - 1; l_index > 0; l_index--)
			{
				int l_other = Random.Range(0, l_index + 1);
				var l_element = list[l_index];
				list[l_index] = list[l_other];
				list[l_other] = l_element;
			}
			return list;
		}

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
