/*
 * Encodes and decodes a NetForceRequest as four fields in a fixed order: two SerializableVector3
 * values, a Single and an Int32. Serialize runs each child formatter at the running offset and
 * returns the sum of what they wrote. Deserialize walks the same order, summing each child's
 * reported size into byteSize, then passes the four results to the constructor positionally.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class NetForceRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.NetForceRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 and formatter1 share a type but serve different fields, Force and
        /// BallPosition; swapping their use in either method swaps the two vectors on the wire
        /// without any type error.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Single> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter3;

        /// <summary>
        /// Reports true only when every one of the four child formatters does.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker; } }

        public NetForceRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter3 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// No fixed length is declared, so Serialize does not reserve space and relies on each
        /// child to grow the ref buffer as needed.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.NetForceRequest value)
        {
            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.Force); // SerializableVector3
            offset += formatter1.Serialize(ref bytes, offset, value.BallPosition); // SerializableVector3
            offset += formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition); // Single
            offset += formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId); // Int32

            return offset - startOffset;
        }

        /// <summary>
        /// tracker goes unchanged to every child; byteSize starts at 0 and ends as the sum of the
        /// four segment sizes, the span the caller skips past.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.NetForceRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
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

            return new VolleyballChampionshipsMultiCommonTypes.NetForceRequest(formatterResult1, formatterResult2, formatterResult3, formatterResult4);
        }
    }
}
