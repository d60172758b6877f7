/*
 * Shared static map from a two-int key to a contender script, with room for 24 entries at the
 * start.
 */
using System.Collections.Generic;
using Legacy.TeamsAndContenders;
using VolleyballChampionshipsMultiCommonTypes;

namespace Multi
{
    public static class ContendersCache
    {
        public static Dictionary<SerializableVector2Int, ContenderScript> Contenders = new Dictionary<SerializableVector2Int, ContenderScript>(24);
    }
}
