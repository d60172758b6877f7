/*
 * Converts a NetworkEntity to and from a ZeroFormatter byte buffer as two 32-bit integers,
 * NetworkIdentifier then InternalIdentifier, for a fixed total of 8 bytes. Serialize and
 * Deserialize use the same order. MatchPlayerEntity embeds this record, so this layout affects
 * where every field after it lands.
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

    public class NetworkEntityFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter1;

        public NetworkEntityFormatter()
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
        /// The record is always 8 bytes, two 4-byte integers, so an enclosing formatter can treat
        /// it as fixed-size.
        /// </summary>
        public override int? GetLength() => ((8));

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity value)
        {
            // The buffer is grown once for all 8 bytes before writing. From offset 20, the
            // identifiers fill 20–23 and 24–27, and the method returns 8.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.NetworkIdentifier);
            offset += formatter1.Serialize(ref bytes, offset, value.InternalIdentifier);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // The reads follow the write order, and byteSize grows from 0 to 4 to 8.
            global::System.Int32 __NetworkIdentifier__; {int size;__NetworkIdentifier__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __InternalIdentifier__; {int size;__InternalIdentifier__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            var value = new global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity(__NetworkIdentifier__, __InternalIdentifier__);
            return value;
        }
    }
}
