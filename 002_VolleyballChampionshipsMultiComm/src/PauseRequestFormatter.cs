/*
 * Handles the binary form of a PauseRequest: a Boolean followed by two Int32 values, 9 bytes in
 * all. Serialize reserves the full 9 bytes once, then lets each child formatter write its part at
 * the advancing offset. Deserialize reads the three parts back in the same order and builds the
 * request from them.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class PauseRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.PauseRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter2;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker; } }

        public PauseRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Boolean>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// 9 is 1 byte for the Boolean plus 4 for each of the two Int32 fields; adding, removing or
        /// retyping a field means changing this and the EnsureCapacity count together.
        /// </summary>
        public override int? GetLength()
        {
            return 9;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.PauseRequest value)
        {
            // One reservation up front covers all three writes below.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 9);

            var startOffset = offset;

            // The order Active, SenderNetworkId, PauseId is the layout; with offset 10 they land
            // at 10, 11 and 15, and the method returns 19 - 10 = 9.
            offset += formatter0.Serialize(ref bytes, offset, value.Active); // Boolean
            offset += formatter1.Serialize(ref bytes, offset, value.SenderNetworkId); // Int32
            offset += formatter2.Serialize(ref bytes, offset, value.PauseId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.PauseRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // Reads mirror the writes: from offset 10 the Boolean takes 1 byte, the Int32 values
            // start at 11 and 15, and byteSize ends at 9.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult21 = formatter2.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.PauseRequest(formatterResult1, formatterResult2, formatterResult21);
        }
    }
}
