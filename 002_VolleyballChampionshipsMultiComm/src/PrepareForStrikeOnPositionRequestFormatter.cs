/*
 * Maps a PrepareForStrikeOnPositionRequest onto ZeroFormatter bytes as six consecutive fields: an
 * Int32, a SerializableVector2Int, a SerializableVector3, a Single and two Booleans. Both
 * directions depend on the six child formatters resolved in the constructor and on one shared
 * field order. Serialize adds up what each child writes; Deserialize adds up what each child
 * consumes while collecting the six values for the constructor. No fixed length is reported, so
 * space is grown by the child formatters through the ref buffer rather than reserved here.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class PrepareForStrikeOnPositionRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.PrepareForStrikeOnPositionRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The index n in formatterN is that field's position on the wire, from PlayerNetworkId at
        /// 0 to Swipe at 5.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Single> formatter3;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter4;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter5;

        /// <summary>
        /// A dirty tracker is skipped only when all six children report they don't use one.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        public PrepareForStrikeOnPositionRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>.Default;
            this.formatter2 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter3 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter4 = Formatter<TTypeResolver, System.Boolean>.Default;
            this.formatter5 = Formatter<TTypeResolver, System.Boolean>.Default;
        }

        /// <summary>
        /// Null because the total isn't declared as a constant; a containing formatter must
        /// serialize the value to learn its size.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.PrepareForStrikeOnPositionRequest value)
        {
            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.PlayerNetworkId); // Int32
            // The SerializableVector2Int goes straight after the Int32, and the size its formatter
            // returns moves offset to where the vector that follows begins.
            offset += formatter1.Serialize(ref bytes, offset, value.TeamContenderIds); // SerializableVector2Int
            offset += formatter2.Serialize(ref bytes, offset, value.Target); // SerializableVector3
            offset += formatter3.Serialize(ref bytes, offset, value.TimeToTarget); // Single
            offset += formatter4.Serialize(ref bytes, offset, value.Imitate); // Boolean
            offset += formatter5.Serialize(ref bytes, offset, value.Swipe); // Boolean

            return offset - startOffset;
        }

        /// <summary>
        /// Each call's segmentSize becomes the next field's start, so a wrong size from any child
        /// shifts every later field to the wrong place.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.PrepareForStrikeOnPositionRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector2Int
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult3 = formatter2.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector3
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult4 = formatter3.Deserialize(ref bytes, offset, tracker, out segmentSize); // Single
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult41 = formatter4.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult42 = formatter5.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;

            // Argument order follows read order; the two Booleans are formatterResult41 and
            // formatterResult42, Imitate then Swipe.
            return new VolleyballChampionshipsMultiCommonTypes.PrepareForStrikeOnPositionRequest(formatterResult1, formatterResult2, formatterResult3, formatterResult4, formatterResult41, formatterResult42);
        }
    }
}
