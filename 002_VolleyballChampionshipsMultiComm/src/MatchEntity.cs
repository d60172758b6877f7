/*
 * Holds one match between two players as a value type. The Index members, slots 0 to 7, are what
 * ZeroFormatter writes. The IgnoreFormat members (two timestamps, Pause and three computed flags)
 * are kept locally and never serialized. All three flags are computed from the two
 * MatchPlayerEntity values alone.
 */
using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    [Serializable]
    public struct MatchEntity
    {
        [Index(0)]
        public int MatchId;
        
        [Index(1)]
        public int StadiumId;
        
        [Index(2)]
        public int BallId;
        
        [Index(3)]
        public int Seed;
        
        [Index(4)]
        public MatchPlayerEntity NetworkPlayerA;

        [Index(5)]
        public MatchPlayerEntity NetworkPlayerB;

        [Index(6)]
        public float MatchTime;

        [Index(7)]
        public bool MatchStarted;

        [IgnoreFormat]
        public DateTime LastTimeReceivedAcceptTeamPointRequest;

        [IgnoreFormat]
        public DateTime LastTimeAcceptPointsTaskCanceled;

        [IgnoreFormat]
        public DoublePause Pause;

        [IgnoreFormat]
        public bool IsAssigned => NetworkPlayerA.Entity.IsAssigned && NetworkPlayerB.Entity.IsAssigned;

        [IgnoreFormat]
        public bool BothPlayersReady => NetworkPlayerA.IsReady && NetworkPlayerB.IsReady;

        /// <summary>
        /// True when exactly one player is assigned: A assigned with B not gives true, while both
        /// or neither gives false. Since &amp;&amp; binds tighter than ||, the expression needs no
        /// extra parentheses.
        /// </summary>
        [IgnoreFormat]
        public bool PlayerIsWaiting => NetworkPlayerA.Entity.IsAssigned && !NetworkPlayerB.Entity.IsAssigned || !NetworkPlayerA.Entity.IsAssigned && NetworkPlayerB.Entity.IsAssigned;

        /// <summary>
        /// Parameters follow Index order 0 to 7. The unserialized members are still assigned: the
        /// timestamps to DateTime.MinValue and Pause to a new DoublePause.
        /// </summary>
        public MatchEntity(int matchId, int stadiumId, int ballId, int seed, MatchPlayerEntity networkPlayerA,
            MatchPlayerEntity networkPlayerB, float matchTime, bool matchStarted)
        {
            LastTimeReceivedAcceptTeamPointRequest = DateTime.MinValue;
            LastTimeAcceptPointsTaskCanceled = DateTime.MinValue;
            MatchId = matchId;
            StadiumId = stadiumId;
            BallId = ballId;
            Seed = seed;
            NetworkPlayerA = networkPlayerA;
            NetworkPlayerB = networkPlayerB;
            MatchTime = matchTime;
            MatchStarted = matchStarted;
            Pause = new DoublePause();
        }
    }
}
