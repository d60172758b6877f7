/*
 * Converts an ActionPassDownForceRequest to and from a ZeroFormatter byte buffer by handing each
 * of its six fields, in a fixed order, to the formatter the resolver supplies for that field's
 * type. Serialize writes Force, BallPosition, TimeToGetToPosition, PlayerNetworkId, TouchData and
 * TeamContenderIds back to back and returns the bytes written. Deserialize reads them in the same
 * order, sums each child's size into byteSize, and passes the values to the request's constructor.
 * Nothing in the bytes tags a field, so the write order, the read order and the constructor's
 * parameter order must stay in step with each other and with whatever reads these bytes.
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

    public class ActionPassDownForceRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ActionPassDownForceRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// The formatters are numbered by the position of their field in the byte layout, not by
        /// type.
        /// </summary>
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        private readonly Formatter<TTypeResolver, float> formatter2;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter3;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData> formatter4;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter5;

        public ActionPassDownForceRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter2 = Formatter<TTypeResolver, float>.Default;
            this.formatter3 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter4 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData>.Default;
            this.formatter5 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                // This is true only if every field's formatter can deserialize without a
                // DirtyTracker. A single child that needs the tracker makes the whole request need
                // it.
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// This record has no fixed length, because the formatter for ContenderTouchBallInfoData
        /// reports none. Callers must take the size from Serialize's return value or from
        /// Deserialize's byteSize.
        /// </summary>
        public override int? GetLength() => default(int?);

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.ActionPassDownForceRequest value)
        {
            // There is no up-front EnsureCapacity here, unlike the fixed-size formatters. Each
            // child formatter grows the buffer for its own field, which can replace the array, so
            // the caller must keep using the reference passed back through ref.
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.Force);
            offset += formatter1.Serialize(ref bytes, offset, value.BallPosition);
            offset += formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition);
            offset += formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId);
            // TouchData is the first field here whose size is not fixed. With offset 0 and 12-byte
            // vectors, the four fields before it end at 12 + 12 + 4 + 4 = 32, and TeamContenderIds
            // starts wherever TouchData ends.
            offset += formatter4.Serialize(ref bytes, offset, value.TouchData);
            offset += formatter5.Serialize(ref bytes, offset, value.TeamContenderIds);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.ActionPassDownForceRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Each block below reads one field at the running offset, then advances offset and
            // adds the same size to byteSize. As a result, byteSize ends equal to the total bytes
            // consumed.
            byteSize = 0;
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Force__; {int size;__Force__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __BallPosition__; {int size;__BallPosition__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __TimeToGetToPosition__; {int size;__TimeToGetToPosition__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __PlayerNetworkId__; {int size;__PlayerNetworkId__ = formatter3.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData __TouchData__; {int size;__TouchData__ = formatter4.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int __TeamContenderIds__; {int size;__TeamContenderIds__ = formatter5.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The request is built through its constructor, so the argument order must match the
            // read order above.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.ActionPassDownForceRequest(__Force__, __BallPosition__, __TimeToGetToPosition__, __PlayerNetworkId__, __TouchData__, __TeamContenderIds__);
            return value;
        }
    }
}
