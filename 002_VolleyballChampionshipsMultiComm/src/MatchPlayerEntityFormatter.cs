/*
 * Converts a MatchPlayerEntity to and from a ZeroFormatter byte buffer as a nested NetworkEntity,
 * a team id, two booleans and a nickname string, in that order. Serialize advances the offset by
 * each child's returned size and returns the total. Deserialize mirrors the order and builds the
 * entity through its constructor. The nickname comes last, so it is the only field whose position
 * never depends on another field's length.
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

    public class MatchPlayerEntityFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// The NetworkEntity field is encoded by whatever formatter the resolver supplies for that
        /// type. If that is the fixed 8-byte one in NetworkEntityFormatter, TeamId starts 8 bytes
        /// in.
        /// </summary>
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter1;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter2;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter3;
        private readonly Formatter<TTypeResolver, global::System.String> formatter4;

        public MatchPlayerEntityFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter2 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter3 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter4 = Formatter<TTypeResolver, global::System.String>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The length is unknown up front, because the nickname string's byte count varies with its
        /// text.
        /// </summary>
        public override int? GetLength() => default(int?);

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity value)
        {
            // With offset 0 and an 8-byte entity, TeamId fills bytes 8–11 and IsReady and
            // TeamInitiated take bytes 12 and 13.
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.Entity);
            offset += formatter1.Serialize(ref bytes, offset, value.TeamId);
            offset += formatter2.Serialize(ref bytes, offset, value.IsReady);
            offset += formatter3.Serialize(ref bytes, offset, value.TeamInitiated);
            // The nickname starts at byte 14 in that trace, and its encoded length decides the
            // value Serialize returns.
            offset += formatter4.Serialize(ref bytes, offset, value.Nickname);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // byteSize gathers the nested entity's size first, so it includes every byte read from
            // the start of the record.
            global::VolleyballChampionshipsMultiCommonTypes.NetworkEntity __Entity__; {int size;__Entity__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __TeamId__; {int size;__TeamId__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __IsReady__; {int size;__IsReady__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __TeamInitiated__; {int size;__TeamInitiated__ = formatter3.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.String __Nickname__; {int size;__Nickname__ = formatter4.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The constructor receives the values in read order; the two booleans must not be
            // swapped here or in the reads.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity(__Entity__, __TeamId__, __IsReady__, __TeamInitiated__, __Nickname__);
            return value;
        }
    }
}
