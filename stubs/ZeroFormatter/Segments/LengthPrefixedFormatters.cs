// Stand-in for the ZeroFormatter serializer library: the variable-length (length-prefixed)
// formatters: string, byte[] and T[]. Each writes an Int32 count first, -1 for null.
using System.Text;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Segments
{
    public class StringFormatter<TTypeResolver> : Formatter<TTypeResolver, string>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, string value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            byte[] utf8 = Encoding.UTF8.GetBytes(value);
            BinaryUtil.WriteInt32(ref bytes, offset, utf8.Length);
            return 4 + BinaryUtil.WriteBytes(ref bytes, offset + 4, utf8);
        }

        public override string Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int length = BinaryUtil.ReadInt32(ref bytes, offset);
            if (length == -1)
            {
                byteSize = 4;
                return null;
            }
            byteSize = 4 + length;
            return Encoding.UTF8.GetString(bytes, offset + 4, length);
        }
    }

    public class ByteArrayFormatter<TTypeResolver> : Formatter<TTypeResolver, byte[]>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, byte[] value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            BinaryUtil.WriteInt32(ref bytes, offset, value.Length);
            return 4 + BinaryUtil.WriteBytes(ref bytes, offset + 4, value);
        }

        public override byte[] Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int length = BinaryUtil.ReadInt32(ref bytes, offset);
            if (length == -1)
            {
                byteSize = 4;
                return null;
            }
            byteSize = 4 + length;
            return BinaryUtil.ReadBytes(ref bytes, offset + 4, length);
        }
    }

    public class ArrayFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T[]>
        where TTypeResolver : ITypeResolver, new()
    {
        public override bool NoUseDirtyTracker
        {
            get { return Formatter<TTypeResolver, T>.Default.NoUseDirtyTracker; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, T[] value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            var elementFormatter = Formatter<TTypeResolver, T>.Default;
            int startOffset = offset;
            offset += BinaryUtil.WriteInt32(ref bytes, offset, value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                offset += elementFormatter.Serialize(ref bytes, offset, value[i]);
            }
            return offset - startOffset;
        }

        public override T[] Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int length = BinaryUtil.ReadInt32(ref bytes, offset);
            byteSize = 4;
            if (length == -1)
            {
                return null;
            }
            var elementFormatter = Formatter<TTypeResolver, T>.Default;
            var result = new T[length];
            offset += 4;
            for (int i = 0; i < length; i++)
            {
                int size;
                result[i] = elementFormatter.Deserialize(ref bytes, offset, tracker, out size);
                offset += size;
                byteSize += size;
            }
            return result;
        }
    }
}
