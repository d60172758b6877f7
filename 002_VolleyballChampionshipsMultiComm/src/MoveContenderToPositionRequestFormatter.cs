/*
 * Converts a MoveContenderToPositionRequest to and from ZeroFormatter's binary layout by chaining
 * six child formatters, one per field: a SerializableVector3 position, a Byte, two Booleans and
 * two more Bytes. Serialize writes the fields back to back starting at offset and returns how many
 * bytes it wrote. Deserialize reads them in the same order, advancing offset by each child's
 * reported size, and builds the value through its six-argument constructor. The field order is the
 * wire layout, so both methods must keep it identical.
 */
using System;
using ZeroFormatter;
using ZeroFormatter.Formatters;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Generic over the resolver so that every child formatter comes from the same resolver type as
    /// this one.
    /// </summary>
    public class MoveContenderToPositionRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.MoveContenderToPositionRequest>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 to formatter5 map one-to-one, in order, to the six fields written by
        /// Serialize; the Boolean pair and the three Byte formatters are separate fields even
        /// though they share a type, and only their use order binds each to a field.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Byte> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Boolean> formatter3;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Byte> formatter4;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Byte> formatter5;

        /// <summary>
        /// True only if all six child formatters report true, so one field needing a dirty tracker
        /// makes the whole request need one.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker; } }

        /// <summary>
        /// Resolves each child formatter once at construction, so Serialize and Deserialize never
        /// look them up per call.
        /// </summary>
        public MoveContenderToPositionRequestFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Byte>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Boolean>.Default;
            this.formatter3 = Formatter<TTypeResolver, System.Boolean>.Default;
            this.formatter4 = Formatter<TTypeResolver, System.Byte>.Default;
            this.formatter5 = Formatter<TTypeResolver, System.Byte>.Default;
        }

        /// <summary>
        /// Null marks the encoded size as not fixed, so a containing formatter can't reserve space
        /// for it ahead of time; Serialize makes no EnsureCapacity call of its own.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.MoveContenderToPositionRequest value)
        {
            // Kept so the return value is the byte count written rather than the end position;
            // starting at 20, the result is the final offset minus 20.
            var startOffset = offset;

            // bytes is passed by ref so a child formatter may swap in a larger array; each later
            // write goes into that array, and callers must use bytes after the call rather than a
            // reference held from before.
            offset += formatter0.Serialize(ref bytes, offset, value.NewPosition); // SerializableVector3
            offset += formatter1.Serialize(ref bytes, offset, value.MovementType); // Byte
            offset += formatter2.Serialize(ref bytes, offset, value.ForceResetAnimation); // Boolean
            offset += formatter3.Serialize(ref bytes, offset, value.LookAtNet); // Boolean
            offset += formatter4.Serialize(ref bytes, offset, value.TeamId); // Byte
            offset += formatter5.Serialize(ref bytes, offset, value.ContenderId); // Byte

            return offset - startOffset;
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize wrote them; each child's segmentSize both
        /// moves offset to the next field and adds to byteSize, which ends as the total consumed so
        /// the caller can advance past this value.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.MoveContenderToPositionRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            var segmentSize = 0;
            var formatterResult1 = formatter0.Deserialize(ref bytes, offset, tracker, out segmentSize); // SerializableVector3
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult2 = formatter1.Deserialize(ref bytes, offset, tracker, out segmentSize); // Byte
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult3 = formatter2.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult4 = formatter3.Deserialize(ref bytes, offset, tracker, out segmentSize); // Boolean
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult41 = formatter4.Deserialize(ref bytes, offset, tracker, out segmentSize); // Byte
            offset += segmentSize;
            byteSize += segmentSize;
            var formatterResult42 = formatter5.Deserialize(ref bytes, offset, tracker, out segmentSize); // Byte
            offset += segmentSize;
            byteSize += segmentSize;

            // Arguments reach the constructor by position, so its parameter order has to match the
            // read order above.
            return new VolleyballChampionshipsMultiCommonTypes.MoveContenderToPositionRequest(formatterResult1, formatterResult2, formatterResult3, formatterResult4, formatterResult41, formatterResult42);
        }
    }
}
