using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The options that other preferences offer after the given one changed; none of the program's preferences changes another's options.</summary>
    public static class GetUpdatedOptionsQuery
    {
        public static Dictionary<DataReference, ChangedOption> InvokeAndWait(IQueryContext context, DataReference preference, Dictionary<DataReference, object> newValues)
        {
            return new Dictionary<DataReference, ChangedOption>();
        }
    }
}
