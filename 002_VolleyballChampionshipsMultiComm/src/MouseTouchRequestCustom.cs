/*
 * Holds two ZeroFormatter formatters that are used together. The first converts a
 * SerializableVector2 to and from a fixed 8-byte pair of floats. The second converts a
 * MouseTouchRequest, which stores two such vectors among its fields. The request formatter takes
 * the vector formatter through the resolver's Default lookup for SerializableVector2. Each field
 * is then written and read in a fixed order: input state byte, player network id int, mouse
 * position, percentage screen offset and team id int. Serialize and Deserialize must keep that
 * order identical, because fields are found only by position.
 */
using ZeroFormatter.Formatters;
using ZeroFormatter;
using ZeroFormatter.Internal;

namespace VolleyballChampionshipsMultiCommonTypes
{
    // Generated Code
    public class SerializableVector2Formatter<TTypeResolver> : Formatter<TTypeResolver, SerializableVector2>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, float> formatter0;
        readonly Formatter<TTypeResolver, float> formatter1;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public SerializableVector2Formatter()
        {
            this.formatter0 = Formatter<TTypeResolver, float>.Default;
            this.formatter1 = Formatter<TTypeResolver, float>.Default;
        }

        public override int? GetLength()
        {
            // 8 is two 4-byte floats, X then Y.
            return 8;
        }

        public override int Serialize(ref byte[] bytes, int offset, SerializableVector2 value)
        {
            // The full 8 bytes are reserved before either float is written.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            int startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.X);
            offset += formatter1.Serialize(ref bytes, offset, value.Y);
            return offset - startOffset;
        }

        /// <summary>
        /// For example, a read at offset 6 takes X from bytes 6–9 and Y from 10–13, and byteSize
        /// ends at 8.
        /// </summary>
        public override SerializableVector2 Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            float __x = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            float __y = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            return new SerializableVector2(__x, __y);
        }
    }

    // Generated Code
    public class MouseTouchRequestFormatter<TTypeResolver> : Formatter<TTypeResolver, MouseTouchRequest>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, byte> formatter0;
        readonly Formatter<TTypeResolver, int> formatter1;
        /// <summary>
        /// Both vector fields use the same formatter type. Mouse position and screen offset are
        /// told apart only by their place in the sequence.
        /// </summary>
        readonly Formatter<TTypeResolver, SerializableVector2> formatter2;
        readonly Formatter<TTypeResolver, SerializableVector2> formatter3;
        readonly Formatter<TTypeResolver, int> formatter4;

        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker; } }

        public MouseTouchRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, byte>.Default;
            this.formatter1 = Formatter<TTypeResolver, int>.Default;
            this.formatter2 = Formatter<TTypeResolver, SerializableVector2>.Default;
            this.formatter3 = Formatter<TTypeResolver, SerializableVector2>.Default;
            this.formatter4 = Formatter<TTypeResolver, int>.Default;
        }

        /// <summary>
        /// Null declares no fixed length. No EnsureCapacity is called in Serialize, so buffer
        /// growth is left to each field formatter.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// Each field formatter returns its byte count, which moves the offset on before the next
        /// field. The returned total is the distance from startOffset.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, MouseTouchRequest value)
        {
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.InputState);
            offset += this.formatter1.Serialize(ref bytes, offset, value.PlayerNetworkId);
            offset += this.formatter2.Serialize(ref bytes, offset, value.MousePosition);
            offset += this.formatter3.Serialize(ref bytes, offset, value.PercentageScreenOffset);
            offset += this.formatter4.Serialize(ref bytes, offset, value.TeamId);
            return offset - startOffset;
        }

        /// <summary>
        /// The same size variable is reused for every field. Each value is added to both offset and
        /// byteSize before the next read, so the fields are taken back to back.
        /// </summary>
        public override MouseTouchRequest Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;
            var __input = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __playerNetworkId = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __pos = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __percentageScreenOffset = this.formatter3.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var __teamId = this.formatter4.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            // The constructor receives the values in read order, so its parameter order must match
            // the layout above.
            return new MouseTouchRequest(__input, __playerNetworkId, __pos, __percentageScreenOffset, __teamId);
        }
    }
}
