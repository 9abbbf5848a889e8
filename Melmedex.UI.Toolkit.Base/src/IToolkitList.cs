using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A typed list that is also a non-generic IList; implementers convert between the two.
    /// </summary>
    public interface IToolkitList<T> : IList, IEnumerable<T>
    {
        void Add(T item);
        void AddRange(IEnumerable<T> items);
        void Insert(int index, T item);
        void Remove(T item);
        int IndexOf(T item);
        bool Contains(T item);
    }
}
