/*
 * Converts a ContenderOnPositionRequest to and from ZeroFormatter bytes as three fields in a fixed
 * order: the team id byte, the contender id byte and the new position vector. The constructor
 * fetches the resolver's default formatter for each field type. Serialize writes the fields one
 * after another from the caller's offset. Deserialize reads them back in the same order, moving
 * the offset on by each size it is told. Both methods must keep the same field order, because
 * nothing on the wire marks which field is which.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class ContenderOnPositionRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, ContenderOnPositionRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, byte> formatter0;
        readonly Formatter<TTypeResolver, byte> formatter1;
        readonly Formatter<TTypeResolver, SerializableVector3> formatter2;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker; } }

        public ContenderOnPositionRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, byte>.Default;
            this.formatter1 = Formatter<TTypeResolver, byte>.Default;
            this.formatter2 = Formatter<TTypeResolver, SerializableVector3>.Default;
        }

        /// <summary>
        /// Returning null reports no fixed length, so Serialize reserves no capacity up front and
        /// leaves buffer growth to the field formatters.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, ContenderOnPositionRequest value)
        {
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            offset += this.formatter1.Serialize(ref bytes, offset, value.ContenderId);
            offset += this.formatter2.Serialize(ref bytes, offset, value.NewPosition);
            return offset - startOffset;
        }

        /// <summary>
        /// byteSize is the sum of the three read sizes: 1 for each byte id plus whatever the vector
        /// formatter consumed.
        /// </summary>
        public override ContenderOnPositionRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __teamId = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __contenderId = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __newPosition = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new ContenderOnPositionRequest(__teamId, __contenderId, __newPosition);
        }
    }
}
