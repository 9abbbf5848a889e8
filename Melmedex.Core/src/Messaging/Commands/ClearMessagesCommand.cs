/*
 * Deletes every stored message of the project. InvokeAndWait invokes the command by name and
 * blocks until it finishes. Execute ignores its arguments and clears with ClearAllMessages and no
 * source.
 */
using Melmedex.Core.Commands;

namespace Melmedex.Core.Messaging.Commands
{
    /// <summary>Deletes all the project's messages.</summary>
    public static class ClearMessagesCommand
    {
        public const string Name = "Messaging.ClearMessages";

        public static void InvokeAndWait(IProtectedContext context)
        {
            context.InvokeAsync(Name).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            context.Project.MessageStorage.Clear(MessageStorage.ClearMessagesOption.ClearAllMessages, null);
            return null;
        }
    }
}
