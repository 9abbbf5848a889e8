/*
 * Returns the named preference's DataSpec, with its bounds and default; an unknown or null name
 * throws DataEntityNotFoundException from PreferenceManager.Get.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The spec of the named preference's value.</summary>
    public static class GetPreferenceValueSpecQuery
    {
        public static DataSpec InvokeAndWait(IQueryContext context, string name)
        {
            return CommandHelper.KernelOf(context).Preferences.Get(name).Spec;
        }
    }
}
