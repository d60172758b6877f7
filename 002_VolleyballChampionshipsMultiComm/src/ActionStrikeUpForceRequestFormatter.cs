/*
 * Converts an ActionStrikeUpForceRequest to and from bytes as six members placed one after
 * another: Force, BallPosition, TimeToGetToPosition, PlayerNetworkId, TouchData and
 * TeamContenderIds. The member types and their order match the ActionStrikeForceRequest formatter
 * exactly, so bytes written for one request type decode without error as the other; the wire data
 * itself does not record which type it holds. Serialize and Deserialize walk the same six
 * formatters with a running offset, and the sizes they report are what tell the caller how far the
 * value reaches.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class ActionStrikeUpForceRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ActionStrikeUpForceRequest> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The numbering of formatter0 to formatter5 follows the member order used by Serialize and
        /// Deserialize, not any order stored in the bytes.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter3;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData> formatter4;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter5;
        /// <summary>
        /// Reports true only if all six member formatters do; any single member needing a tracker
        /// turns this off for the whole request.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        public ActionStrikeUpForceRequestFormatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter2 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter3 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
            this.formatter4 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData>.Default;
            this.formatter5 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>.Default;
        }

        /// <summary>
        /// null marks the size as variable, so the total length is only known after Serialize or
        /// Deserialize has run.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// Because bytes is a ref parameter, the array the caller passed in may no longer be the
        /// one holding the data once this returns.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.ActionStrikeUpForceRequest value)
        {
            // The return value is the distance from this start, so a caller can place the next
            // value right after it.
            var startOffset = offset;
            // Each member's returned size moves offset forward: with Force at offset 20 taking 12
            // bytes, BallPosition begins at 32.
            offset += this.formatter0.Serialize(ref bytes, offset, value.Force);
            offset += this.formatter1.Serialize(ref bytes, offset, value.BallPosition);
            offset += this.formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition);
            offset += this.formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId);
            offset += this.formatter4.Serialize(ref bytes, offset, value.TouchData);
            offset += this.formatter5.Serialize(ref bytes, offset, value.TeamContenderIds);
            return offset - startOffset;
        }

        /// <summary>
        /// The offset parameter is advanced locally after each member; byteSize carries the total
        /// back to the caller.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.ActionStrikeUpForceRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // Starts at zero so the sum of the six member sizes equals what Serialize returned for
            // the same value.
            byteSize = 0;

            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Force__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __Force__Size;
            __Force__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __Force__Size); offset += __Force__Size; byteSize += __Force__Size;
            // Reading in any order other than Serialize's would misplace every later member,
            // because nothing in the bytes marks where one member ends.
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __BallPosition__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __BallPosition__Size;
            __BallPosition__ = this.formatter1.Deserialize(ref bytes, offset, tracker, out __BallPosition__Size); offset += __BallPosition__Size; byteSize += __BallPosition__Size;
            float __TimeToGetToPosition__ = default(float); int __TimeToGetToPosition__Size;
            __TimeToGetToPosition__ = this.formatter2.Deserialize(ref bytes, offset, tracker, out __TimeToGetToPosition__Size); offset += __TimeToGetToPosition__Size; byteSize += __TimeToGetToPosition__Size;
            int __PlayerNetworkId__ = default(int); int __PlayerNetworkId__Size;
            __PlayerNetworkId__ = this.formatter3.Deserialize(ref bytes, offset, tracker, out __PlayerNetworkId__Size); offset += __PlayerNetworkId__Size; byteSize += __PlayerNetworkId__Size;
            VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData __TouchData__ = default(VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData); int __TouchData__Size;
            __TouchData__ = this.formatter4.Deserialize(ref bytes, offset, tracker, out __TouchData__Size); offset += __TouchData__Size; byteSize += __TouchData__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int __TeamContenderIds__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int); int __TeamContenderIds__Size;
            __TeamContenderIds__ = this.formatter5.Deserialize(ref bytes, offset, tracker, out __TeamContenderIds__Size); offset += __TeamContenderIds__Size; byteSize += __TeamContenderIds__Size;

            // Arguments are given in read order and must line up with the request constructor's
            // parameters.
            return new VolleyballChampionshipsMultiCommonTypes.ActionStrikeUpForceRequest(__Force__, __BallPosition__, __TimeToGetToPosition__, __PlayerNetworkId__, __TouchData__, __TeamContenderIds__);
        }
    }

}

#pragma warning restore 168, 219, 414
