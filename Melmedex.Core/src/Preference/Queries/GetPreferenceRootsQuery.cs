/*
 * Returns PreferenceManager.Roots, which builds a new list on each call, so changing the result
 * leaves the manager's roots unchanged.
 */
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The top categories of the preferences.</summary>
    public static class GetPreferenceRootsQuery
    {
        public static IList<DataReference> InvokeAndWait(IQueryContext context)
        {
            return CommandHelper.KernelOf(context).Preferences.Roots;
        }
    }
}
