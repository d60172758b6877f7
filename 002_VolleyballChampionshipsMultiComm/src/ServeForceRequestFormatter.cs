/*
 * Turns a ServeForceRequest into ZeroFormatter bytes and back through six child formatters: two
 * SerializableVector3 values, a Single, an Int32, a ContenderTouchBallInfoData and a
 * SerializableVector2Int, in that order. Serialize writes them back to back and returns the total
 * written. Deserialize reads the same sequence, summing segment sizes into byteSize, and passes
 * the six values to the constructor positionally. The first four fields have the same types and
 * order as in NetForceRequestFormatter, with two more fields appended.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class ServeForceRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ServeForceRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 and formatter1 are the same type bound to Force and BallPosition; only their
        /// position in the two methods keeps the vectors apart.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Single> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter3;
        /// <summary>
        /// ContenderTouchBallInfoData gets its own resolved formatter, and the bytes it takes are
        /// whatever that formatter reports.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData> formatter4;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter5;

        /// <summary>
        /// Needs a tracker if any of the six children does.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        public ServeForceRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter3 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter4 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData>.Default;
            this.formatter5 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>.Default;
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.ServeForceRequest value)
        {
            // The difference from startOffset is the return value; no EnsureCapacity runs here, so
            // each child grows the ref buffer for its own part.
            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.Force); // SerializableVector3
            offset += formatter1.Serialize(ref bytes, offset, value.BallPosition); // SerializableVector3
            offset += formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition); // Single
            offset += formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId); // Int32
            // TouchData follows PlayerNetworkId and precedes TeamContenderIds; reordering these
            // lines needs the same change in Deserialize or the values are read into the wrong
            // fields.
            offset += formatter4.Serialize(ref bytes, offset, value.TouchData); // ContenderTouchBallInfoData
            offset += formatter5.Serialize(ref bytes, offset, value.TeamContenderIds); // SerializableVector2Int

            return offset - startOffset;
        }

        /// <summary>
        /// Walks the fields in write order, passing the shared tracker to each child; byteSize ends
        /// as the full length consumed from the incoming offset.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.ServeForceRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector3
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector3
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult3 = formatter2.Deserialize(ref bytes, offset, tracker, out segmentSize); // Single
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult4 = formatter3.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult41 = formatter4.Deserialize(ref bytes, offset, tracker, out segmentSize); // ContenderTouchBallInfoData
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult42 = formatter5.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector2Int
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.ServeForceRequest(formatterResult1, formatterResult2, formatterResult3, formatterResult4, formatterResult41, formatterResult42);
        }
    }
}
