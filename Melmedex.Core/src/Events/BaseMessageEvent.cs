/*
 * Base for events that deliver a message. The constructor fixes the topic to Messaging and stores
 * the message fields. Their setters are private, so they cannot change afterwards. The category is
 * General unless a subclass overrides it.
 */
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Events
{
    /// <summary>An event that carries a message for the user (or the log).</summary>
    public abstract class BaseMessageEvent : FrameworkEvent, IMessage
    {
        public const string MessageTopic = "Messaging";

        protected BaseMessageEvent(MessageType messageType, string name, string source, string message, string details,
            string association, object designPoint, MessageType visibility)
            : base(name, MessageTopic, source)
        {
            MessageType = messageType;
            Message = message;
            Details = details;
            Association = association;
            DesignPoint = designPoint;
            // Visibility is a MessageType of its own, separate from the message's type.
            MessageVisibility = visibility;
        }

        public MessageType MessageType { get; private set; }
        public string Message { get; private set; }
        public string Details { get; private set; }
        public string Association { get; private set; }
        public object DesignPoint { get; private set; }
        public MessageType MessageVisibility { get; private set; }
        public virtual MessageCategory MessageCategory
        {
            get { return MessageCategory.General; }
        }
    }
}
