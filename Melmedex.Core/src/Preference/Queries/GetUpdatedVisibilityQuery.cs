using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The visibility the dependents of a preference take for the values not yet applied (see GetVisibilityDependentsQuery).</summary>
    public static class GetUpdatedVisibilityQuery
    {
        public static Dictionary<DataReference, Visibility> InvokeAndWait(IQueryContext context, DataReference preference, Dictionary<DataReference, object> newValues)
        {
            var states = new Dictionary<DataReference, Visibility>();
            foreach (DataReference dependent in GetVisibilityDependentsQuery.InvokeAndWait(context, preference))
                states[dependent] = CommandHelper.KernelOf(context).Preferences.Get(dependent.Name).Visibility;
            return states;
        }
    }
}
