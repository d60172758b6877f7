/*
 * Converts TouchData to bytes and back as a SerializableVector3 Position followed by an Int32
 * FingerId. Serialize chains the two child formatters and returns the bytes written; Deserialize
 * reads them in the same order and builds the value with the two-argument constructor.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class TouchDataFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TouchData>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 handles Position and formatter1 FingerId, written in that order.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public TouchDataFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// Null: the size is known only after serializing, and TouchBeganRequestFormatter, which
        /// nests TouchData, likewise returns null.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.TouchData value)
        {
            // The return value is the span from startOffset, covering both the vector and the
            // Int32.
            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.Position); // SerializableVector3
            offset += formatter1.Serialize(ref bytes, offset, value.FingerId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.TouchData Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // The vector ends wherever its formatter reports, so FingerId is read from exactly
            // where Serialize put it.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector3
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            // The constructor takes Position then FingerId, the read order.
            return new VolleyballChampionshipsMultiCommonTypes.TouchData(formatterResult1, formatterResult2);
        }
    }
}
