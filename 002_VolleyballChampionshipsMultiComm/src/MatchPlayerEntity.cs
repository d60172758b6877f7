/*
 * Describes one player in a match: a NetworkEntity plus team id, ready and team-initiated flags
 * and a nickname, serialized in Index order 0 to 4.
 */
using System;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    [Serializable]
    public struct MatchPlayerEntity
    {
        [Index(0)]
        public NetworkEntity Entity;
        
        [Index(1)]
        public int TeamId;
        
        [Index(2)]
        public bool IsReady;
        
        [Index(3)]
        public bool TeamInitiated;
        
        [Index(4)]
        public string Nickname;

        /// <summary>
        /// Builds the NetworkEntity from the two ids and sets both IsReady and TeamInitiated to
        /// false.
        /// </summary>
        public MatchPlayerEntity(int networkId, int internalId, int teamId, string nickname)
        {
            Entity = new NetworkEntity(networkId, internalId);
            TeamId = teamId;
            Nickname = nickname;
            IsReady = false;
            TeamInitiated = false;
        }

        /// <summary>
        /// Takes every member in Index order.
        /// </summary>
        public MatchPlayerEntity(NetworkEntity networkEntity, int teamId, bool isReady, bool teamInitiated,
            string nickname)
        {
            Entity = networkEntity;
            TeamId = teamId;
            IsReady = isReady;
            TeamInitiated = teamInitiated;
            Nickname = nickname;
        }
    }
}
