using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// A pair of ints; the game sends a contender as (team id, contender id) in it.
    /// </summary>
    [ZeroFormattable]
    public struct SerializableVector2Int
    {
        [Index(0)]
        public int X;
        [Index(1)]
        public int Y;

        public SerializableVector2Int(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
