/*
 * Registered holder for the chosen team id and the current multiplayer match; player A is treated
 * as the down side.
 */
using Core.Attributes;
using VolleyballChampionshipsMultiCommonTypes;

namespace Multi
{
    [CoreRegister]
    public class MultiplayerMatchCache
    {
        public int ChosenTeamId;
        public MatchEntity CurrentMatch;

        public MatchPlayerEntity MyPlayer(int myNetworkId)
        {
            // Returns player B for any id that does not match player A, without checking B's id.
            return CurrentMatch.NetworkPlayerA.Entity.NetworkIdentifier == myNetworkId ? CurrentMatch.NetworkPlayerA : CurrentMatch.NetworkPlayerB;
        }

        public bool IsDown(int networkId)
        {
            // True only when networkId belongs to player A.
            return CurrentMatch.NetworkPlayerA.Entity.NetworkIdentifier == networkId;
        }
    }
}
