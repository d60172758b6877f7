/*
 * Encodes a SetServingContenderRequest as two Int32 values, TeamId then ContenderId, 8 bytes in
 * total, and decodes them in the same order into a new request.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class SetServingContenderRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SetServingContenderRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Both fields are Int32 formatters; which one serves TeamId and which ContenderId is fixed
        /// only by their use order in the methods.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public SetServingContenderRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        public override int? GetLength()
        {
            // 8 is the two 4-byte Int32 fields together.
            return 8;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.SetServingContenderRequest value)
        {
            // One reservation of 8 bytes covers both writes.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 8);

            var startOffset = offset;

            // From offset 100, TeamId fills 100 to 103 and ContenderId 104 to 107, so the method
            // returns 8.
            offset += formatter0.Serialize(ref bytes, offset, value.TeamId); // Int32
            offset += formatter1.Serialize(ref bytes, offset, value.ContenderId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.SetServingContenderRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // offset is moved by the first segment so the second Int32 is read from where
            // ContenderId was written.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.SetServingContenderRequest(formatterResult1, formatterResult2);
        }
    }
}
