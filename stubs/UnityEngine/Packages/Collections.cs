// Stands in for the Unity engine (UnityEngine.CoreModule, Unity.Collections): NativeSlice, a view of a run of
// values; the game only reads its length and walks it.
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
	public struct NativeSlice<T> : IEnumerable<T> where T : struct
	{
		readonly T[] m_Values;

		public int Length { get { return m_Values != null ? m_Values.Length : 0; } }

		public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)(m_Values ?? new T[0])).GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
