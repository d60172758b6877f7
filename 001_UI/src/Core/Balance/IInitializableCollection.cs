using System;
using System.Collections;
using System.Collections.Generic;

namespace Core.Balance
{
    /// <summary>
    /// Contract for a collection filled from a type paired with a list of data, which also reports
    /// an output path.
    /// </summary>
    public interface IInitializableCollection
    {
        void Initialize(KeyValuePair<Type, IList> data);
        string OutputPath();
    }
}
