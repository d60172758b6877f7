/*
 * Writes and reads a PauseReadyConfirmationRequest whose only content is the Int32 PauseId,
 * delegating the bytes to the resolver's Int32 formatter and wrapping the decoded value back into
 * a new request.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class PauseReadyConfirmationRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.PauseReadyConfirmationRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Int32> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public PauseReadyConfirmationRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
        }

        /// <summary>
        /// Fixed length of 4, the Int32 width; a containing formatter can use this to lay out the
        /// value without serializing it first.
        /// </summary>
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.PauseReadyConfirmationRequest value)
        {
            // Grows bytes, if needed, to hold 4 bytes from offset before the write, the same count
            // GetLength reports.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 4);

            var startOffset = offset;

            offset += formatter0.Serialize(ref bytes, offset, value.PauseId); // Int32

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.PauseReadyConfirmationRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            // Reading at offset 12 consumes bytes 12 to 15, so byteSize comes back as 4.
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // Int32
            offset += segmentSize;
            byteSize += segmentSize;

            return new VolleyballChampionshipsMultiCommonTypes.PauseReadyConfirmationRequest(formatterResult1);
        }
    }
}
