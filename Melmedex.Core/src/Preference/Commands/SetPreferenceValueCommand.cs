/*
 * Runs Project.SetPreferenceValue. InvokeAndWait sends "Name" and "Value", then blocks until the
 * command has run. Execute stores the value in the kernel's PreferenceManager and announces the
 * change through Publish, which ResetPreferenceCommand also calls.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference.Commands
{
    /// <summary>Sets a preference (its spec checks the value) and publishes EntityModified for its Value.</summary>
    public static class SetPreferenceValueCommand
    {
        public const string Name = "Project.SetPreferenceValue";

        public static void InvokeAndWait(string name, object value)
        {
            InvokeAndWait(CurrentContext.AsCommandContext, name, value);
        }

        public static void InvokeAndWait(IProtectedContext context, string name, object value)
        {
            context.InvokeAsync(Name, "Name", name, "Value", value).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            string name = args.Get<string>("Name");
            // SetValue passes the value through the preference's spec; an unknown name throws from
            // PreferenceManager.Get before any event is published.
            CommandHelper.KernelOf(context).Preferences.SetValue(name, args["Value"]);
            Publish(context, name);
            return null;
        }

        /// <summary>
        /// Reads the reference after the value is stored, so this must run after SetValue or Reset.
        /// </summary>
        internal static void Publish(IProtectedContext context, string name)
        {
            var changed = new StandardDataEvent("EntityModified", Name);
            changed.AddDataEntity(CommandHelper.KernelOf(context).Preferences.GetReference(name));
            // Only the Value property is named as changed.
            changed.AddData("Properties", new[] { "Value" });
            changed.AddData("Name", name);
            context.EventManager.PublishAndWait(changed);
        }
    }
}
