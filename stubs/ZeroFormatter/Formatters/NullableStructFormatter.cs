// Stand-in for the ZeroFormatter serializer library: the formatter for T? that 002's
// initializer registers around each struct's own formatter: a has-value byte, then the
// struct's bytes only when there is a value.
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    public class NullableStructFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T?>
        where TTypeResolver : ITypeResolver, new()
        where T : struct
    {
        readonly Formatter<TTypeResolver, T> innerFormatter;

        public NullableStructFormatter(Formatter<TTypeResolver, T> innerFormatter)
        {
            this.innerFormatter = innerFormatter;
        }

        public override bool NoUseDirtyTracker
        {
            get { return innerFormatter.NoUseDirtyTracker; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, T? value)
        {
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (!value.HasValue)
            {
                return 1;
            }
            return 1 + innerFormatter.Serialize(ref bytes, offset + 1, value.Value);
        }

        public override T? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                byteSize = 1;
                return null;
            }
            int size;
            T value = innerFormatter.Deserialize(ref bytes, offset + 1, tracker, out size);
            byteSize = 1 + size;
            return value;
        }
    }
}
