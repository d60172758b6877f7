/*
 * Empty ZeroFormatter-marked request struct whose only member is the byte identifier 19.
 */
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    public struct ContendersInitiatedRequest
    {
        public const byte REQUEST_IDENTIFIER = 19;
    }
}
