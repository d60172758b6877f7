/*
 * Gives DoChangesRequest an empty binary form: GetLength is 0, Serialize writes nothing and
 * returns 0, and Deserialize consumes no bytes.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class DoChangesRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, DoChangesRequest>
        where TTypeResolver : ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 0;
        }

        public override int Serialize(ref byte[] bytes, int offset, DoChangesRequest value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 0);
            var startOffset = offset;
            return offset - startOffset;
        }

        public override DoChangesRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // A new instance is built on every call, so two deserializations never share an
            // object.
            return new DoChangesRequest();
        }
    }
}
