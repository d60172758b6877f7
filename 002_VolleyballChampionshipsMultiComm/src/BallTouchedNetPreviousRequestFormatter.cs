/*
 * Converts a BallTouchedNetPreviousRequest to and from bytes as Force, BallPosition,
 * TimeToGetToPosition and PlayerNetworkId, written back to back. The member types and order match
 * the AddForceRequest formatter, so the two produce the same bytes for equal member values and
 * either can decode the other's output. The constructor gets each member's default formatter from
 * the type resolver; Serialize and Deserialize then use them in one shared order and report the
 * total size they covered.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class BallTouchedNetPreviousRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.BallTouchedNetPreviousRequest> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter3;
        /// <summary>
        /// Combines the four member settings with AND, so a single member that uses a tracker turns
        /// it on for the whole request.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker; } }

        public BallTouchedNetPreviousRequestFormatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter2 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter3 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
        }

        /// <summary>
        /// null declares the size as variable, so nothing here promises a byte count in advance.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// The caller must use the bytes array as it stands after the call, since a member
        /// formatter can replace it.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.BallTouchedNetPreviousRequest value)
        {
            // Saved so the return value is the number of bytes written, not the end position.
            var startOffset = offset;
            // Each returned size moves offset on; Force and BallPosition share a type, so their
            // order here is the only thing telling them apart on the wire.
            offset += this.formatter0.Serialize(ref bytes, offset, value.Force);
            offset += this.formatter1.Serialize(ref bytes, offset, value.BallPosition);
            offset += this.formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition);
            offset += this.formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId);
            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.BallTouchedNetPreviousRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize collects the four member sizes for the caller.
            byteSize = 0;

            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Force__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __Force__Size;
            // Reads must follow Serialize's order exactly; reading BallPosition first would swap
            // the two vectors without any error.
            __Force__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __Force__Size); offset += __Force__Size; byteSize += __Force__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __BallPosition__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __BallPosition__Size;
            __BallPosition__ = this.formatter1.Deserialize(ref bytes, offset, tracker, out __BallPosition__Size); offset += __BallPosition__Size; byteSize += __BallPosition__Size;
            float __TimeToGetToPosition__ = default(float); int __TimeToGetToPosition__Size;
            __TimeToGetToPosition__ = this.formatter2.Deserialize(ref bytes, offset, tracker, out __TimeToGetToPosition__Size); offset += __TimeToGetToPosition__Size; byteSize += __TimeToGetToPosition__Size;
            int __PlayerNetworkId__ = default(int); int __PlayerNetworkId__Size;
            __PlayerNetworkId__ = this.formatter3.Deserialize(ref bytes, offset, tracker, out __PlayerNetworkId__Size); offset += __PlayerNetworkId__Size; byteSize += __PlayerNetworkId__Size;

            // Passed in read order to the request constructor.
            return new VolleyballChampionshipsMultiCommonTypes.BallTouchedNetPreviousRequest(__Force__, __BallPosition__, __TimeToGetToPosition__, __PlayerNetworkId__);
        }
    }

}

#pragma warning restore 168, 219, 414
