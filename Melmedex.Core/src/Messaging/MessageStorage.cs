/*
 * Keeps each message twice, in a map from entity reference to message and in a list in store
 * order. Both are guarded by locking the map. The entity type and container are registered on the
 * first store only. Events are published after the lock is released, so observers that read the
 * storage do not wait on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.Project;

namespace Melmedex.Core.Messaging
{
    /// <summary>
    /// The project's messages: each is a "StoredMessage" entity of the project's data model (in the
    /// container "Messages"), bound to the StoredMessage it holds. While automatic storage is on,
    /// every message event the kernel publishes is stored; each store and delete is published as
    /// EntitiesCreated / EntitiesDeleted on the topic "Data". Messages do not make the project modified.
    /// </summary>
    public class MessageStorage : IEventObserver
    {
        public const string EntityType = "StoredMessage";

        public enum ClearMessagesOption
        {
            ClearAllMessages,
            ClearMessagesBySourceOnly
        }

        private readonly Kernel _kernel;
        private readonly ProjectModel _project;
        /// <summary>
        /// Each reference in this map is also in _order, and both are changed together under the
        /// same lock.
        /// </summary>
        private readonly Dictionary<DataReference, StoredMessage> _messages = new Dictionary<DataReference, StoredMessage>();
        private readonly List<DataReference> _order = new List<DataReference>();
        private DataContainerReference _container;
        /// <summary>
        /// Only grows, so entity names run Message1, Message2, and so on; deleting a message does
        /// not free its number.
        /// </summary>
        private int _count;
        private bool _autoStorage;

        public MessageStorage(ProjectModel project, Kernel kernel)
        {
            _kernel = kernel;
            _project = project;
            // A new storage takes the auto-storage setting of the kernel's current project's
            // storage, so a deactivation carries over to the next project. With no kernel or no
            // current project, for example while the kernel itself is being built, storage is on.
            _autoStorage = kernel == null || kernel.Project == null || kernel.Project.MessageStorage._autoStorage;
            if (kernel != null && kernel.EventManager != null)
                kernel.EventManager.Subscribe(this, new StandardTopicFilter(BaseMessageEvent.MessageTopic));
        }

        /// <summary>The messages, oldest first.</summary>
        public DataReferenceSet GetMessages()
        {
            lock (_messages)
                return new DataReferenceSet(_order);
        }

        public StoredMessage GetStoredMessage(DataReference message)
        {
            StoredMessage stored;
            lock (_messages)
                return message != null && _messages.TryGetValue(message, out stored) ? stored : null;
        }

        /// <summary>Messages are no longer stored as they are published; the caller stores them itself.</summary>
        public void DeactivateAutoStorage()
        {
            _autoStorage = false;
        }

        public void Receive(IEvent eventInfo)
        {
            var message = eventInfo as IMessage;
            // Only the storage of the kernel's current project stores events, so a replaced
            // project's storage ignores later messages. The context comes from the event's
            // "CommandContext" data and is null when it is missing or of another type.
            if (_autoStorage && message != null && _kernel.Project == _project)
                StoreMessage(eventInfo.GetData("CommandContext") as IFullContext, message);
        }

        public DataReference StoreMessage(IFullContext context, IMessage message)
        {
            var baseMessage = message as BaseMessageEvent;
            var stored = baseMessage != null
                ? new StoredMessage(message, baseMessage.Association, baseMessage.DesignPoint, baseMessage.MessageCategory)
                : new StoredMessage(message, null, null, MessageCategory.General);
            DataReference reference;
            // The Unmarked scope keeps these data-model changes from making the project modified;
            // the lock is taken inside it.
            using (_project.Unmarked())
            lock (_messages)
            {
                if (_container == null)
                {
                    // The type and container are registered lazily, here on the first store, and
                    // are not registered again.
                    _project.DataModel.RegisterType(new DataEntitySpec(EntityType));
                    _container = _project.DataModel.AddContainer("Messages", "Messages", true);
                }
                reference = _project.DataModel.AddEntity(_container, EntityType, "Message" + (++_count));
                _messages[reference] = stored;
                _order.Add(reference);
            }
            Publish("EntitiesCreated", new[] { reference });
            return reference;
        }

        /// <summary>Deletes the messages of the associated object (its name, or the object itself; null for all) that the test picks.</summary>
        public void DeleteMessages(object associatedObject, Func<StoredMessage, bool> shouldMessageBeDeleted)
        {
            string name = associatedObject == null ? null : associatedObject.ToString();
            List<DataReference> deleted;
            using (_project.Unmarked())
            lock (_messages)
            {
                // The list is built with ToList before any removal, since _order is changed in the
                // loop. An object matches when its ToString equals the association, or when it
                // equals the source; ObjectReference compares only with another ObjectReference,
                // so a string matches only through the association.
                deleted = _order.Where(r => (associatedObject == null || _messages[r].Association == name || Equals(_messages[r].Source, associatedObject))
                    && (shouldMessageBeDeleted == null || shouldMessageBeDeleted(_messages[r]))).ToList();
                foreach (DataReference reference in deleted)
                {
                    _messages.Remove(reference);
                    _order.Remove(reference);
                    _project.DataModel.RemoveEntity(reference);
                }
            }
            // No event is published when nothing was deleted.
            if (deleted.Count > 0)
                Publish("EntitiesDeleted", deleted);
        }

        public void Clear(ClearMessagesOption option, string source)
        {
            // ClearAllMessages deletes every message and ignores the source. The by-source option
            // keeps messages without a source and, with source "Parser", deletes only those whose
            // source name is "Parser"; with a null source it deletes all messages that have one.
            DeleteMessages(null, m => option == ClearMessagesOption.ClearAllMessages
                || (m.Source != null && (source == null || m.Source.Name == source)));
        }

        private void Publish(string name, IEnumerable<DataReference> messages)
        {
            // Without a kernel or an event manager, stores and deletes still happen but are not
            // published.
            if (_kernel == null || _kernel.EventManager == null)
                return;
            var data = new StandardDataEvent(name, "MessageStorage");
            foreach (DataReference message in messages)
                data.AddDataEntity(message);
            _kernel.EventManager.Publish(data);
        }
    }
}
