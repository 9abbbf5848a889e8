using Melmedex.Core.Events;
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Commands.Standard
{
    /// <summary>An error message published by a command or an operation: its name, source, text and details.</summary>
    public class StandardErrorEvent : StandardMessageEvent
    {
        public StandardErrorEvent(string name, string source, string message, string details)
            : base(MessageType.Error, name, source, message, details)
        {
        }
    }
}
