// Stands in for the Unity engine (UnityEngine.CoreModule): RectTransform, a Transform with a rectangle laid out
// against its parent's rectangle by anchors, pivot and size delta.
namespace UnityEngine
{
	/// <summary>
	/// The rectangle and anchoredPosition are worked out on each read from the anchors, pivot, size
	/// delta and the parent's rectangle. Changing anchors or pivot keeps anchoredPosition and moves
	/// localPosition.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		[SerializeField]
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField]
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField]
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField]
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { Vector2 l_pos = anchoredPosition; m_AnchorMin = value; anchoredPosition = l_pos; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { Vector2 l_pos = anchoredPosition; m_AnchorMax = value; anchoredPosition = l_pos; }
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { Vector2 l_pos = anchoredPosition; m_Pivot = value; anchoredPosition = l_pos; }
		}

		// The point of the parent's rectangle (in its local space) that anchoredPosition is measured from.
		Vector2 AnchorReference
		{
			get
			{
				RectTransform l_parent = m_Parent as RectTransform;
				if (l_parent == null)
					return Vector2.zero;
				Rect l_pr = l_parent.rect;
				Vector2 l_anchor = new Vector2(
					Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
					Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
				return l_pr.min + Vector2.Scale(l_pr.size, l_anchor);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set
			{
				Vector2 l_p = value + AnchorReference;
				localPosition = new Vector3(l_p.x, l_p.y, localPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 l_size = m_SizeDelta;
				RectTransform l_parent = m_Parent as RectTransform;
				if (l_parent != null)
					l_size += Vector2.Scale(l_parent.rect.size, m_AnchorMax - m_AnchorMin);
				return new Rect(-Vector2.Scale(m_Pivot, l_size), l_size);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Vector2 l_offsetMax = offsetMax;
				m_SizeDelta = l_offsetMax - value;
				anchoredPosition = value + Vector2.Scale(m_SizeDelta, m_Pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Vector2 l_offsetMin = offsetMin;
				m_SizeDelta = value - l_offsetMin;
				anchoredPosition = l_offsetMin + Vector2.Scale(m_SizeDelta, m_Pivot);
			}
		}
	}
}
