/*
 * Converts a ContenderPositionLerpRequest to and from ZeroFormatter bytes as two int ids followed
 * by a position vector. Each field has its own default formatter, taken from the resolver in the
 * constructor. Serialize and Deserialize walk those formatters in the same order, and each adds
 * the size written or read to the running offset. Swapping the two int lines in either method
 * would still compile, but it would silently exchange team and contender ids between sender and
 * receiver.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class ContenderPositionLerpRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, ContenderPositionLerpRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;
        readonly Formatter<TTypeResolver, int> formatter1;
        readonly Formatter<TTypeResolver, SerializableVector3> formatter2;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker; } }

        public ContenderPositionLerpRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
            this.formatter1 = Formatter<TTypeResolver, int>.Default;
            this.formatter2 = Formatter<TTypeResolver, SerializableVector3>.Default;
        }

        /// <summary>
        /// Null means no fixed size is promised, so no EnsureCapacity call is made before writing.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, ContenderPositionLerpRequest value)
        {
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            offset += this.formatter1.Serialize(ref bytes, offset, value.ContenderId);
            offset += this.formatter2.Serialize(ref bytes, offset, value.Position);
            return offset - startOffset;
        }

        /// <summary>
        /// The third value is passed to the constructor as its third argument, so the constructor's
        /// parameter order must match the wire order.
        /// </summary>
        public override ContenderPositionLerpRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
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
            return new ContenderPositionLerpRequest(__teamId, __contenderId, __newPosition);
        }
    }
}
