/*
 * Empty ZeroFormatter-marked request struct whose only member is the byte identifier 1.
 */
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    public struct InitiateUdpConnectionRequest
    {
        public const byte REQUEST_IDENTIFIER = 1;
    }
}
