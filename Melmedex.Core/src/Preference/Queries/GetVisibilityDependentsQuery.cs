using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The preferences whose visibility follows the given one's value; none of the program's preferences has such a rule.</summary>
    public static class GetVisibilityDependentsQuery
    {
        public static List<DataReference> InvokeAndWait(IQueryContext context, DataReference preference)
        {
            return new List<DataReference>();
        }
    }
}
