/*
 * Converts a ContenderTouchBallInfoData to and from a ZeroFormatter byte buffer as fifteen fields
 * written back to back with no tags. Each field is mapped to a formatter chosen by its type, and
 * the running offset moves past each one in turn. Deserialize reads them in the same order and
 * hands all fifteen to the constructor. The ActionPassForceRequest and ActionPassDownForceRequest
 * formatters embed this record in the middle of their layout, so any change here shifts every
 * field those requests write after it.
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

    public class ContenderTouchBallInfoDataFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// The types of formatter0 to formatter14 must line up with the types of the fields written
        /// in Serialize. For example, formatter7 handles the integer TeamTouchCount and formatter10
        /// the boolean ShouldNotGoToBall.
        /// </summary>
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter1;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter2;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int> formatter3;
        private readonly Formatter<TTypeResolver, float> formatter4;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter5;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter6;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter7;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter8;
        private readonly Formatter<TTypeResolver, float> formatter9;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter10;
        private readonly Formatter<TTypeResolver, global::System.Boolean> formatter11;
        private readonly Formatter<TTypeResolver, float> formatter12;
        private readonly Formatter<TTypeResolver, float> formatter13;
        private readonly Formatter<TTypeResolver, float> formatter14;

        public ContenderTouchBallInfoDataFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter2 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter3 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int>.Default;
            this.formatter4 = Formatter<TTypeResolver, float>.Default;
            this.formatter5 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter6 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter7 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter8 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter9 = Formatter<TTypeResolver, float>.Default;
            this.formatter10 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter11 = Formatter<TTypeResolver, global::System.Boolean>.Default;
            this.formatter12 = Formatter<TTypeResolver, float>.Default;
            this.formatter13 = Formatter<TTypeResolver, float>.Default;
            this.formatter14 = Formatter<TTypeResolver, float>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                // The result is true only when all fifteen field formatters report true. The same
                // DirtyTracker is passed to every one of them during Deserialize.
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker && formatter6.NoUseDirtyTracker && formatter7.NoUseDirtyTracker && formatter8.NoUseDirtyTracker && formatter9.NoUseDirtyTracker && formatter10.NoUseDirtyTracker && formatter11.NoUseDirtyTracker && formatter12.NoUseDirtyTracker && formatter13.NoUseDirtyTracker && formatter14.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// GetLength returns null, so enclosing records treat this one as variable-length and rely
        /// on the returned sizes rather than a precomputed one.
        /// </summary>
        public override int? GetLength() => default(int?);

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData value)
        {
            // There is no up-front capacity check; each field's formatter makes room for its own
            // bytes as it writes.
            var startOffset = offset;
            // Assume 4-byte integers and floats, 1-byte booleans, the 12-byte vectors of
            // SerializableVector3Formatter and the 8-byte pairs of
            // SerializableVector2IntFormatter. Starting at offset 0, TouchType fills 0–3,
            // IsTrickyStrike byte 4, TargetPosition 5–16 and TeamContenderTouchedIds 17–24.
            offset += formatter0.Serialize(ref bytes, offset, value.TouchType);
            offset += formatter1.Serialize(ref bytes, offset, value.IsTrickyStrike);
            offset += formatter2.Serialize(ref bytes, offset, value.TargetPosition);
            offset += formatter3.Serialize(ref bytes, offset, value.TeamContenderTouchedIds);
            offset += formatter4.Serialize(ref bytes, offset, value.TargetTime);
            // WasForceOverflow lands at byte 29, right after the 4-byte TargetTime at 25–28.
            // Because booleans take one byte, the fields after it sit at offsets that are not
            // multiples of four.
            offset += formatter5.Serialize(ref bytes, offset, value.WasForceOverflow);
            offset += formatter6.Serialize(ref bytes, offset, value.BallVelocity);
            offset += formatter7.Serialize(ref bytes, offset, value.TeamTouchCount);
            offset += formatter8.Serialize(ref bytes, offset, value.SupposedTarget);
            offset += formatter9.Serialize(ref bytes, offset, value.SupposedTargetTime);
            offset += formatter10.Serialize(ref bytes, offset, value.ShouldNotGoToBall);
            offset += formatter11.Serialize(ref bytes, offset, value.ForceShouldNotGoToBall);
            offset += formatter12.Serialize(ref bytes, offset, value.PercentAccuracy);
            offset += formatter13.Serialize(ref bytes, offset, value.PercentPassStrength);
            // In that trace, the last three floats fill 64–75, so Serialize returns 76 − 0 = 76.
            offset += formatter14.Serialize(ref bytes, offset, value.TimeActionWorstValue);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize accumulates each field's size in read order. With the sizes traced above it
            // ends at 76, and the enclosing request formatter adds that value to its own count.
            byteSize = 0;
            global::System.Int32 __TouchType__; {int size;__TouchType__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __IsTrickyStrike__; {int size;__IsTrickyStrike__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __TargetPosition__; {int size;__TargetPosition__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int __TeamContenderTouchedIds__; {int size;__TeamContenderTouchedIds__ = formatter3.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __TargetTime__; {int size;__TargetTime__ = formatter4.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __WasForceOverflow__; {int size;__WasForceOverflow__ = formatter5.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __BallVelocity__; {int size;__BallVelocity__ = formatter6.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __TeamTouchCount__; {int size;__TeamTouchCount__ = formatter7.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __SupposedTarget__; {int size;__SupposedTarget__ = formatter8.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __SupposedTargetTime__; {int size;__SupposedTargetTime__ = formatter9.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __ShouldNotGoToBall__; {int size;__ShouldNotGoToBall__ = formatter10.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __ForceShouldNotGoToBall__; {int size;__ForceShouldNotGoToBall__ = formatter11.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __PercentAccuracy__; {int size;__PercentAccuracy__ = formatter12.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __PercentPassStrength__; {int size;__PercentPassStrength__ = formatter13.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __TimeActionWorstValue__; {int size;__TimeActionWorstValue__ = formatter14.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The fifteen values are passed positionally in the read order. Two booleans or two
            // floats swapped here would still compile, but would land in the wrong fields.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.ContenderTouchBallInfoData(__TouchType__, __IsTrickyStrike__, __TargetPosition__, __TeamContenderTouchedIds__, __TargetTime__, __WasForceOverflow__, __BallVelocity__, __TeamTouchCount__, __SupposedTarget__, __SupposedTargetTime__, __ShouldNotGoToBall__, __ForceShouldNotGoToBall__, __PercentAccuracy__, __PercentPassStrength__, __TimeActionWorstValue__);
            return value;
        }
    }
}
