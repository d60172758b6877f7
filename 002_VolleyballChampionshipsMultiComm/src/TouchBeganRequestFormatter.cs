/*
 * Serializes a TouchBeganRequest as a nested TouchData value followed by an Int32 PlayerNetworkId,
 * delegating the TouchData part to the resolver's formatter for that type. TouchDataFormatter, for
 * instance, writes a vector and an Int32 for it. Both methods visit the two fields in the same
 * order and report the total size taken.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class TouchBeganRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TouchBeganRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The TouchData formatter comes from the resolver, so whichever formatter TTypeResolver
        /// supplies for TouchData decides how the nested value is laid out.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TouchData> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public TouchBeganRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TouchData>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// Null since the TouchData part has no declared length either.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.TouchBeganRequest value)
        {
            var startOffset = offset;

            // The Int32 lands right after however many bytes the TouchData formatter reports
            // writing.
            offset += formatter0.Serialize(ref bytes, offset, value.Touch); // TouchData
            offset += formatter1.Serialize(ref bytes, offset, value.PlayerNetworkId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.TouchBeganRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // TouchData's segmentSize covers the whole nested value, so offset lands on
            // PlayerNetworkId; byteSize sums both parts.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // TouchData
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.TouchBeganRequest(formatterResult1, formatterResult2);
        }
    }
}
