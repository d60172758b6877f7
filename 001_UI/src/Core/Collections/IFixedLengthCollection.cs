using System.Collections.Generic;

namespace Core.Collections
{
    /// <summary>
    /// Collection bounded by Capacity. What Add does once Count reaches Capacity is left to each
    /// implementation.
    /// </summary>
    public interface IFixedLengthCollection<T>
    {
        int Count { get; }
        int Capacity { get; }
        void Add(T element);
        void Clear();

        /// <summary>
        /// This method must return a copy of elements.
        /// </summary>
        /// <param name="count">How much elements returned.</param>
        /// <returns>A copy of elements.</returns>
        List<T> GetElements(int count);

        /// <summary>
        /// This method must return a copy of elements.
        /// </summary>
        /// <returns>A copy of elements.</returns>
        List<T> GetElements();
    }
}
