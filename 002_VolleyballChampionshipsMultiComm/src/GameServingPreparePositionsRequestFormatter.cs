/*
 * Converts a GameServingPreparePositionsRequest to and from a fixed 5-byte ZeroFormatter payload:
 * an int team id followed by a bool flag. Serialize reserves the full 5 bytes and then writes both
 * fields in order. Deserialize reads them back in the same order, adding each size to the offset
 * and byteSize.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class GameServingPreparePositionsRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, GameServingPreparePositionsRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;
        readonly Formatter<TTypeResolver, bool> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public GameServingPreparePositionsRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
            this.formatter1 = Formatter<TTypeResolver, bool>.Default;
        }

        public override int? GetLength()
        {
            // 5 is the 4-byte int plus the 1-byte bool.
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, GameServingPreparePositionsRequest value)
        {
            // Reserving all 5 bytes before either write means the buffer is grown at most once for
            // this value.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 5);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            offset += this.formatter1.Serialize(ref bytes, offset, value.IsTeamDown);
            return offset - startOffset;
        }

        public override GameServingPreparePositionsRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // For example, with offset 10 the int is read from 10–13, the offset becomes 14, the
            // bool is read at 14, and byteSize ends at 5.
            byteSize = 0;
            int size;
            var __teamId = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __isTeamDown = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new GameServingPreparePositionsRequest(__teamId, __isTeamDown);
        }
    }
}
