// Stands in for the Unity engine (UnityEngine.CoreModule, UnityEngine.ImageConversionModule): Texture2D, a holder
// of pixels. EncodeToPNG writes a real PNG of the pixels; LoadImage takes the size from a PNG or JPEG header and
// leaves the pixels blank (no image is decoded).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Pixels are stored bottom row first at index y * width + x. EncodeToPNG writes them top row
	/// first, 8-bit RGBA, with no filtering. After LoadImage, every pixel is the default color at
	/// the size read from the header.
	/// </summary>
	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		void Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { m_Pixels[y * width + x] = color; }
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			if (!TryReadSize(data, out int l_width, out int l_height))
				return false;
			Resize(l_width, l_height);
			return true;
		}

		static bool TryReadSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = ReadInt(data, 16, 4);
				height = ReadInt(data, 20, 4);
				return width > 0 && height > 0;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int l_i = 2;
				while (l_i + 9 < data.Length && data[l_i] == 0xFF)
				{
					byte l_marker = data[l_i + 1];
					int l_length = ReadInt(data, l_i + 2, 2);
					bool l_isFrame = l_marker >= 0xC0 && l_marker <= 0xCF && l_marker != 0xC4 && l_marker != 0xC8 && l_marker != 0xCC;
					if (l_isFrame)
					{
						height = ReadInt(data, l_i + 5, 2);
						width = ReadInt(data, l_i + 7, 2);
						return width > 0 && height > 0;
					}
					l_i += 2 + l_length;
				}
			}
			return false;
		}

		static int ReadInt(byte[] data, int offset, int count)
		{
			int l_value = 0;
			for (int l_i = 0; l_i < count; l_i++)
				l_value = (l_value << 8) | data[offset + l_i];
			return l_value;
		}

		// PNG: signature, IHDR (8-bit RGBA), one zlib-compressed IDAT of the rows (top row first), IEND.
		public byte[] EncodeToPNG()
		{
			MemoryStream l_raw = new MemoryStream();
			for (int l_y = height - 1; l_y >= 0; l_y--)
			{
				l_raw.WriteByte(0);
				for (int l_x = 0; l_x < width; l_x++)
				{
					Color32 l_c = m_Pixels[l_y * width + l_x];
					l_raw.WriteByte(l_c.r);
					l_raw.WriteByte(l_c.g);
					l_raw.WriteByte(l_c.b);
					l_raw.WriteByte(l_c.a);
				}
			}
			MemoryStream l_compressed = new MemoryStream();
			using (ZLibStream l_z = new ZLibStream(l_compressed, CompressionLevel.Optimal, true))
				l_raw.WriteTo(l_z);
			MemoryStream l_png = new MemoryStream();
			l_png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] l_header = new byte[13];
			WriteInt(l_header, 0, width);
			WriteInt(l_header, 4, height);
			l_header[8] = 8;
			l_header[9] = 6;
			WriteChunk(l_png, "IHDR", l_header);
			WriteChunk(l_png, "IDAT", l_compressed.ToArray());
			WriteChunk(l_png, "IEND", new byte[0]);
			return l_png.ToArray();
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] l_chunk = new byte[12 + data.Length];
			WriteInt(l_chunk, 0, data.Length);
			for (int l_i = 0; l_i < 4; l_i++)
				l_chunk[4 + l_i] = (byte)type[l_i];
			Array.Copy(data, 0, l_chunk, 8, data.Length);
			WriteInt(l_chunk, 8 + data.Length, (int)Crc32(l_chunk, 4, 4 + data.Length));
			stream.Write(l_chunk, 0, l_chunk.Length);
		}

		static uint Crc32(byte[] data, int offset, int count)
		{
			uint l_crc = 0xFFFFFFFF;
			for (int l_i = offset; l_i < offset + count; l_i++)
			{
				l_crc ^= data[l_i];
				for (int l_k = 0; l_k < 8; l_k++)
					l_crc = (l_crc & 1) != 0 ? 0xEDB88320 ^ (l_crc >> 1) : l_crc >> 1;
			}
			return ~l_crc;
		}
	}
}
