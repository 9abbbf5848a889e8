/*
 * Reads a preference's current value from the kernel's PreferenceManager. Execute, the command
 * form, takes the name from "Name", hands the value to an optional Output<object> passed as
 * "Value", and also returns it.
 */
using Melmedex.Core.Commands;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The current value of the named preference.</summary>
    public static class GetPreferenceValueQuery
    {
        public const string Name = "Project.GetPreferenceValue";

        public static object InvokeAndWait(IQueryContext context, string name)
        {
            return CommandHelper.KernelOf(context).Preferences.GetValue(name);
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            object value = InvokeAndWait(context, args.Get<string>("Name"));
            var output = args.Get<Output<object>>("Value");
            // Without a "Value" argument, the value is only returned.
            if (output != null)
                output.Set(value);
            return value;
        }
    }
}
