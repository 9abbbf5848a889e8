using Melmedex.Core.Messaging;

namespace Melmedex.Core.Events
{
    /// <summary>Lets through the message events whose type is any of the given types.</summary>
    public class StandardMessageEventFilter : IEventFilter
    {
        private readonly MessageType _types;

        public StandardMessageEventFilter(MessageType types)
        {
            _types = types;
        }

        public bool IsMatch(IEvent eventInfo)
        {
            var message = eventInfo as IMessage;
            return message != null && (message.MessageType & _types) != 0;
        }
    }
}
