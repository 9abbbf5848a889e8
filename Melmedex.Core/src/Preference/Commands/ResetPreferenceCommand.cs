/*
 * Runs Project.ResetPreference: InvokeAndWait passes the name as "Name" and blocks, and Execute
 * restores the spec default and then publishes the same event a set does.
 */
using Melmedex.Core.Commands;

namespace Melmedex.Core.Preference.Commands
{
    /// <summary>Gives a preference its default value back.</summary>
    public static class ResetPreferenceCommand
    {
        public const string Name = "Project.ResetPreference";

        public static void InvokeAndWait(IProtectedContext context, string name)
        {
            context.InvokeAsync(Name, "Name", name).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            string name = args.Get<string>("Name");
            CommandHelper.KernelOf(context).Preferences.Reset(name);
            // A reset reuses the set command's EntityModified event, so listeners for value
            // changes see it like any other change.
            SetPreferenceValueCommand.Publish(context, name);
            return null;
        }
    }
}
