/*
 * Read-only view of an ordered collection of data references: count, indexed access, enumeration
 * and conversion to a list.
 */
using System.Collections.Generic;

namespace Melmedex.Core.DataModel
{
    public interface IDataReferenceSet : IEnumerable<DataReference>
    {
        int Count { get; }
        DataReference this[int index] { get; }
        List<DataReference> ToList();
    }
}
