// Stands in for the Unity engine (UnityEngine.CoreModule, UnityEngine.ImageConversionModule): Texture2D, a plain
// holder of pixels.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { m_Pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return m_Pixels[y * width + x]; }
		public void Apply() { }
	}
}
