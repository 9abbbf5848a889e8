using Melmedex.Core.Commands;

namespace Melmedex.Core.Preference.Commands
{
    /// <summary>Writes the preferences to the user's preferences file (the one file there is, whichever set is named).</summary>
    public static class SavePreferencesCommand
    {
        public const string Name = "Project.SavePreferences";

        public static void InvokeAndWait(string preferenceSet)
        {
            InvokeAndWait(CurrentContext.AsCommandContext, preferenceSet);
        }

        public static void InvokeAndWait(IProtectedContext context, string preferenceSet)
        {
            context.InvokeAsync(Name, "PreferenceSet", preferenceSet).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            CommandHelper.KernelOf(context).Preferences.Save();
            return null;
        }
    }
}
