using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>Whether a change of the preference changes the options of others (see GetUpdatedOptionsQuery).</summary>
    public static class WillPreferenceChangeOtherOptionsQuery
    {
        public static bool InvokeAndWait(IQueryContext context, DataReference preference)
        {
            return GetUpdatedOptionsQuery.InvokeAndWait(context, preference, null).Count > 0;
        }
    }
}
