/*
 * Converts a LatencyInfoRequest to and from ZeroFormatter bytes. The payload is a single int RTT
 * value of fixed 4-byte length.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class LatencyInfoRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, LatencyInfoRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public LatencyInfoRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
        }

        public override int? GetLength()
        {
            // A fixed 4 bytes, because the only field is an int.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, LatencyInfoRequest value)
        {
            // Reserving the space first keeps the write inside the array, even when the incoming
            // buffer is too short and is replaced through ref.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.RTT);
            return offset - startOffset;
        }

        public override LatencyInfoRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __rtt = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            // byteSize is 4 after the single read, so the caller moves past exactly one int.
            return new LatencyInfoRequest(__rtt);
        }
    }
}
