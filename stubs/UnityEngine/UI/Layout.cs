// Stands in for the Unity engine (UnityEngine.UI package): ScrollRect and the layout components. They keep their
// values; no layout is computed and nothing scrolls by itself.
using System;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minWidth { get; }
		float minHeight { get; }
		float preferredWidth { get; }
		float preferredHeight { get; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : EventSystems.UIBehaviour
	{
		[SerializeField]
		RectTransform m_Content;
		[SerializeField]
		bool m_Horizontal = true;
		[SerializeField]
		bool m_Inertia = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public Vector2 velocity { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }

		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class LayoutElement : EventSystems.UIBehaviour, ILayoutElement
	{
		[SerializeField]
		float m_MinWidth = -1f;
		[SerializeField]
		float m_MinHeight = -1f;
		[SerializeField]
		float m_PreferredWidth = -1f;
		[SerializeField]
		float m_PreferredHeight = -1f;

		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}

	public class ContentSizeFitter : EventSystems.UIBehaviour
	{
		/// <summary>
		/// Empty here; in Unity it resizes the RectTransform vertically to fit the content.
		/// </summary>
		public virtual void SetLayoutVertical() { }
	}

	public abstract class LayoutGroup : EventSystems.UIBehaviour
	{
		[SerializeField]
		RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty here; in Unity it recomputes the layout under the given root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}
}
