/*
 * Converts a LatencyCheckerRequest to and from ZeroFormatter bytes. It holds one DateTime, which
 * is written and read by the resolver's default DateTime formatter. The payload has a fixed length
 * of 12 bytes, and Serialize reserves all of it before writing.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class LatencyCheckerRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, LatencyCheckerRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, DateTime> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public LatencyCheckerRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, DateTime>.Default;
        }

        public override int? GetLength()
        {
            // 12 is the fixed length declared for the single DateTime field, and EnsureCapacity
            // uses the same number.
            return 12;
        }

        public override int Serialize(ref byte[] bytes, int offset, LatencyCheckerRequest value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 12);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.DateTime);
            return offset - startOffset;
        }

        public override LatencyCheckerRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            // byteSize takes whatever size the DateTime formatter reports for this read.
            var __dateTime = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new LatencyCheckerRequest(__dateTime);
        }
    }
}
