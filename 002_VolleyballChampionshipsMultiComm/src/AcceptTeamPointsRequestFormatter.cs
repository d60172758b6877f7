/*
 * Converts an AcceptTeamPointsRequest to and from a ZeroFormatter byte buffer as two 32-bit
 * integers, ScoredPointTeamId then PointPurpose. Serialize writes them back to back and
 * Deserialize reads them in the same order before calling the request's constructor. The bytes
 * carry no field labels, so swapping the two steps in only one method would silently swap the
 * values on the reading side.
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

    public class AcceptTeamPointsRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.AcceptTeamPointsRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter1;

        public AcceptTeamPointsRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::System.Int32>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The size is fixed at 8 bytes, two 4-byte integers, so an enclosing formatter can know
        /// this record's size without serializing it.
        /// </summary>
        public override int? GetLength() => ((8));

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.AcceptTeamPointsRequest value)
        {
            // The buffer is grown once for both fields before writing. With offset 10, the
            // integers fill bytes 10–13 and 14–17, offset ends at 18, and the method returns 18 −
            // 10 = 8.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.ScoredPointTeamId);
            offset += formatter1.Serialize(ref bytes, offset, value.PointPurpose);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.AcceptTeamPointsRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            global::System.Int32 __ScoredPointTeamId__; {int size;__ScoredPointTeamId__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __PointPurpose__; {int size;__PointPurpose__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The offset parameter is a local copy, so the caller learns how far to advance only
            // from byteSize, which is 8 here.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.AcceptTeamPointsRequest(__ScoredPointTeamId__, __PointPurpose__);
            return value;
        }
    }
}
