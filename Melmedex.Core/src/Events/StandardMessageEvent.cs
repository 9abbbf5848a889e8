/*
 * A message event built from a type, name, source, text and details, with everything else handed
 * to BaseMessageEvent.
 */
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Events
{
    /// <summary>A message event: type, name, source, summary and details.</summary>
    public class StandardMessageEvent : BaseMessageEvent
    {
        /// <summary>
        /// The short form has no association or design point and uses its message type as its
        /// visibility.
        /// </summary>
        public StandardMessageEvent(MessageType messageType, string name, string source, string message, string details)
            : this(messageType, name, source, message, details, null, null, messageType)
        {
        }

        public StandardMessageEvent(MessageType messageType, string name, string source, string message, string details,
            string association, object designPoint, MessageType visibility)
            : base(messageType, name, source, message, details, association, designPoint, visibility)
        {
        }
    }
}
