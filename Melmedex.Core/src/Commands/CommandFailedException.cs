using System;

namespace Melmedex.Core.Commands
{
    /// <summary>A command did not complete; the cause is the inner exception.</summary>
    public class CommandFailedException : Exception
    {
        public CommandFailedException(string commandName, Exception cause)
            : base(cause.Message, cause)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }
}
