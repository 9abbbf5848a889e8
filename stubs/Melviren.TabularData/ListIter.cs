// Stands in for the outside Melviren.TabularData library: an iterator over a list kept in memory.
using System.Collections.Generic;

namespace Melviren.TabularData
{
    public class ListIter<T> : ISheetInfoIter, IVariableInfoIter, IQualifierIter where T : class
    {
        private readonly IList<T> _items;
        private int _index = -1;

        public ListIter(IList<T> items) { _items = items; }

        public bool MoveNext() => ++_index < _items.Count;
        public T Current => _index >= 0 && _index < _items.Count ? _items[_index] : null;

        ISheetInfo ISheetInfoIter.Current => Current as ISheetInfo;
        IVariableInfo IVariableInfoIter.Current => Current as IVariableInfo;
        IQualifier IQualifierIter.Current => Current as IQualifier;
    }
}
