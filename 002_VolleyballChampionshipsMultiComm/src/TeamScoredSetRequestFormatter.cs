/*
 * Gives TeamScoredSetRequest an empty binary form: Serialize writes no bytes and returns 0, and
 * Deserialize returns the type's default value without reading.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    public class TeamScoredSetRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.TeamScoredSetRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Declared length 0, matching the nothing that Serialize writes.
            return 0;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.TeamScoredSetRequest value)
        {
            // Requests room for 0 bytes, the same figure GetLength gives.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 0);

            var startOffset = offset;

            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.TeamScoredSetRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize 0 tells a caller reading a sequence that the next value starts at the same
            // offset.
            byteSize = 0;
            return default(VolleyballChampionshipsMultiCommonTypes.TeamScoredSetRequest);
        }
    }
}
