/*
 * Extension checks for whether a contender appears in an exclusion list or array, where a null or
 * empty collection excludes nobody.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public static class ContendersUtils
	{
		public static bool IsPlayerOnExcludedList(this ContenderScript contender, List<ContenderScript> excludedContenders)
		{
			if (excludedContenders == null || excludedContenders.Count == 0)
				return false;

			return excludedContenders.Contains(contender);
		}
		
		public static bool IsPlayerOnExcludedList(this ContenderScript contender, ContenderScript[] excludedContenders)
		{
			// The array form also answers false for a null contender and compares each entry with
			// ==.
			if (contender == null || excludedContenders == null || excludedContenders.Length == 0)
				return false;

			foreach (var c in excludedContenders)
			{
				if (c == contender)
				{
					return true;
				}
			}

			return false;
		}
	}
}
