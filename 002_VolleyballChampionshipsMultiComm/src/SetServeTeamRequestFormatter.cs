/*
 * Reads and writes a SetServeTeamRequest as a single Int32 TeamId, delegating the encoding to the
 * resolver's Int32 formatter.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class SetServeTeamRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SetServeTeamRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public SetServeTeamRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// Fixed at 4 bytes, the width of the single Int32 field; this must stay equal to the
        /// EnsureCapacity count below.
        /// </summary>
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.SetServeTeamRequest value)
        {
            // Ensures bytes holds at least offset + 4 before the write.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 4);

            var startOffset = offset;

            // The method returns offset - startOffset, which is 4 for this one field.
            offset += formatter0.Serialize(ref bytes, offset, value.TeamId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.SetServeTeamRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // Decoding from offset 0 reads bytes 0 to 3 and reports byteSize 4; the value goes
            // into the request's one-argument constructor.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.SetServeTeamRequest(formatterResult1);
        }
    }
}
