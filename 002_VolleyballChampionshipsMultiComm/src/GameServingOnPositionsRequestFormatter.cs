/*
 * Converts a GameServingOnPositionsRequest to and from ZeroFormatter bytes. Its only content is an
 * int team id, so the payload is always 4 bytes.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class GameServingOnPositionsRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, GameServingOnPositionsRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public GameServingOnPositionsRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
        }

        public override int? GetLength()
        {
            // The fixed length equals the int field's 4 bytes. Changing the field list without
            // updating this and the EnsureCapacity value would make the two disagree.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, GameServingOnPositionsRequest value)
        {
            // Capacity is reserved before the int is written, so the buffer may be reallocated
            // here through the ref parameter.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            return offset - startOffset;
        }

        public override GameServingOnPositionsRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __teamId = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            // byteSize ends at 4, the size reported by the int formatter.
            return new GameServingOnPositionsRequest(__teamId);
        }
    }
}
