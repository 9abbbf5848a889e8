/*
 * A spec for DataReferenceSet values, adding nothing to the generic spec.
 */
using Melmedex.Core.DataModel;

namespace Melmedex.Core.DataSpecs
{
    public class DataReferenceSetSpec : GenericDataSpec<DataReferenceSet>
    {
    }
}
