using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Events;
using Melmedex.Core.Project;

namespace Melmedex.Core.Messaging
{
    /// <summary>
    /// The project's messages. While automatic storage is on, every message event the kernel
    /// publishes is stored; each store and delete is published on the topic "Data".
    /// </summary>
    public class MessageStorage : IEventObserver
    {
        public enum ClearMessagesOption
        {
            ClearAllMessages,
            ClearMessagesBySourceOnly
        }

        private readonly Kernel _kernel;
        private readonly List<StoredMessage> _messages = new List<StoredMessage>();
        private bool _autoStorage;

        public MessageStorage(ProjectModel project, Kernel kernel)
        {
            _kernel = kernel;
            _autoStorage = true;
            if (kernel != null && kernel.EventManager != null)
                kernel.EventManager.Subscribe(this, new StandardTopicFilter(BaseMessageEvent.MessageTopic));
        }

        public IList<StoredMessage> GetMessages()
        {
            lock (_messages)
                return _messages.ToList();
        }

        /// <summary>Messages are no longer stored as they are published; the caller stores them itself.</summary>
        public void DeactivateAutoStorage()
        {
            _autoStorage = false;
        }

        public void Receive(IEvent eventInfo)
        {
            var message = eventInfo as IMessage;
            if (_autoStorage && message != null)
                StoreMessage(eventInfo.GetData("CommandContext") as IFullContext, message);
        }

        public StoredMessage StoreMessage(IFullContext context, IMessage message)
        {
            var baseMessage = message as BaseMessageEvent;
            var stored = baseMessage != null
                ? new StoredMessage(message, baseMessage.Association, baseMessage.DesignPoint, baseMessage.MessageCategory)
                : new StoredMessage(message, null, null, MessageCategory.General);
            lock (_messages)
                _messages.Add(stored);
            Publish("MessageStored", stored);
            return stored;
        }

        /// <summary>Deletes the messages of the associated object (its name, or the object itself) that the test picks.</summary>
        public void DeleteMessages(object associatedObject, Func<StoredMessage, bool> shouldMessageBeDeleted)
        {
            string name = associatedObject == null ? null : associatedObject.ToString();
            List<StoredMessage> deleted;
            lock (_messages)
            {
                deleted = _messages.Where(m => (associatedObject == null || m.Association == name || Equals(m.Source, associatedObject))
                    && (shouldMessageBeDeleted == null || shouldMessageBeDeleted(m))).ToList();
                _messages.RemoveAll(deleted.Contains);
            }
            foreach (StoredMessage message in deleted)
                Publish("MessageDeleted", message);
        }

        public void Clear(ClearMessagesOption option, string source)
        {
            DeleteMessages(null, m => option == ClearMessagesOption.ClearAllMessages
                || (m.Source != null && (source == null || m.Source.Name == source)));
        }

        private void Publish(string name, StoredMessage message)
        {
            if (_kernel == null || _kernel.EventManager == null)
                return;
            var stored = new StandardEvent(name, "Data", "MessageStorage");
            stored.AddData("StoredMessage", message);
            _kernel.EventManager.Publish(stored);
        }
    }
}
