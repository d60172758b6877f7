/*
 * Converts a BallPhysicsStateRequest to and from bytes as a single Position vector, delegating all
 * of the byte work to the resolver's default SerializableVector3 formatter. Serialize and
 * Deserialize both return the size that member reports.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class BallPhysicsStateRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.BallPhysicsStateRequest> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        /// <summary>
        /// Simply passes on the Position formatter's setting, since that is the only member.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker; } }

        public BallPhysicsStateRequestFormatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
        }

        /// <summary>
        /// Returns null, leaving any fixed size to the Position formatter rather than declaring one
        /// here.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.BallPhysicsStateRequest value)
        {
            var startOffset = offset;
            // bytes is a ref parameter, so the vector formatter can swap in a larger array; the
            // returned count is the vector's size alone.
            offset += this.formatter0.Serialize(ref bytes, offset, value.Position);
            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.BallPhysicsStateRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;

            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Position__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __Position__Size;
            // byteSize ends equal to the Position size, as there is nothing else to read.
            __Position__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __Position__Size); offset += __Position__Size; byteSize += __Position__Size;

            return new VolleyballChampionshipsMultiCommonTypes.BallPhysicsStateRequest(__Position__);
        }
    }

}

#pragma warning restore 168, 219, 414
