// Stands in for the outside Melviren.TabularData library: the distinct rows of a sheet, each with the
// indexes of the source rows it stands for.
using System.Collections.Generic;

namespace Melviren.TabularData
{
    public class FilterDataSnapTabularData : MemoryTabularData
    {
        public FilterDataSnapTabularData(string name) : base(name) { }

        public List<List<int>> Groups { get; } = new List<List<int>>();

        public int UniqueValueCount => Groups.Count;

        public List<int> this[int index] => Groups[index];
    }
}
