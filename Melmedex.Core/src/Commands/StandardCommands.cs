using System;
using System.Reflection;

namespace Melmedex.Core.Commands
{
    /// <summary>
    /// The commands the kernel offers from the start: every static class of the core with a
    /// constant Name and a static Execute(IProtectedContext, ArgDictionary).
    /// </summary>
    internal static class StandardCommands
    {
        internal static void RegisterAll(CommandManager commands)
        {
            foreach (Type type in typeof(StandardCommands).Assembly.GetTypes())
            {
                FieldInfo name = type.GetField("Name", BindingFlags.Public | BindingFlags.Static);
                MethodInfo execute = type.GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static,
                    null, new[] { typeof(IProtectedContext), typeof(CommandManager.ArgDictionary) }, null);
                if (name == null || !name.IsLiteral || execute == null)
                    continue;
                var body = (Func<IProtectedContext, CommandManager.ArgDictionary, object>)Delegate.CreateDelegate(
                    typeof(Func<IProtectedContext, CommandManager.ArgDictionary, object>), execute);
                string commandName = (string)name.GetValue(null);
                commands.Register(new CommandSpec(commandName, body) { ShowProgress = commandName.StartsWith("Persistence.") });
            }
        }
    }
}
