using Melmedex.Core.Commands;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>How the named preference or category is shown.</summary>
    public static class GetPreferenceVisibilityQuery
    {
        public static Visibility InvokeAndWait(IQueryContext context, string name)
        {
            return CommandHelper.KernelOf(context).Preferences.GetVisibility(name);
        }
    }
}
