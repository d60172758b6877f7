using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Wire form of a screen point (two floats, X, Y).
    /// </summary>
    [ZeroFormattable]
    public struct SerializableVector2
    {
        [Index(0)]
        public float X;
        [Index(1)]
        public float Y;

        public SerializableVector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
