// Stand-in for the ZeroFormatter serializer library: the little-endian read/write primitives
// the formatters call. Every Write grows the buffer as needed and returns the bytes written.
using System;
using System.Buffers.Binary;

namespace ZeroFormatter.Internal
{
    public static class BinaryUtil
    {
        /// <summary>Makes room for appendLength bytes at offset, doubling the buffer when it grows.</summary>
        public static void EnsureCapacity(ref byte[] bytes, int offset, int appendLength)
        {
            int newLength = offset + appendLength;
            if (bytes == null)
            {
                bytes = new byte[newLength];
                return;
            }
            // A full buffer grows to the larger of the needed length and double its length, with
            // no minimum, unlike ZeroFormatter's BinaryUtil, which grows to at least 256 bytes.
            if (bytes.Length < newLength)
            {
                Array.Resize(ref bytes, Math.Max(newLength, bytes.Length * 2));
            }
        }

        public static int WriteBoolean(ref byte[] bytes, int offset, bool value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = (byte)(value ? 1 : 0);
            return 1;
        }

        public static bool ReadBoolean(ref byte[] bytes, int offset)
        {
            return bytes[offset] != 0;
        }

        public static int WriteByte(ref byte[] bytes, int offset, byte value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = value;
            return 1;
        }

        public static byte ReadByte(ref byte[] bytes, int offset)
        {
            return bytes[offset];
        }

        public static int WriteInt32(ref byte[] bytes, int offset, int value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(offset, 4), value);
            return 4;
        }

        public static int ReadInt32(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(offset, 4));
        }

        public static int WriteInt64(ref byte[] bytes, int offset, long value)
        {
            EnsureCapacity(ref bytes, offset, 8);
            BinaryPrimitives.WriteInt64LittleEndian(bytes.AsSpan(offset, 8), value);
            return 8;
        }

        public static long ReadInt64(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt64LittleEndian(bytes.AsSpan(offset, 8));
        }

        public static int WriteSingle(ref byte[] bytes, int offset, float value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(offset, 4), value);
            return 4;
        }

        public static float ReadSingle(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(offset, 4));
        }

        public static int WriteBytes(ref byte[] bytes, int offset, byte[] value)
        {
            EnsureCapacity(ref bytes, offset, value.Length);
            Buffer.BlockCopy(value, 0, bytes, offset, value.Length);
            return value.Length;
        }

        public static byte[] ReadBytes(ref byte[] bytes, int offset, int count)
        {
            var result = new byte[count];
            Buffer.BlockCopy(bytes, offset, result, 0, count);
            return result;
        }
    }
}
