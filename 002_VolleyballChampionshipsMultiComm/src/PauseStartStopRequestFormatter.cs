/*
 * Serializes a PauseStartStopRequest as its single Boolean Active flag, one byte wide, and reads
 * that byte back into a new request.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class PauseStartStopRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.PauseStartStopRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public PauseStartStopRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Boolean>.Default;
        }

        /// <summary>
        /// Fixed at 1 byte, the width of the one Boolean field; keep it equal to the EnsureCapacity
        /// count.
        /// </summary>
        public override int? GetLength()
        {
            return 1;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.PauseStartStopRequest value)
        {
            // Makes sure one byte is available at offset before the Boolean formatter writes
            // there.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 1);

            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.Active); // Boolean

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.PauseStartStopRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize is reset to 0 and then takes the Boolean's segment size, so a caller
            // reading a sequence moves past exactly this value.
            byteSize = 0;
            var segmentSize = 0;
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.PauseStartStopRequest(formatterResult1);
        }
    }
}
