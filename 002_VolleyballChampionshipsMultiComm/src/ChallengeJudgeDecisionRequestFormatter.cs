/*
 * Converts a ChallengeJudgeDecisionRequest to and from exactly 8 bytes: LastScoredTeamPointId
 * followed by JudgeDecisionPointType, each stored as an int. The enum travels as its int value, so
 * only the underlying numbers appear on the wire. Because the size is fixed, Serialize reserves
 * all 8 bytes up front before either int is written.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class ChallengeJudgeDecisionRequestFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.ChallengeJudgeDecisionRequest> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Both fields are int formatters; the second one also carries the enum, after a cast to
        /// and from int.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, int> formatter1;
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker; } }

        public ChallengeJudgeDecisionRequestFormatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, int>.Default;
        }

        public override int? GetLength()
        {
            // 8 is two 4-byte ints; it must change if a member is added or a type is widened.
            return 8;
        }

        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.ChallengeJudgeDecisionRequest value)
        {
            // Grows bytes if needed so that 8 bytes fit from offset before anything is written.
            ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, 8);
            var startOffset = offset;
            // Writing at offset 0 puts LastScoredTeamPointId in bytes 0 to 3 and the decision type
            // in bytes 4 to 7, so the method returns 8.
            offset += this.formatter0.Serialize(ref bytes, offset, value.LastScoredTeamPointId);
            // The cast means any enum value, including one with no named member, is written as its
            // raw number.
            offset += this.formatter1.Serialize(ref bytes, offset, (int)value.JudgeDecisionPointType);
            return offset - startOffset;
        }

        public override VolleyballChampionshipsMultiCommonTypes.ChallengeJudgeDecisionRequest Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;

            var __LastScoredTeamPointId__ = default(int); int __LastScoredTeamPointId__Size;
            __LastScoredTeamPointId__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __LastScoredTeamPointId__Size); offset += __LastScoredTeamPointId__Size; byteSize += __LastScoredTeamPointId__Size;
            VolleyballChampionships_Common.ChallengeJudgeDecisionPointType __JudgeDecisionPointType__ = default(VolleyballChampionships_Common.ChallengeJudgeDecisionPointType); int __JudgeDecisionPointType__Size;
            // The int read here is cast to the enum with no range check, so an unknown number
            // comes through unchanged.
            __JudgeDecisionPointType__ = (VolleyballChampionships_Common.ChallengeJudgeDecisionPointType)this.formatter1.Deserialize(ref bytes, offset, tracker, out __JudgeDecisionPointType__Size); offset += __JudgeDecisionPointType__Size; byteSize += __JudgeDecisionPointType__Size;

            // The enum is cast back to int because this constructor takes the decision type as an
            // int.
            return new VolleyballChampionshipsMultiCommonTypes.ChallengeJudgeDecisionRequest(__LastScoredTeamPointId__, (int)__JudgeDecisionPointType__);
        }
    }

}

#pragma warning restore 168, 219, 414
