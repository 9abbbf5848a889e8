/*
 * Copies the message's type, visibility, text, details and source at construction and adds the
 * association, design point and category that the caller passes. Every setter is private, so these
 * values stay fixed once built.
 */
using System;

namespace Melmedex.Core.Messaging
{
    /// <summary>A message as the project's message storage keeps it.</summary>
    [Serializable]
    public class StoredMessage : IStoredMessage
    {
        public StoredMessage(IMessage message, string association, object designPoint, MessageCategory category)
        {
            MessageType = message.MessageType;
            Visibility = message.MessageVisibility;
            Summary = message.Message;
            Details = message.Details;
            // The source name is wrapped so that deleting by source compares by name; a null
            // source stays null.
            Source = message.Source == null ? null : new ObjectReference(message.Source);
            Association = association;
            DesignPoint = designPoint;
            MessageCategory = category;
            // Local time, taken when the storage creates the entry and not when the event was
            // raised.
            DateTimeStamp = DateTime.Now;
        }

        public MessageType MessageType { get; private set; }
        public MessageType Visibility { get; private set; }
        public MessageCategory MessageCategory { get; private set; }
        public string Summary { get; private set; }
        public string Details { get; private set; }
        public string Association { get; private set; }
        public object DesignPoint { get; private set; }
        public DateTime DateTimeStamp { get; private set; }
        public ObjectReference Source { get; private set; }
    }
}
