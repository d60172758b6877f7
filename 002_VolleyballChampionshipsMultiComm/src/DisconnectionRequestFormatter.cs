/*
 * Handles DisconnectionRequest as a payload of zero bytes. Nothing is written, nothing is read,
 * and deserializing always yields a new empty instance.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class DisconnectionRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, DisconnectionRequest>
        where TTypeResolver : ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 0;
        }

        public override int Serialize(ref byte[] bytes, int offset, DisconnectionRequest value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 0);
            var startOffset = offset;
            return offset - startOffset;
        }

        public override DisconnectionRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // A byteSize of 0 leaves the caller's offset unchanged, so the next value is read from
            // the same position.
            byteSize = 0;
            return new DisconnectionRequest();
        }
    }
}
