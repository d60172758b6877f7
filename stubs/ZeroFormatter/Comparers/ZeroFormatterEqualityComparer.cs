// Stand-in for the ZeroFormatter serializer library: the per-type equality comparer registry
// that 002's initializer fills, and the nullable comparer it registers.
using System.Collections.Generic;

namespace ZeroFormatter.Comparers
{
    public static class ZeroFormatterEqualityComparer<T>
    {
        static IEqualityComparer<T> registered;

        /// <summary>The registered comparer for T, else the runtime's default.</summary>
        public static IEqualityComparer<T> Default
        {
            get { return registered ?? EqualityComparer<T>.Default; }
        }

        public static void Register(IEqualityComparer<T> comparer)
        {
            registered = comparer;
        }
    }

    /// <summary>Two nulls are equal, null differs from any value, values compare with T's comparer.</summary>
    public class NullableEqualityComparer<T> : IEqualityComparer<T?>
        where T : struct
    {
        public bool Equals(T? x, T? y)
        {
            if (!x.HasValue || !y.HasValue)
            {
                return x.HasValue == y.HasValue;
            }
            return ZeroFormatterEqualityComparer<T>.Default.Equals(x.Value, y.Value);
        }

        public int GetHashCode(T? obj)
        {
            return obj.HasValue ? ZeroFormatterEqualityComparer<T>.Default.GetHashCode(obj.Value) : 0;
        }
    }
}
