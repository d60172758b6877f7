// Stand-in for the ZeroFormatter serializer library: the entry point that turns a value into
// bytes and back through the formatter registered (or built in) for its type.
using System;
using ZeroFormatter.Formatters;

namespace ZeroFormatter
{
    public static class ZeroFormatterSerializer
    {
        public static byte[] Serialize<T>(T obj)
        {
            byte[] bytes = null;
            int size = Formatter<DefaultResolver, T>.Default.Serialize(ref bytes, 0, obj);
            if (bytes == null)
            {
                return new byte[0];
            }
            if (bytes.Length != size)
            {
                Array.Resize(ref bytes, size);
            }
            return bytes;
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            int byteSize;
            return Formatter<DefaultResolver, T>.Default.Deserialize(ref bytes, 0, new DirtyTracker(), out byteSize);
        }
    }
}
