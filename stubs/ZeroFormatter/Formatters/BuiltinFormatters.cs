// Stand-in for the ZeroFormatter serializer library: the built-in formatters for the primitive
// field types the generated formatters use (little-endian, fixed length) and their lookup.
using System;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    internal static class BuiltinFormatters
    {
        internal static object Resolve<TTypeResolver>(Type type)
            where TTypeResolver : ITypeResolver, new()
        {
            if (type == typeof(int)) return new Int32Formatter<TTypeResolver>();
            if (type == typeof(float)) return new SingleFormatter<TTypeResolver>();
            if (type == typeof(byte)) return new ByteFormatter<TTypeResolver>();
            if (type == typeof(bool)) return new BooleanFormatter<TTypeResolver>();
            if (type == typeof(long)) return new Int64Formatter<TTypeResolver>();
            if (type == typeof(DateTime)) return new DateTimeFormatter<TTypeResolver>();
            if (type == typeof(string)) return new Segments.StringFormatter<TTypeResolver>();
            if (type == typeof(byte[])) return new Segments.ByteArrayFormatter<TTypeResolver>();
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Activator.CreateInstance(typeof(Segments.ArrayFormatter<,>).MakeGenericType(typeof(TTypeResolver), type.GetElementType()));
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                Type innerFormatterType = typeof(Formatter<,>).MakeGenericType(typeof(TTypeResolver), underlying);
                object inner = innerFormatterType.GetProperty("Default").GetValue(null);
                return Activator.CreateInstance(typeof(NullableStructFormatter<,>).MakeGenericType(typeof(TTypeResolver), underlying), inner);
            }
            // Unlisted types give null; ZeroFormatter's own resolver also covers other primitives
            // such as short, double, char and decimal.
            return null;
        }
    }

    public class Int32Formatter<TTypeResolver> : Formatter<TTypeResolver, int>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, int value)
        {
            return BinaryUtil.WriteInt32(ref bytes, offset, value);
        }

        public override int Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    public class Int64Formatter<TTypeResolver> : Formatter<TTypeResolver, long>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() { return 8; }

        public override int Serialize(ref byte[] bytes, int offset, long value)
        {
            return BinaryUtil.WriteInt64(ref bytes, offset, value);
        }

        public override long Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 8;
            return BinaryUtil.ReadInt64(ref bytes, offset);
        }
    }

    public class SingleFormatter<TTypeResolver> : Formatter<TTypeResolver, float>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() { return 4; }

        public override int Serialize(ref byte[] bytes, int offset, float value)
        {
            return BinaryUtil.WriteSingle(ref bytes, offset, value);
        }

        public override float Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return BinaryUtil.ReadSingle(ref bytes, offset);
        }
    }

    public class ByteFormatter<TTypeResolver> : Formatter<TTypeResolver, byte>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() { return 1; }

        public override int Serialize(ref byte[] bytes, int offset, byte value)
        {
            return BinaryUtil.WriteByte(ref bytes, offset, value);
        }

        public override byte Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 1;
            return BinaryUtil.ReadByte(ref bytes, offset);
        }
    }

    public class BooleanFormatter<TTypeResolver> : Formatter<TTypeResolver, bool>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() { return 1; }

        public override int Serialize(ref byte[] bytes, int offset, bool value)
        {
            return BinaryUtil.WriteBoolean(ref bytes, offset, value);
        }

        public override bool Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 1;
            return BinaryUtil.ReadBoolean(ref bytes, offset);
        }
    }

    /// <summary>DateTime as its 8-byte binary form (ticks and kind), so it reads back unchanged.</summary>
    public class DateTimeFormatter<TTypeResolver> : Formatter<TTypeResolver, DateTime>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Eight bytes here; ZeroFormatter's own DateTime formatter writes 12 (UTC seconds as a
        /// long plus nanoseconds as an int), so these bytes do not match the library's.
        /// </summary>
        public override int? GetLength() { return 8; }

        public override int Serialize(ref byte[] bytes, int offset, DateTime value)
        {
            return BinaryUtil.WriteInt64(ref bytes, offset, value.ToBinary());
        }

        public override DateTime Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 8;
            return DateTime.FromBinary(BinaryUtil.ReadInt64(ref bytes, offset));
        }
    }
}
