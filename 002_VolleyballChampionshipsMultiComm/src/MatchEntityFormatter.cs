/*
 * Converts a MatchEntity to and from a ZeroFormatter byte buffer. It writes four integers, two
 * nested MatchPlayerEntity records, a float and a boolean, back to back in that order. The player
 * records go through their own formatter, so their bytes sit inline between the integers and
 * MatchTime. Serialize returns the total bytes written. Deserialize reads the fields in the same
 * order, sums their sizes into byteSize, and builds the entity through its constructor.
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

    public class MatchEntityFormatter<TTypeResolver> : Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchEntity>
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter0;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter1;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter2;
        private readonly Formatter<TTypeResolver, global::System.Int32> formatter3;
        /// <summary>
        /// Both players share one formatter type, and NetworkPlayerA is always written before
        /// NetworkPlayerB. A reader that swaps the order would swap the two players.
        /// </summary>
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity> formatter4;
        private readonly Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity> formatter5;
        private readonly Formatter<TTypeResolver, float> formatter6;
        private readonly Formatter<TTypeResolver, bool> formatter7;

        public MatchEntityFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter2 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter3 = Formatter<TTypeResolver, global::System.Int32>.Default;
            this.formatter4 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity>.Default;
            this.formatter5 = Formatter<TTypeResolver, global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity>.Default;
            this.formatter6 = Formatter<TTypeResolver, float>.Default;
            this.formatter7 = Formatter<TTypeResolver, global::System.Boolean>.Default;
        }

        public override bool NoUseDirtyTracker
        {
            get
            {
                // The result is true only if all eight field formatters, including the nested
                // player formatter, can do without a DirtyTracker.
                return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker && formatter6.NoUseDirtyTracker && formatter7.NoUseDirtyTracker;
            }
        }

        /// <summary>
        /// The length is not fixed, because each player record carries a nickname string of varying
        /// length.
        /// </summary>
        public override int? GetLength() => default(int?);

        public override int Serialize(ref byte[] bytes, int offset, global::VolleyballChampionshipsMultiCommonTypes.MatchEntity value)
        {
            // With offset 0, MatchId, StadiumId, BallId and Seed take bytes 0–15 as four 4-byte
            // integers, and the first player record starts at byte 16.
            var startOffset = offset;
            offset += formatter0.Serialize(ref bytes, offset, value.MatchId);
            offset += formatter1.Serialize(ref bytes, offset, value.StadiumId);
            offset += formatter2.Serialize(ref bytes, offset, value.BallId);
            offset += formatter3.Serialize(ref bytes, offset, value.Seed);
            // Each player's size depends on its nickname, so NetworkPlayerB's start, and
            // everything after it, shifts when NetworkPlayerA's nickname changes length.
            offset += formatter4.Serialize(ref bytes, offset, value.NetworkPlayerA);
            offset += formatter5.Serialize(ref bytes, offset, value.NetworkPlayerB);
            // MatchTime and MatchStarted add 4 and 1 bytes after the second player, so the total
            // is 16 + both player sizes + 5.
            offset += formatter6.Serialize(ref bytes, offset, value.MatchTime);
            offset += formatter7.Serialize(ref bytes, offset, value.MatchStarted);

            return offset - startOffset;
        }

        public override global::VolleyballChampionshipsMultiCommonTypes.MatchEntity Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            // Each read advances the local offset by the size the child reports. This is the only
            // way the reads after the players find their start.
            global::System.Int32 __MatchId__; {int size;__MatchId__ = formatter0.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __StadiumId__; {int size;__StadiumId__ = formatter1.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __BallId__; {int size;__BallId__ = formatter2.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Int32 __Seed__; {int size;__Seed__ = formatter3.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity __NetworkPlayerA__; {int size;__NetworkPlayerA__ = formatter4.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::VolleyballChampionshipsMultiCommonTypes.MatchPlayerEntity __NetworkPlayerB__; {int size;__NetworkPlayerB__ = formatter5.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            float __MatchTime__; {int size;__MatchTime__ = formatter6.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            global::System.Boolean __MatchStarted__; {int size;__MatchStarted__ = formatter7.Deserialize(ref bytes, offset, tracker, out size); offset += size; byteSize += size; };
            
            // The eight values go to the constructor in read order, so A and B stay in their
            // positions.
            var value = new global::VolleyballChampionshipsMultiCommonTypes.MatchEntity(__MatchId__, __StadiumId__, __BallId__, __Seed__, __NetworkPlayerA__, __NetworkPlayerB__, __MatchTime__, __MatchStarted__);
            return value;
        }
    }
}
