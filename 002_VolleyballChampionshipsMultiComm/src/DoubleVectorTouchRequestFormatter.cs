/*
 * Converts a DoubleVectorTouchRequest to and from ZeroFormatter bytes as three consecutive
 * vectors: Begin, Break and End. The same SerializableVector3 formatter type is resolved three
 * times in the constructor, once for each field. Serialize writes the vectors in that order from
 * the given offset. Deserialize reads them back in the same order, moving the offset on by each
 * reported size. The three fields share one type, so a reordering error would not fail. It would
 * simply exchange points between the ends of the connection.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{

    // Generated Code
    public class DoubleVectorTouchRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, DoubleVectorTouchRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, SerializableVector3> formatter0;
        readonly Formatter<TTypeResolver, SerializableVector3> formatter1;
        readonly Formatter<TTypeResolver, SerializableVector3> formatter2;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker; } }

        public DoubleVectorTouchRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, SerializableVector3>.Default;
            this.formatter2 = Formatter<TTypeResolver, SerializableVector3>.Default;
        }

        /// <summary>
        /// Null means no fixed length is reported, and Serialize makes no upfront capacity
        /// reservation.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, DoubleVectorTouchRequest value)
        {
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.Begin);
            offset += this.formatter1.Serialize(ref bytes, offset, value.Break);
            offset += this.formatter2.Serialize(ref bytes, offset, value.End);
            return offset - startOffset;
        }

        public override DoubleVectorTouchRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __begin = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __break = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __end = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            // The values go to the constructor in read order. For example, if each vector took 12
            // bytes, byteSize would be 36.
            return new DoubleVectorTouchRequest(__begin, __break, __end);
        }
    }
}
