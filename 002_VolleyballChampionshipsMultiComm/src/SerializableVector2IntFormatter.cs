/*
 * Converts a SerializableVector2Int to and from a ZeroFormatter byte buffer as X then Y, two
 * 32-bit integers, 8 bytes in all. The read order mirrors the write order, and both values then go
 * to the constructor. Other formatters in this document embed this pair, for example
 * TeamContenderIds and TeamContenderTouchedIds.
 */
using VolleyballChampionshipsMultiCommonTypes;
using System;

namespace VolleyballChampionshipsMultiCommonTypes
{
    using System;
    using ZeroFormatter;
    using ZeroFormatter.Internal;
    using ZeroFormatter.Formatters;
    using ZeroFormatter.Segments;

    public class SerializableVector2IntFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter1;

        public SerializableVector2IntFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::System.Int32>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The size is fixed at 8 bytes, two 4-byte integers, which lets the fields after this pair
        /// in a record sit at predictable offsets.
        /// </summary>
        public override int? GetLength() => ((8));

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int value)
        {
            // The buffer is grown once for both integers. At offset 0, X fills bytes 0–3 and Y
            // fills bytes 4–7, and the method returns 8.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.X);
            offset += formatter1.Serialize(ref bytes, offset, value.Y);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // Each read advances the local offset so that Y is read 4 bytes after X, and byteSize
            // ends at 8.
            global::System.Int32 __X__; {int size;__X__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __Y__; {int size;__Y__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // X and Y are passed to the constructor in that order.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int(__X__, __Y__);
            return value;
        }
    }
}
