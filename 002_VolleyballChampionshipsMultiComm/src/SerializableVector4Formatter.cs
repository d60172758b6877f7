/*
 * Converts a SerializableVector4 to and from exactly 16 bytes: the floats X, Y, Z and W in that
 * order. Because the size is fixed, GetLength declares it and Serialize reserves all 16 bytes
 * before any float is written. The rigid body formatter uses this for its InertiaTensorRotation
 * and Rotation members.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class SerializableVector4Formatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector4> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// One float formatter for each component, numbered in X, Y, Z, W order.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter3;
        /// <summary>
        /// True only when all four float formatters report true.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker; } }

        public SerializableVector4Formatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter2 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter3 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
        }

        public override int? GetLength()
        {
            // 16 is four components at 4 bytes each; formatters of types that contain this vector
            // can rely on this size.
            return 16;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.SerializableVector4 value)
        {
            // Grows bytes if needed so all 16 bytes fit from offset before the first component is
            // written.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 16);
            var startOffset = offset;
            // From offset 10, X fills bytes 10 to 13, Y 14 to 17, Z 18 to 21 and W 22 to 25, so 16
            // is returned.
            offset += this.formatter0.Serialize(ref bytes, offset, value.X);
            offset += this.formatter1.Serialize(ref bytes, offset, value.Y);
            offset += this.formatter2.Serialize(ref bytes, offset, value.Z);
            offset += this.formatter3.Serialize(ref bytes, offset, value.W);
            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.SerializableVector4 Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize gains 4 per component and comes to 16 after W.
            byteSize = 0;

            var __X__ = default(float); int __X__Size;
            // Each component is read from where the previous one ended, so the order must match
            // Serialize's X, Y, Z, W.
            __X__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __X__Size); offset += __X__Size; byteSize += __X__Size;
            var __Y__ = default(float); int __Y__Size;
            __Y__ = this.formatter1.Deserialize(ref bytes, offset, tracker, out __Y__Size); offset += __Y__Size; byteSize += __Y__Size;
            var __Z__ = default(float); int __Z__Size;
            __Z__ = this.formatter2.Deserialize(ref bytes, offset, tracker, out __Z__Size); offset += __Z__Size; byteSize += __Z__Size;
            var __W__ = default(float); int __W__Size;
            __W__ = this.formatter3.Deserialize(ref bytes, offset, tracker, out __W__Size); offset += __W__Size; byteSize += __W__Size;

            // The components are passed to the constructor in the order they were read.
            return new VolleyballChampionshipsMultiCommonTypes.SerializableVector4(__X__, __Y__, __Z__, __W__);
        }
    }
}

#pragma warning restore 168, 219, 414
