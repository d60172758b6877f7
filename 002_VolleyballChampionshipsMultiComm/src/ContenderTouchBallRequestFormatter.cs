/*
 * Converts a ContenderTouchBallRequest to and from ZeroFormatter bytes using six field formatters.
 * In order, they handle the force and ball position vectors, the float time, the int player
 * network id, a nested ContenderTouchBallInfoData and a SerializableVector2Int of team contender
 * ids. The constructor resolves all six formatters once. Serialize appends each field at the
 * running offset and returns the total bytes written. Deserialize reads them back in the same
 * sequence and passes them positionally to the request constructor. Any field added, removed or
 * reordered must be changed in both methods together, or older and newer builds will misread each
 * other's bytes.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class ContenderTouchBallRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, ContenderTouchBallRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, SerializableVector3> formatter0;
        readonly Formatter<TTypeResolver, SerializableVector3> formatter1;
        readonly Formatter<TTypeResolver, float> formatter2;
        readonly Formatter<TTypeResolver, int> formatter3;
        /// <summary>
        /// The nested touch-data object is written by its own resolved formatter, so its size and
        /// layout come from that formatter.
        /// </summary>
        readonly Formatter<TTypeResolver, ContenderTouchBallInfoData> formatter4;
        readonly Formatter<TTypeResolver, SerializableVector2Int> formatter5;

        /// <summary>
        /// This is true only when all six field formatters report true; a single field that uses
        /// dirty tracking makes the whole request need a tracker.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        public ContenderTouchBallRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, SerializableVector3>.Default;
            this.formatter2 = Formatter<TTypeResolver, float>.Default;
            this.formatter3 = Formatter<TTypeResolver, int>.Default;
            this.formatter4 = Formatter<TTypeResolver, ContenderTouchBallInfoData>.Default;
            this.formatter5 = Formatter<TTypeResolver, SerializableVector2Int>.Default;
        }

        /// <summary>
        /// Null is returned because no fixed size is declared here, so buffer growth is left to the
        /// field formatters.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, ContenderTouchBallRequest value)
        {
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.Force);
            offset += this.formatter1.Serialize(ref bytes, offset, value.BallPosition);
            offset += this.formatter2.Serialize(ref bytes, offset, value.TimeToGetToPosition);
            offset += this.formatter3.Serialize(ref bytes, offset, value.PlayerNetworkId);
            offset += this.formatter4.Serialize(ref bytes, offset, value.TouchData);
            offset += this.formatter5.Serialize(ref bytes, offset, value.TeamContenderIds);
            return offset - startOffset;
        }

        /// <summary>
        /// The same tracker is passed to each field read. size is reused as an out variable, and
        /// each value is added to both offset and byteSize before the next read.
        /// </summary>
        public override ContenderTouchBallRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var ____force = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var ____ballPosition = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var ____timeToTouch = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var ____playerNetworkId = this.formatter3.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var ____arg = this.formatter4.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var ____teamIds = this.formatter5.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            // Arguments follow read order: force, ball position, time, network id, touch data,
            // team ids.
            return new ContenderTouchBallRequest(____force, ____ballPosition, ____timeToTouch, ____playerNetworkId, ____arg, ____teamIds);
        }
    }
}
