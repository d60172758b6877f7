/*
 * Treats a TakeChallengeRequest as having no payload: nothing is written, zero bytes are reported,
 * and reading yields the type's default value.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class TakeChallengeRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TakeChallengeRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Zero-length encoding, so a containing formatter reserves no space for this value.
            return 0;
        }

        /// <summary>
        /// offset is never advanced, so the result is always 0.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.TakeChallengeRequest value)
        {
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 0);

            var startOffset = offset;

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.TakeChallengeRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // No bytes are consumed and no fields are read; the result is
            // default(TakeChallengeRequest) whatever the input bytes hold.
            byteSize = 0;
            return default(VolleyballChampionshipsMultiCommonTypes.TakeChallengeRequest);
        }
    }
}
