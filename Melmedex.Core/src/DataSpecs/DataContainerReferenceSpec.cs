/*
 * A spec whose values are DataContainerReference, with the generic conversion and checks.
 */
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.DataSpecs
{
    public class DataContainerReferenceSpec : GenericDataSpec<DataContainerReference>
    {
    }
}
