/*
 * Carries the reason a command run ended to its completion handlers.
 */
using System;

namespace Melmedex.Core.Commands
{
    public class CommandCompletionEventArgs : EventArgs
    {
        public CommandCompletionEventArgs(CommandCompletionReason reason)
        {
            Reason = reason;
        }

        public CommandCompletionReason Reason { get; private set; }
    }
}
