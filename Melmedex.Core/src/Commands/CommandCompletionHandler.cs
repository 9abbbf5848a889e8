/*
 * Signature of handlers called once a command run completes.
 */
namespace Melmedex.Core.Commands
{
    public delegate void CommandCompletionHandler(CommandAsyncResult sender, CommandCompletionEventArgs eventArgs);
}
