using Melmedex.Core.Commands;

namespace Melmedex.Core.Messaging.Commands
{
    /// <summary>Deletes the messages that have a source (only those of the named source, when one is given), or all with ClearAllMessages.</summary>
    public static class ClearMessagesBySourceCommand
    {
        public const string Name = "Messaging.ClearMessagesBySource";

        public static void InvokeAndWait(IProtectedContext context, string source, MessageStorage.ClearMessagesOption option)
        {
            context.InvokeAsync(Name, "Source", source, "Option", option).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            context.Project.MessageStorage.Clear(args.Get<MessageStorage.ClearMessagesOption>("Option"), args.Get<string>("Source"));
            return null;
        }
    }
}
