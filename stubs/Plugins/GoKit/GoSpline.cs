// Stands in for GoKit's GoSpline (global namespace): a path through nodes, walked by length, in straight lines or
// through a Catmull-Rom curve. A named path is read from the TextAsset of that name under Resources (x y z numbers,
// three per node); without one the path has no nodes and a tween along it leaves the position alone.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoSpline
{
	private readonly List<Vector3> m_nodes = new List<Vector3>();
	private readonly bool m_straightLines;

	public GoSpline(string pathAssetName, bool useStraightLines = false)
	{
		m_straightLines = useStraightLines;
		var l_asset = Resources.Load<TextAsset>(pathAssetName);
		if (l_asset == null)
			return;
		var l_numbers = l_asset.text.Split(new[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
		for (var i = 0; i + 2 < l_numbers.Length; i += 3)
			m_nodes.Add(new Vector3(Parse(l_numbers[i]), Parse(l_numbers[i + 1]), Parse(l_numbers[i + 2])));
	}

	internal int nodeCount
	{
		get { return m_nodes.Count; }
	}

	/// <summary>The point at the fraction 0..1 of the path's length.</summary>
	internal Vector3 getPointOnPath(float t)
	{
		if (m_nodes.Count == 1)
			return m_nodes[0];
		var l_lengths = new float[m_nodes.Count - 1];
		var l_total = 0f;
		for (var i = 0; i < l_lengths.Length; i++)
			l_total += l_lengths[i] = Vector3.Distance(m_nodes[i], m_nodes[i + 1]);
		var l_distance = Mathf.Clamp01(t) * l_total;
		var l_segment = 0;
		while (l_segment < l_lengths.Length - 1 && l_distance > l_lengths[l_segment])
			l_distance -= l_lengths[l_segment++];
		var l_local = l_lengths[l_segment] > 0f ? Mathf.Clamp01(l_distance / l_lengths[l_segment]) : 0f;
		var l_from = m_nodes[l_segment];
		var l_to = m_nodes[l_segment + 1];
		if (m_straightLines)
			return Vector3.Lerp(l_from, l_to, l_local);
		var l_before = l_segment > 0 ? m_nodes[l_segment - 1] : l_from;
		var l_after = l_segment + 2 < m_nodes.Count ? m_nodes[l_segment + 2] : l_to;
		var l_t2 = l_local * l_local;
		var l_t3 = l_t2 * l_local;
		return 0.5f * (2f * l_from + (l_to - l_before) * l_local
			+ (2f * l_before - 5f * l_from + 4f * l_to - l_after) * l_t2
			+ (3f * l_from - l_before - 3f * l_to + l_after) * l_t3);
	}

	private static float Parse(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
