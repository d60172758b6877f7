// Stands in for the Unity engine (UnityEngine.UI package): Graphic, Image, Text and the canvas types. They keep
// the values they are given; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;
		[SerializeField]
		Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public void SetNativeSize()
		{
			if (m_Sprite != null && rectTransform != null)
				rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField]
		string m_Text = "";
		[SerializeField]
		int m_FontSize = 14;
		[SerializeField]
		FontStyle m_FontStyle;
		[SerializeField]
		bool m_SupportRichText = true;
		[SerializeField]
		bool m_ResizeTextForBestFit;
		[SerializeField]
		int m_ResizeTextMinSize = 10;
		[SerializeField]
		int m_ResizeTextMaxSize = 40;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public bool supportRichText { get { return m_SupportRichText; } set { m_SupportRichText = value; } }
		public bool resizeTextForBestFit { get { return m_ResizeTextForBestFit; } set { m_ResizeTextForBestFit = value; } }
		public int resizeTextMinSize { get { return m_ResizeTextMinSize; } set { m_ResizeTextMinSize = value; } }
		public int resizeTextMaxSize { get { return m_ResizeTextMaxSize; } set { m_ResizeTextMaxSize = value; } }

		// No text is laid out: the preferred size is the rectangle's own.
		public virtual float minWidth { get { return 0f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float preferredWidth { get { return rectTransform != null ? rectTransform.rect.width : 0f; } }
		public virtual float preferredHeight { get { return rectTransform != null ? rectTransform.rect.height : 0f; } }
	}

	public class CanvasScaler : UIBehaviour
	{
		[SerializeField]
		float m_MatchWidthOrHeight;

		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
	}
}

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		/// <summary>
		/// Does nothing here; in Unity it brings the layout and geometry of all canvases up to
		/// date.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		float m_Alpha = 1f;
		[SerializeField]
		bool m_Interactable = true;
		[SerializeField]
		bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}
