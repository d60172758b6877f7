// Stands in for the Unity engine (UnityEngine.CoreModule): Color, Color32 and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public float this[int index]
		{
			get { switch (index) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException("Invalid Color index!"); } }
			set { switch (index) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color index!"); } }
		}

		public static Color Lerp(Color a, Color b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Color LerpUnclamped(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			float l_max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
			float l_min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
			float l_delta = l_max - l_min;
			V = l_max;
			S = l_max > 0f ? l_delta / l_max : 0f;
			if (l_delta <= 0f)
			{
				H = 0f;
				return;
			}
			float l_h;
			if (l_max == rgbColor.r)
				l_h = (rgbColor.g - rgbColor.b) / l_delta;
			else if (l_max == rgbColor.g)
				l_h = 2f + (rgbColor.b - rgbColor.r) / l_delta;
			else
				l_h = 4f + (rgbColor.r - rgbColor.g) / l_delta;
			l_h /= 6f;
			if (l_h < 0f)
				l_h += 1f;
			H = l_h;
		}

		public static Color HSVToRGB(float H, float S, float V)
		{
			if (S <= 0f)
				return new Color(V, V, V, 1f);
			float l_h = (H - (float)Math.Floor(H)) * 6f;
			int l_i = (int)Math.Floor(l_h) % 6;
			float l_f = l_h - (float)Math.Floor(l_h);
			float l_p = V * (1f - S);
			float l_q = V * (1f - S * l_f);
			float l_t = V * (1f - S * (1f - l_f));
			switch (l_i)
			{
				case 0: return new Color(V, l_t, l_p, 1f);
				case 1: return new Color(l_q, V, l_p, 1f);
				case 2: return new Color(l_p, V, l_t, 1f);
				case 3: return new Color(l_p, l_q, V, 1f);
				case 4: return new Color(l_t, l_p, V, 1f);
				default: return new Color(V, l_p, l_q, 1f);
			}
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float b) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }
		public static Color operator *(float b, Color a) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }
		public static Color operator /(Color a, float b) { return new Color(a.r / b, a.g / b, a.b / b, a.a / b); }
		public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }
		public override bool Equals(object other) { return other is Color l_c && Equals(l_c); }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		// Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a few colour names, as HTML writes them.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(1f, 1f, 1f, 1f);
			if (string.IsNullOrEmpty(htmlString))
				return false;
			// Without a leading # only the names below are read. Unity's TryParseHtmlString also
			// reads other names, such as lime, orange, purple or navy, which give false in this
			// stub.
			if (htmlString[0] != '#')
			{
				switch (htmlString.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "green": color = new Color(0f, 0.5019608f, 0f, 1f); return true;
					case "blue": color = Color.blue; return true;
					case "white": color = Color.white; return true;
					case "black": color = Color.black; return true;
					case "yellow": color = new Color(1f, 1f, 0f, 1f); return true;
					case "cyan": color = new Color(0f, 1f, 1f, 1f); return true;
					case "magenta": color = Color.magenta; return true;
					case "gray":
					case "grey": color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f); return true;
					case "clear": color = Color.clear; return true;
					default: return false;
				}
			}
			string l_hex = htmlString.Substring(1);
			if (l_hex.Length == 3 || l_hex.Length == 4)
			{
				string l_long = "";
				foreach (char l_c in l_hex)
					l_long += new string(l_c, 2);
				l_hex = l_long;
			}
			if (l_hex.Length != 6 && l_hex.Length != 8)
				return false;
			if (!uint.TryParse(l_hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint l_value))
				return false;
			if (l_hex.Length == 6)
				l_value = (l_value << 8) | 0xFF;
			color = new Color32((byte)(l_value >> 24), (byte)(l_value >> 16), (byte)(l_value >> 8), (byte)l_value);
			return true;
		}
	}
}
