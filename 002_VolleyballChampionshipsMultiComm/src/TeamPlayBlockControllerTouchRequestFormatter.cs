/*
 * Writes and reads a TeamPlayBlockControllerTouchRequest as two Int32 fields, BlockType followed
 * by TeamId, for a fixed 8 bytes.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class TeamPlayBlockControllerTouchRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TeamPlayBlockControllerTouchRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 serves BlockType and formatter1 TeamId; both are the same Int32 type, so
        /// their order in the methods is the only thing fixing the layout.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter1;

        /// <summary>
        /// True only if both Int32 formatters skip dirty tracking.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public TeamPlayBlockControllerTouchRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        public override int? GetLength()
        {
            // Two Int32 fields at 4 bytes each give 8; this has to match the EnsureCapacity count.
            return 8;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.TeamPlayBlockControllerTouchRequest value)
        {
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 8);

            var startOffset = offset;

            // BlockType is written first; swapping these two lines without the same change in
            // Deserialize would swap the two values on read.
            offset += formatter0.Serialize(ref bytes, offset, value.BlockType); // Int32
            offset += formatter1.Serialize(ref bytes, offset, value.TeamId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.TeamPlayBlockControllerTouchRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // After BlockType is read, offset advances by its segment size to reach TeamId, and
            // byteSize totals 8 for the two.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.TeamPlayBlockControllerTouchRequest(formatterResult1, formatterResult2);
        }
    }
}
