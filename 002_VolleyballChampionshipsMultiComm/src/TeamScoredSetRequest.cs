/*
 * Empty ZeroFormatter-marked request struct whose only member is the byte identifier 39.
 */
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    public struct TeamScoredSetRequest
    {
        public const byte REQUEST_IDENTIFIER = 39;
    }
}
