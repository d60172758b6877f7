// Stands in for the Camera Path Creator asset's CPC_CameraPath (global namespace): moves the selected camera through the
// path's points (position and rotation, straight between points) over the time PlayPath is given; the time can be
// changed while it plays, keeping how far along it is.
using System.Collections.Generic;
using UnityEngine;

public class CPC_CameraPath : MonoBehaviour
{
	[System.Serializable]
	public class CPC_Point
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public Camera selectedCamera;
	public List<CPC_Point> points = new List<CPC_Point>();

	private bool m_playing;
	private float m_duration;
	private float m_progress;

	/// <summary>Puts the camera at the start of the path.</summary>
	public void Init()
	{
		m_playing = false;
		m_progress = 0f;
		Apply();
	}

	public void PlayPath(float time)
	{
		m_duration = Mathf.Max(time, 0.001f);
		m_progress = 0f;
		m_playing = true;
		Apply();
	}

	public void StopPath()
	{
		m_playing = false;
	}

	/// <summary>A new total time; the part already travelled stays travelled.</summary>
	public void UpdateTimeInSeconds(float seconds)
	{
		m_duration = Mathf.Max(seconds, 0.001f);
	}

	private void Update()
	{
		if (!m_playing)
			return;
		m_progress += Time.deltaTime / m_duration;
		if (m_progress >= 1f)
		{
			m_progress = 1f;
			m_playing = false;
		}
		Apply();
	}

	private void Apply()
	{
		if (selectedCamera == null || points.Count == 0)
			return;
		var l_transform = selectedCamera.transform;
		if (points.Count == 1)
		{
			l_transform.position = points[0].position;
			l_transform.rotation = points[0].rotation;
			return;
		}
		var l_place = m_progress * (points.Count - 1);
		var l_index = Mathf.Min(Mathf.FloorToInt(l_place), points.Count - 2);
		var l_local = l_place - l_index;
		l_transform.position = Vector3.Lerp(points[l_index].position, points[l_index + 1].position, l_local);
		l_transform.rotation = Quaternion.LerpUnclamped(points[l_index].rotation, points[l_index + 1].rotation, l_local);
	}
}
