/*
 * Converts an IncrementPositionAndChangePositionRequest to and from ZeroFormatter bytes as two
 * ints: the team id and then the current position index. The layout is fixed at 8 bytes. Serialize
 * reserves that space once and writes the ints in order. Deserialize reads them back the same way.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class IncrementPositionAndChangePositionRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, IncrementPositionAndChangePositionRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;
        readonly Formatter<TTypeResolver, int> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public IncrementPositionAndChangePositionRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
            this.formatter1 = Formatter<TTypeResolver, int>.Default;
        }

        public override int? GetLength()
        {
            // 8 is two 4-byte ints. It must match the EnsureCapacity argument in Serialize.
            return 8;
        }

        public override int Serialize(ref byte[] bytes, int offset, IncrementPositionAndChangePositionRequest value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            // The index is written second, so it starts 4 bytes after the team id.
            offset += this.formatter1.Serialize(ref bytes, offset, value.CurrentPositionIndex);
            return offset - startOffset;
        }

        /// <summary>
        /// Both fields are ints, so reading them in swapped order would not fail. It would return
        /// the team id as the index and the index as the team id.
        /// </summary>
        public override IncrementPositionAndChangePositionRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __teamId = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __currentPositionIndex = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new IncrementPositionAndChangePositionRequest(__teamId, __currentPositionIndex);
        }
    }
}
