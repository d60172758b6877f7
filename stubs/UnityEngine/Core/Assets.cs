// Stands in for the Unity engine (UnityEngine.CoreModule, UnityEngine.AudioModule): the asset types. Art and sound
// are blank holders: they keep the values they are given and draw or play nothing.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text
		{
			get
			{
				int l_skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, l_skip, m_Bytes.Length - l_skip);
			}
		}

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Sprite : Object
	{
		[SerializeField]
		Texture2D m_Texture;
		[SerializeField]
		Rect m_Rect;
		[SerializeField]
		Vector2 m_Pivot;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
