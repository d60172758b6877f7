/*
 * Converts a MatchChangeReadyStatusRequest to and from a fixed 5-byte ZeroFormatter payload. The
 * bool ready flag is written first and the int player network id after it. Both formatters are
 * resolved in the constructor. Serialize reserves the full length and then writes in that order,
 * and Deserialize mirrors it.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class MatchChangeReadyStatusRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, MatchChangeReadyStatusRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, bool> formatter0;
        readonly Formatter<TTypeResolver, int> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public MatchChangeReadyStatusRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, bool>.Default;
            this.formatter1 = Formatter<TTypeResolver, int>.Default;
        }

        public override int? GetLength()
        {
            // 5 is 1 byte for the bool plus 4 for the int.
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, MatchChangeReadyStatusRequest value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 5);
            var startOffset = offset;
            // The bool comes before the int here, the reverse of the team-id-first layouts, so the
            // id starts at offset + 1.
            offset += this.formatter0.Serialize(ref bytes, offset, value.IsReady);
            offset += this.formatter1.Serialize(ref bytes, offset, value.PlayerNetworkId);
            return offset - startOffset;
        }

        public override MatchChangeReadyStatusRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            // For example, from offset 0 the flag is byte 0, the id occupies bytes 1–4, and
            // byteSize ends at 5.
            var __isReady = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __playerNetworkId = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new MatchChangeReadyStatusRequest(__isReady, __playerNetworkId);
        }
    }
}
