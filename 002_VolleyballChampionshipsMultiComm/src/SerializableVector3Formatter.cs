/*
 * Converts a SerializableVector3 to and from a ZeroFormatter byte buffer as three floats, X, Y and
 * Z, 12 bytes in all. Serialize reserves the full 12 bytes first and then writes each component in
 * order. Deserialize reads them back in the same order and builds the vector through its
 * constructor. Positions, forces and velocities elsewhere in this document are written through
 * this layout.
 */
using VolleyballChampionshipsMultiCommonTypes;

namespace VolleyballChampionshipsMultiCommonTypes
{
    using ZeroFormatter;
    using ZeroFormatter.Internal;
    using ZeroFormatter.Formatters;
    using ZeroFormatter.Segments;

    public class SerializableVector3Formatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, float> formatter0;
        private readonly Formatter<TTypeResolver, float> formatter1;
        private readonly Formatter<TTypeResolver, float> formatter2;

        public SerializableVector3Formatter()
        {
            this.formatter0 = Formatter<TTypeResolver, float>.Default;
            this.formatter1 = Formatter<TTypeResolver, float>.Default;
            this.formatter2 = Formatter<TTypeResolver, float>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The size is fixed at 12 bytes, three 4-byte floats, so callers can size space for a
        /// vector without serializing it.
        /// </summary>
        public override int? GetLength() => ((12));

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 value)
        {
            // Capacity for all three components is ensured up front. From offset 12, X, Y and Z
            // fill bytes 12–15, 16–19 and 20–23, and the method returns 12.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 12);
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.X);
            offset += formatter1.Serialize(ref bytes, offset, value.Y);
            offset += formatter2.Serialize(ref bytes, offset, value.Z);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // The components are read in write order, with byteSize going 4, 8, 12.
            float __X__; {int size;__X__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __Y__; {int size;__Y__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __Z__; {int size;__Z__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The constructor takes X, Y and Z positionally, matching the read order above.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3(__X__, __Y__, __Z__);
            return value;
        }
    }
}
