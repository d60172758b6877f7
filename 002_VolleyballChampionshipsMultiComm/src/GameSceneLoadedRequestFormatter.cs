/*
 * Converts a GameSceneLoadedRequest to and from a fixed 4-byte ZeroFormatter payload that holds
 * only its int team id.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class GameSceneLoadedRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, GameSceneLoadedRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, int> formatter0;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public GameSceneLoadedRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, int>.Default;
        }

        /// <summary>
        /// 4 is the size of the single int field. Reporting a fixed length lets callers know the
        /// size without serializing.
        /// </summary>
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, GameSceneLoadedRequest value)
        {
            // The whole fixed length is reserved before writing. It must be updated if a field is
            // added.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.TeamId);
            return offset - startOffset;
        }

        public override GameSceneLoadedRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            // For example, a read at offset 20 consumes bytes 20–23, so size and byteSize both
            // become 4.
            var __teamId = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new GameSceneLoadedRequest(__teamId);
        }
    }
}
