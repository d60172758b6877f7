// Stands in for TextMeshPro (namespace TMPro): a UI text that keeps its text and lists its <link="id">...</link> tags
// in textInfo.linkInfo. Nothing is laid out here, so no screen point lies over a link: FindIntersectingLink answers -1.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		private static readonly Regex s_link = new Regex("<link=\"?([^\">]*)\"?>", RegexOptions.Singleline);

		private string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				var l_links = new List<TMP_LinkInfo>();
				foreach (Match l_match in s_link.Matches(m_text))
					l_links.Add(new TMP_LinkInfo(l_match.Groups[1].Value));
				return new TMP_TextInfo(l_links.ToArray());
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_TextInfo
	{
		public TMP_LinkInfo[] linkInfo;

		internal TMP_TextInfo(TMP_LinkInfo[] links)
		{
			linkInfo = links;
		}
	}

	public struct TMP_LinkInfo
	{
		private readonly string m_id;

		internal TMP_LinkInfo(string id)
		{
			m_id = id;
		}

		public string GetLinkID()
		{
			return m_id;
		}
	}

	public static class TMP_TextUtilities
	{
		/// <summary>The index of the link under the point, or -1; without a text layout no point is over one.</summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return -1;
		}
	}
}
