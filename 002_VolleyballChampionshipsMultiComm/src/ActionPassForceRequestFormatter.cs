/*
 * Converts an ActionPassForceRequest to and from a ZeroFormatter byte buffer, one field at a time,
 * through formatters resolved for each field's type. The byte layout matches the one used for
 * ActionPassDownForceRequest: two vectors, a float, an integer, a ContenderTouchBallInfoData and
 * an integer pair. The two request types therefore differ only in which formatter the reader
 * picks, not in their bytes. Serialize returns the bytes written, and Deserialize reports the
 * bytes consumed through byteSize, because the total length is not fixed.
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

    public class ActionPassForceRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ActionPassForceRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        private readonly Formatter<TTypeResolver, float> formatter2;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter3;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData> formatter4;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter5;

        public ActionPassForceRequestFormatter()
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
                // The result is the AND of the six children's flags, so it is false as soon as any
                // one field's formatter relies on a DirtyTracker.
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The result is null rather than a byte count, because the nested touch data has no
        /// declared fixed size. An outer formatter cannot reserve space for this request in
        /// advance.
        /// </summary>
        public override int? GetLength() => default(int?);

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.ActionPassForceRequest value)
        {
            // startOffset is kept so the method can return how many bytes it wrote, even though
            // offset moves after each field.
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.Force);
            offset += formatter1.Serialize(ref bytes, offset, value.BallPosition);
            offset += formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition);
            offset += formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId);
            offset += formatter4.Serialize(ref bytes, offset, value.TouchData);
            // The last field, TeamContenderIds, goes after the variable-size TouchData, so its
            // position in the buffer moves whenever TouchData's length does.
            offset += formatter5.Serialize(ref bytes, offset, value.TeamContenderIds);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.ActionPassForceRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize starts at zero and grows by each field's size. If any child throws, no
            // request is built and the partial count is lost.
            byteSize = 0;
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Force__; {int size;__Force__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __BallPosition__; {int size;__BallPosition__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __TimeToGetToPosition__; {int size;__TimeToGetToPosition__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __PlayerNetworkId__; {int size;__PlayerNetworkId__ = formatter3.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData __TouchData__; {int size;__TouchData__ = formatter4.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int __TeamContenderIds__; {int size;__TeamContenderIds__ = formatter5.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The values are passed positionally to the constructor. Reordering its parameters
            // without changing the reads above would put values into the wrong fields.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.ActionPassForceRequest(__Force__, __BallPosition__, __TimeToGetToPosition__, __PlayerNetworkId__, __TouchData__, __TeamContenderIds__);
            return value;
        }
    }
}
