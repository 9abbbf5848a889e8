/*
 * Keeps a UI-side cache of stored messages. It loads the cache lazily from an IMessageStorage on
 * the first query and keeps it in step with events delivered to the nested observer classes. Each
 * message is wrapped in a MessagePackage and held in an insertion-ordered dictionary, with side
 * indexes by source object, by queried type mask and by severity (flash, alert and priority
 * lists). After messages are added, changed or removed, the packages that share a source are
 * linked again: packages with an identical context are flagged as duplicates, and a package may
 * take as parent a same-source alert or data-transfer-quality message. New messages either go
 * straight to DisplayMessages, which may open an error dialog, or wait in a queue while Batch is
 * set until batching is turned off. Subscribers learn of changes through the MessagesAdded,
 * MessagesDeleted and MessagesUpdated events.
 */
namespace Melmedex.UI
{
    using Melmedex.Core;
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.Events;
    using Melmedex.Core.Messaging;
    using Melmedex.UI.Dialogs;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Collections;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>Message Handler.</summary>
    internal class MessageHandler
    {
        /// <summary>Handles changes of the message list.</summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="affectedMessages">Messages that are just added/deleted.</param>
        public delegate void MessageUpdateHandler(object sender, IEnumerable<DataReference> affectedMessages);

        #region Static

        /// <summary>Singleton Instance</summary>
        private static MessageHandler _instance;

        /// <summary>Gets or sets the instance of the message handler.</summary>
        public static MessageHandler Instance
        {
            get
            {
                // Stays null until something outside assigns it; none of the constructors here set
                // it.
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>Creates a message handler that does not perform
        /// the internal mechanisms such as automatic filtering or
        /// automatic saving to ensure high performance.
        /// </summary>
        /// <param name="messageStorage">
        /// The interface that saves messages (connects to the back-end's
        /// message FW).
        /// </param>
        /// <param name="isAlertMessage">
        /// The function that defines whether the given arbitrary message
        /// type is a alert message or non-alert message.
        /// </param>
        internal MessageHandler(IMessageStorage messageStorage, Func<MessageHandler.MessagePackage, Boolean> isAlertMessage)
            : this(false)
        {
            // Chains to the private constructor with false for subscribeToEvents, so the eight
            // observers are still built. Storage and the alert predicate come from the caller
            // instead of the UI manager.
            _messageStorage = messageStorage;
            _isAlertMessage = isAlertMessage;
        }

        /// <summary>Create a message handler that performs the
        /// internal mechanisms such as automatic filtering or automatic saving
        /// while the UI Manager is in charge.
        /// </summary>
        /// <param name="ui">UIManager singleton instance</param>
        internal MessageHandler(UIManager ui)
            : this(true)
        {
            _messageStorage = new ConcreteMessageStorage();
            // With this predicate, whether an Error counts as an alert ignores the message itself.
            // It depends only on UIManager.Instance.SuppressAllErrorDialogs at the moment
            // HandleNewMessageDetails classifies it.
            _isAlertMessage = this.concrete_IsAlertMessage;
            // Turns off automatic storing in the project's message storage. Incoming message
            // events are then stored explicitly, through CoreMessageEventObserver calling
            // StoreMessage on this handler's storage.
            ui.Kernel.Project.MessageStorage.DeactivateAutoStorage();
        }

        /// <summary>
        /// Shared setup for both public constructors. _messages is left null, so every query path
        /// calls LoadModel on first use and no storage read happens here.
        /// </summary>
        MessageHandler(Boolean subscribeToEvents = true)
        {
            _batchMessages = false;
            _messagesToPopup = new List<DataReference>();
            _suppresedDialogMessageCache = new List<DataReference>();

            // All observers live in one ExclusiveEventObserver, which both EventObserver and
            // EventFilter return.
            _eventObserver = new ExclusiveEventObserver<MessageEventObserverBase>(subscribeToEvents);

            // Each observer matches on event topic and name and then calls back into this handler;
            // the order of the Add calls is the order they are registered in.
            _eventObserver.Add(new DeleteMessagesObserver(this));
            _eventObserver.Add(new CoreMessageEventObserver(this));
            _eventObserver.Add(new EntitiesCreatedObserver(this));
            _eventObserver.Add(new EntitiesDeletedObserver(this));
            _eventObserver.Add(new ProjectAboutToReplaceObserver(this));
            _eventObserver.Add(new ProjectReplacedObserver(this));
            _eventObserver.Add(new ShowHideMessagePopupsEventObserver(this));
            _eventObserver.Add(new EntitiesModifiedObserver(this));
        }

        #endregion

        #region Members

        /// <summary>
        /// Consulted only for messages whose MessageType is exactly Error, to decide whether they
        /// also go into _alertMessages.
        /// </summary>
        private readonly Func<MessageHandler.MessagePackage, Boolean> _isAlertMessage;
        /// <summary>
        /// Every read, store and delete of messages goes through this backend; the caches here only
        /// mirror it.
        /// </summary>
        private readonly IMessageStorage _messageStorage;
        /// <summary>
        /// Composite that holds the nested observers and serves as both filter and observer for the
        /// event system.
        /// </summary>
        private readonly ExclusiveEventObserver<MessageEventObserverBase> _eventObserver;

        /// <summary>Cache of DataReference and the MessagePackage pairs.
        /// The pairs are sorted by the time the each (DataReference, MessagePackage) is created.</summary>
        private OrderedDictionary<DataReference, MessagePackage> _messages;

        /// <summary>Cache of ObjectReference and list of (DataReference, MessagePackage) 
        /// applied to the object.
        /// </summary>
        private Dictionary<ObjectReference, List<MessagePackage>> _sourceToMessages;
        /// <summary>
        /// Filled lazily by GetMessagesByType and keyed by the exact mask requested. Each list
        /// holds the packages whose type bits all lie inside that mask, and the list is kept in
        /// step on add and remove. LoadModel and UpdateMessages empty it.
        /// </summary>
        private Dictionary<MessageType, List<MessagePackage>> _typeToMessages;

        /// <summary>List of (DataReference, MessagePackage) pairs whose sources are null.</summary>
        private List<MessagePackage> _messagesWithNullSources;

        /// <summary>
        /// References whose MessageType is exactly Error or Warning, in the order
        /// HandleNewMessageDetails saw them.
        /// </summary>
        private List<DataReference> _flashMessages;

        /// <summary>
        /// Error messages for which _isAlertMessage returned true when they were classified.
        /// </summary>
        private List<DataReference> _alertMessages;

        /// <summary>
        /// References whose MessageType is exactly Error, Warning or Internal.
        /// </summary>
        private List<DataReference> _priorityMessages;

        /// <summary>
        /// Whether to batch new messages instead of displaying them to the user
        /// </summary>
        private Boolean _batchMessages;

        /// <summary>Cache of messages that have been batched
        /// and should be displayed to the user</summary>
        private List<DataReference> _messagesToPopup;

        /// <summary>Cache of messages whose error dialog is suppressed.</summary>
        private List<DataReference> _suppresedDialogMessageCache;

        /// <summary>
        /// Set once a FatalMessage passes through DisplayMessages. After that, DisplayMessages
        /// returns immediately on every call, and nothing here resets the flag.
        /// </summary>
        private Boolean _applicationIsExiting;

        /// <summary>Whether to display messages in the message window or dialog</summary>
        private Boolean _suppressAllErrorDialogs;

        /// <summary>Sources whose messages are not displayed in a dialog</summary>
        private Melmedex.Utilities.Collections.Set<String> _suppressDialogMessageSources;

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Returns the same object as EventFilter, viewed as the receiving side.
        /// </summary>
        internal IEventObserver EventObserver
        {
            get
            {
                return _eventObserver;
            }
        }

        /// <summary>
        /// Returns the same object as EventObserver, viewed as the matching side.
        /// </summary>
        internal IEventFilter EventFilter
        {
            get
            {
                return _eventObserver;
            }
        }

        /// <summary>
        /// Return the list of messages installed in this UIManager instance. It iterates all messages necessarily.
        /// </summary>
        public List<DataReference> Messages
        {
            // Loading is deferred to the first read, so the storage query happens here rather than
            // in a constructor.
            get
            {
                if (null == _messages)
                {
                    this.LoadModel();
                }

                // Hands back a copy of the keys in dictionary order. That is storage order for
                // what LoadModel read, with anything added later placed in front. Callers can
                // change the list without touching the cache.
                return new List<DataReference>(_messages.Keys);
            }
        }

        /// <summary>Gets the messages of the given type.</summary>
        /// <param name="requiredMessageType">the type of message</param>
        /// <param name="countingChildrenMessage">
        /// If a message has a parent, then count the message.
        /// The parent-children messages should be displayed together in the Message viewer.
        /// If you want not to count them more than one, you should specify false.
        /// </param>
        /// <returns>the messages of the given type</returns>
        public IEnumerable<DataReference> GetMessagesByType(MessageType requiredMessageType, Boolean countingChildrenMessage = true)
        {
            // The method is an iterator, so this load and the cache fill below run only when the
            // result is first enumerated, not when the method is called.
            if (null == _messages)
            {
                this.LoadModel();
            }

            List<MessagePackage> messagePackages;
            // The cache is keyed by the exact mask, so Error|Warning and Error get separate lists
            // even though they overlap.
            if (false == _typeToMessages.TryGetValue(requiredMessageType, out messagePackages))
            {
                // This is a subset test: a package is kept when all its type bits lie in the
                // requested mask. For a request of Error|Warning, a Warning package gives Warning
                // & (Error|Warning) == Warning and is kept, while an Info package is not. A
                // package with no bits set passes for every mask.
                messagePackages = (from package
                                   in _messages.Values
                                   where ((package.MessageType & requiredMessageType) == package.MessageType)
                                   select package).ToList();

                // From here on, makeMessageFirstAssociatedWithType and removeFromTypeToMessages
                // keep this list current as messages come and go.
                _typeToMessages.Add(requiredMessageType, messagePackages);
            }

            foreach (MessagePackage message in messagePackages)
            {
                // With countingChildrenMessage false, only packages without a Parent are yielded,
                // so a parent and its children are counted once.
                if (countingChildrenMessage || (null == message.Parent)) // filter out child messages, count parent messages
                {
                    var dataRef = message.DataReference;
                    // Liveness is checked on each enumeration. Dead references are skipped but
                    // stay in the cached list.
                    if (dataRef.IsAliveAssumingContainerIsAlive)
                    {
                        yield return dataRef;
                    }
                }
            }
        }

        /// <summary>
        /// Get the list of messages that are associated with the given DataReference, and return them in a list
        /// </summary>
        /// <param name="associated">DataReference for an object or project level data</param>
        /// <returns>List of messages associated this data</returns>
        public IEnumerable<DataReference> GetMessagesByObject(DataReference associated)
        {
            // An iterator as well; the load and the scan run during enumeration.
            if (null == _messages)
            {
                this.LoadModel();
            }

            string associatedName = associated.DataIdentifier.Name;
            // A linear scan over every cached message. Each step reads the stored message from
            // storage afresh, without a container lock, instead of using the cached package.
            foreach (var messagePackage in _messages) // not enough performance if the # is large.
            {
                var storedMessage = _messageStorage.GetStoredMessage(messagePackage.Key, false);
                // A message matches when its Association equals the name of the given reference's
                // data identifier.
                if (Equals(storedMessage.Association, associatedName))
                {
                    yield return messagePackage.Key;
                }
                else if (ReferenceEquals(storedMessage.Source, associated))
                {
                    yield return messagePackage.Key;
                }
            }
        }

        /// <summary>The attention required  move to parent message.</summary>
        internal IEnumerable<DataReference> GetRelatedMessagesForAttentionRequired(DataReference dataRef)
        {
            // Yields the non-duplicate children of dataRef, meaning the messages whose Parent was
            // set to dataRef by MarkParentAndDuplicated.
            if (null == _messages)
            {
                this.LoadModel();
            }

            // Null here means the reference is dead or not cached, and then nothing is yielded.
            MessagePackage messagePackage = this.GetMessageInfo(dataRef);
            if (messagePackage != null)
            {
                // MarkParentAndDuplicated never gives a parent to a message without a source, so
                // such a message cannot have children and the scan is skipped.
                if (messagePackage.Source == null)
                {
                    yield break;
                }

                foreach (var item in _messages)
                {
                    if (ReferenceEquals(item.Key, dataRef))
                    {
                        continue;
                    }

                    MessagePackage current = item.Value;

                    // Children are compared to dataRef by reference. A child flagged as duplicated
                    // is left out.
                    if (ReferenceEquals(current.Parent, dataRef) && !current.IsDuplicated)
                    {
                        yield return item.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Sets child.IsDuplicated when a parentless sibling in its source group has the same
        /// context, and returns the parent to store, or null. It expects child to be a key in
        /// _messages. When the source is non-null, the source's group must already exist in
        /// _sourceToMessages, because the Dictionary indexer throws KeyNotFoundException for a
        /// missing key. Every caller adds the package to its group first.
        /// </summary>
        private DataReference MarkParentAndDuplicated(DataReference child)
        {
            if (child == null)
            {
                return null;
            }

            if (_messages == null)
            {
                this.LoadModel();
            }

            MessagePackage message = _messages[child];

            // Messages without a source form one shared group, so they are checked for duplicates
            // against each other.
            List<MessagePackage> messagesWithSameSource = (message.Source == null) ? _messagesWithNullSources : _sourceToMessages[message.Source];
            foreach (MessagePackage package in messagesWithSameSource)
            {
                if (!ReferenceEquals(package.DataReference, child) && (package.Parent == null))
                {
                    if (package.SameContext(message))
                    {
                        // The flag is only ever set to true here, never cleared. That is why
                        // RemoveMessages and UpdateMessages reset it before calling this method.
                        message.IsDuplicated = true; // duplicated to each other
                    }
                }
            }

            // A sourceless message can be a duplicate but never gets a parent.
            if (message.Source == null)
            {
                return null;
            }

            // The first qualifying sibling in group order becomes the parent. New messages are
            // inserted at the front of their group, so the most recently added qualifying message
            // wins.
            foreach (MessagePackage package in messagesWithSameSource)
            {
                if (!ReferenceEquals(package.DataReference, child))
                {
                    // HasFlag is true when every bit of AlertMessage is set in the sibling's type.
                    bool messageExceptionalCase = package.MessageType.HasFlag(MessageType.AlertMessage);
                    bool dataTransferCase = (package.MessageCategory == MessageCategory.DataTransferQuality);

                    // A candidate parent must be an alert or a data-transfer-quality message, must
                    // not be a duplicate and must not itself have a parent. This keeps links at
                    // most one level deep.
                    if ((messageExceptionalCase || dataTransferCase) && !package.IsDuplicated)
                    {
                        if (package.Parent == null)
                        {
                            return package.DataReference;
                        }
                    }
                }
            }

            return null;
        }

        internal Int32 MessageCount
        {
            get
            {
                // Reading the count triggers the initial load, with its storage query, if nothing
                // has loaded yet.
                if (null == _messages)
                {
                    this.LoadModel();
                }

                if (null != _messages)
                {
                    return _messages.Count;
                }

                return 0;
            }
        }

        internal Int32 FlashMessageCount
        {
            get
            {
                // This and the other severity counts load the model first, because the severity
                // lists are filled only by LoadModel and AddNewMessagesIfModelHasBeenLoaded.
                if (null == _messages)
                {
                    this.LoadModel();
                }

                if (null != _flashMessages)
                {
                    return _flashMessages.Count;
                }

                return 0;
            }
        }

        internal Int32 AlertMessageCount
        {
            get
            {
                if (null == _messages)
                {
                    this.LoadModel();
                }

                if (null != _alertMessages)
                {
                    return _alertMessages.Count;
                }

                return 0;
            }
        }

        internal Int32 PriorityMessageCount
        {
            get
            {
                if (null == _messages)
                {
                    this.LoadModel();
                }

                if (null != _priorityMessages)
                {
                    return _priorityMessages.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Extract messages in the main project. Before this action, UIManager does not
        /// have any information about messages,
        /// so this function loads the first information and builds the message caches.
        /// </summary>
        internal void LoadModel()
        {
            // It does not lock container nor runs for each object, since messages are
            // checked just after receiving events and all container will be alive.
            DataReferenceSet messages = _messageStorage.GetMessages();

            // Initial or re-constructing
            if (_messages == null)
            {
                // first loading
                _messages = new OrderedDictionary<DataReference, MessagePackage>(messages.Count);
                // First load: all indexes are created empty. The severity lists are sized to the
                // number of references in storage.
                _sourceToMessages = new Dictionary<ObjectReference, List<MessagePackage>>();
                _typeToMessages = new Dictionary<MessageType, List<MessagePackage>>();
                _messagesWithNullSources = new List<MessagePackage>();
                _flashMessages = new List<DataReference>(messages.Count);
                _alertMessages = new List<DataReference>(messages.Count);
                _priorityMessages = new List<DataReference>(messages.Count);
            }
            else
            {
                // Reload: the existing collections are emptied and kept, so the objects stay the
                // same.
                _messages.Clear();
                _sourceToMessages.Clear();
                _typeToMessages.Clear();
                _messagesWithNullSources.Clear();
                _flashMessages.Clear();
                // Capacity is set after Clear because List<T> rejects a capacity below its current
                // Count, and Count is zero at this point.
                _flashMessages.Capacity = messages.Count;
                _alertMessages.Clear();
                _alertMessages.Capacity = messages.Count;
                _priorityMessages.Clear();
                _priorityMessages.Capacity = messages.Count;
            }

            // second (every) loading
            foreach (DataReference dataReference in messages)
            {
                // Dead references are skipped and never enter any index.
                if (dataReference.IsAliveAssumingContainerIsAlive)
                {
                    // Returns null when the entity can no longer be found, and such references are
                    // skipped as well.
                    var messagePackage = this.ConstructMessagePackage(dataReference);

                    if (null != messagePackage)
                    {
                        _messages.Add(dataReference, messagePackage);
                        // Appends to the source group, so groups follow storage order after a
                        // load.
                        makeMessageLastAssociatedWithSource(messagePackage);
                        // _typeToMessages was just emptied, so this finds no lists. Type lists are
                        // rebuilt on demand by GetMessagesByType.
                        makeMessageLastAssociatedWithType(messagePackage);
                        // Must come after the Add above, because HandleNewMessageDetails finds the
                        // package through GetMessageInfo, which looks it up in _messages.
                        this.HandleNewMessageDetails(dataReference);
                    }
                }
            }

            // Parents and duplicates are worked out only after every group is complete, so each
            // message is compared with all its same-source siblings. Packages are handled in
            // dictionary order, and a sibling that already has a parent is no longer counted for
            // duplicates or as a candidate parent.
            foreach (var item in _messages)
            {
                if (item.Value != null)
                {
                    item.Value.Parent = this.MarkParentAndDuplicated(item.Key);
                }
            }
        }

        /// <summary>
        /// Ignores the message and reports the UI manager's global suppression flag.
        /// </summary>
        private Boolean concrete_IsAlertMessage(MessagePackage msg)
        {
            return (UIManager.Instance.SuppressAllErrorDialogs);
        }

        /// <summary>
        /// Remove the given messages from the message caches.
        /// </summary>
        /// <param name="messages">Removed messages</param>
        internal void RemoveMessages(List<DataReference> messages)
        {
            // Does nothing when the model is not loaded or is empty, and in that case no
            // MessagesDeleted event is raised.
            if ((null == _messages) || (_messages.Count == 0))
            {
                return;
            }

            // Collects the same-source group of each removed message, so that only those groups
            // are linked again afterwards.
            Set<List<MessagePackage>> sourceSet = new Set<List<MessagePackage>>();

            // Previous message number
            Int32 prevMessageCount = _messages.Count;

            // Both helper calls in this loop find the package through _messages, so they must run
            // before _messages.Remove. A reference that is not cached contributes an empty list
            // and is removed from nothing.
            foreach (DataReference dataReference in messages)
            {
                // Remove from the _typeToMessages.
                this.removeFromTypeToMessages(dataReference);
                sourceSet.Add(this.getListOfMessagesWithSameSourceWithGivenMessageRemoved(dataReference));

                // The reference is also dropped from the severity lists, the batching queue and
                // the per-message suppression cache, so a deleted message is never shown later.
                _messages.Remove(dataReference);
                _flashMessages.Remove(dataReference);
                _alertMessages.Remove(dataReference);
                _priorityMessages.Remove(dataReference);
                _messagesToPopup.Remove(dataReference);
                _suppresedDialogMessageCache.Remove(dataReference);
            }

            // ToList materialises the remaining members of the touched groups before they are
            // reset and linked again.
            IEnumerable<MessagePackage> affectedMessages =
                (from messagePackageSet in sourceSet
                 from messagePackage in messagePackageSet
                 select messagePackage).ToList();

            // All flags are cleared before any package is recomputed, because
            // MarkParentAndDuplicated only ever sets IsDuplicated and would otherwise keep old
            // marks.
            foreach (var messagePackage in affectedMessages)
            {
                messagePackage.Parent = null;
                messagePackage.IsDuplicated = false;
            }

            foreach (var messagePackage in affectedMessages)
            {
                // Parent links only point within a source group, so recomputing the touched groups
                // is enough.
                messagePackage.Parent = this.MarkParentAndDuplicated(messagePackage.DataReference);
            }

            // The event carries the whole input list, including references that were never cached.
            // It is raised only if at least one cached entry was actually removed.
            if (_messages.Count != prevMessageCount)
            {
                this.FireMessagesDeletedNotification(messages);
            }
        }

        /// <summary>
        /// Add new messages to UIManager's list,
        /// if the model has been loaded.
        /// </summary>
        /// <param name="messages">New messages </param>
        internal bool AddNewMessagesIfModelHasBeenLoaded(List<DataReference> messages)
        {
            // This removes items from the caller's list in place, which is why the observers pass
            // a fresh list.
            messages.RemoveAll(dataReference => (dataReference == null));

            int oldSize = 0;

            // Load only if the model has been loaded
            if (_messages != null)
            {
                Set<List<MessagePackage>> sourceSet = new Set<List<MessagePackage>>();

                oldSize = _messages.Count;
                foreach (DataReference dataReference in messages)
                {
                    // References that are dead or already cached are skipped, so an event that
                    // repeats a message does not insert it twice.
                    if (dataReference.IsAliveAssumingContainerIsAlive && !_messages.ContainsKey(dataReference))
                    {
                        var messagePackage = this.ConstructMessagePackage(dataReference);

                        if (null != messagePackage)
                        {
                            // Prepends the package to every type list already cached whose mask
                            // covers its type.
                            this.makeMessageFirstAssociatedWithType(messagePackage);
                            // Prepends the package to its source group, creating the group if
                            // needed, and remembers the group for relinking.
                            sourceSet.Add(this.getListOfMessagesWithSameSourceWithGivenMessageFirst(messagePackage));
                            // New messages go to the front, so in a batch [a, b] the cache ends up
                            // b, a, followed by the older entries.
                            _messages.Insert(0, dataReference, messagePackage);
                            // Runs after the insert, so GetMessageInfo finds the new package.
                            this.HandleNewMessageDetails(dataReference);
                        }
                    }
                }

                // Every member of each touched group is linked again, not just the new ones,
                // because a new alert can become the parent of older siblings.
                foreach (var messagePackage in (from messagePackageSet in sourceSet
                                                from messagePackage in messagePackageSet
                                                select messagePackage))
                {
                    messagePackage.Parent = this.MarkParentAndDuplicated(messagePackage.DataReference);
                }
            }

            // While batching, the whole filtered list is queued for later display, even if the
            // model is not loaded.
            if (Batch)
            {
                if (null != messages)
                {
                    _messagesToPopup.AddRange(messages);
                }
            }
            else
            {
                // Without batching, messages are shown right away whether or not the model is
                // loaded; DisplayMessages builds packages from storage when nothing is cached.
                this.DisplayMessages(messages); // display messages to the user
            }

            // MessagesAdded is raised in every case, with the list after null removal.
            this.FireMessagesAddedEvent(messages);

            // True only when the model is loaded and the cache grew. For example, it returns false
            // when nothing has loaded yet, even though the messages were displayed or queued.
            return ((_messages != null) && (oldSize != _messages.Count));
        }

        /// <summary>
        /// Sorts a cached message into the severity lists. The switch compares MessageType by exact
        /// value, so a type with combined flags falls to default and goes into no list.
        /// </summary>
        private void HandleNewMessageDetails(DataReference messageRef)
        {
            var messageInfo = this.GetMessageInfo(messageRef);

            if (messageInfo == null)
            {
                return;
            }
            switch (messageInfo.MessageType)
            {
                case MessageType.Error:
                    _flashMessages.Add(messageRef);
                    _priorityMessages.Add(messageRef);
                    // An Error always goes into the flash and priority lists, and into the alert
                    // list only when the predicate agrees.
                    if (_isAlertMessage(messageInfo))
                    {
                        _alertMessages.Add(messageRef);
                    }
                    break;
                case MessageType.Warning:
                    _flashMessages.Add(messageRef);
                    _priorityMessages.Add(messageRef);
                    break;
                case MessageType.Internal:
                    _priorityMessages.Add(messageRef);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Update messages that have changed.
        /// </summary>
        /// <param name="changedMessages">Old messages</param>
        internal void UpdateMessages(IEnumerable<DataReference> changedMessages)
        {
            // Does nothing before the first load or for a null input; no MessagesUpdated event is
            // raised then.
            if ((_messages == null) || (changedMessages == null))
            {
                return;
            }

            foreach (DataReference dataReference in changedMessages)
            {
                // Check the messages are being monitored
                if (_messages.ContainsKey(dataReference))
                {
                    // Only references already cached are touched, and a changed package is rebuilt
                    // from storage rather than patched in place.
                    if (dataReference.IsAliveAssumingContainerIsAlive)
                    {
                        _messages[dataReference] = this.ConstructMessagePackage(dataReference);
                    }
                    else // no more available
                    {
                        // A reference that is no longer alive is dropped from _messages only.
                        _messages.Remove(dataReference);
                    }
                }
            }

            // The source groups still hold the replaced package objects, so they are rebuilt from
            // scratch out of the current dictionary values.
            _sourceToMessages.Clear();
            _messagesWithNullSources.Clear();
            foreach (var messagePackage in _messages.Values)
            {
                // Flags are reset as each package is added back, so the pass below starts from a
                // clean state.
                messagePackage.IsDuplicated = false;
                messagePackage.Parent = null;
                this.makeMessageLastAssociatedWithSource(messagePackage);
            }

            // A second pass, after every group is complete, like the one in LoadModel.
            foreach (var messagePackage in _messages.Values)
            {
                messagePackage.Parent = this.MarkParentAndDuplicated(messagePackage.DataReference);
            }

            // Type lists also still refer to the replaced packages. Emptying them makes
            // GetMessagesByType rebuild them on the next query.
            _typeToMessages.Clear();

            FireMessagesUpdatedEvent(changedMessages);
        }

        /// <summary>
        /// Dropping _messages makes the next query reload through LoadModel, which creates fresh
        /// indexes because _messages is null.
        /// </summary>
        internal void Clear()
        {
            if (null != _messages)
            {
                _messages = null;
                _flashMessages = null;
                _alertMessages = null;
                _priorityMessages = null;
                // A null argument tells MessagesDeleted subscribers that the whole set went away
                // rather than naming particular messages. The event is raised only if a model was
                // loaded.
                this.FireMessagesDeletedNotification(null);
            }

            // The per-message suppression cache is emptied even when no model was loaded.
            if (_suppresedDialogMessageCache != null)
            {
                _suppresedDialogMessageCache.Clear();
            }
        }

        #region Event

        /// <summary>Informs attached observers that new messages are added.</summary>
        public event MessageUpdateHandler MessagesAdded;

        /// <summary>Informs attached observers that some messages are deleted.</summary>
        public event MessageUpdateHandler MessagesDeleted;

        /// <summary>Informs attached observers that messages are updated.</summary>
        public event MessageUpdateHandler MessagesUpdated;

        private void FireMessagesAddedEvent(IEnumerable<DataReference> messages)
        {
            // Each Fire method invokes its event only when at least one handler is attached. The
            // argument may be null: Clear passes null for a full reset, and _rss_Loaded does the
            // same.
            if (null != MessagesAdded)
            {
                MessagesAdded(this, messages);
            }
        }

        private void FireMessagesDeletedNotification(IEnumerable<DataReference> messages)
        {
            if (null != MessagesDeleted)
            {
                MessagesDeleted(this, messages);
            }
        }

        private void FireMessagesUpdatedEvent(IEnumerable<DataReference> messages)
        {
            if (null != MessagesUpdated)
            {
                MessagesUpdated(this, messages);
            }
        }

        /// <summary>
        /// Signals MessagesAdded with a null list rather than specific references.
        /// </summary>
        private void _rss_Loaded(Object sender, EventArgs e)
        {
            this.FireMessagesAddedEvent(null);
        }

        #endregion

        /// <summary>Gets or sets whether to batch new messages
        /// or display them immediately</summary>
        internal Boolean Batch
        {
            get
            {
                return _batchMessages;
            }
            set
            {
                // Turning batching off flushes and displays anything queued, while turning it on
                // only sets the flag.
                _batchMessages = value;
                if (!_batchMessages)
                {
                    // An empty queue makes this return at once, so setting false twice is
                    // harmless.
                    this.ClearUnraisedErrorMessages(true);
                }
            }
        }

        /// <summary>
        /// ShowHideMessagePopupsEventObserver writes the backing field directly, bypassing this
        /// setter. DisplayMessages and CheckForSuppression read it.
        /// </summary>
        internal Boolean SuppressAllErrorDialogs
        {
            get
            {
                return _suppressAllErrorDialogs;
            }
            set
            {
                _suppressAllErrorDialogs = value;
            }
        }

        private void DisplayMessages(IEnumerable<DataReference> messages)
        {
            // Once a FatalMessage has been handled, no later call displays anything.
            if ((null == messages) || _applicationIsExiting)
            {
                return;
            }

            // Remembers container liveness for this call only, so each container is checked at
            // most once per batch.
            Dictionary<DataContainerReference, Boolean> containerStates = new Dictionary<DataContainerReference, Boolean>();

            foreach (DataReference messageRef in messages)
            {
                Boolean containerIsAlive = true;

                // A message without a container keeps containerIsAlive true. When the container is
                // not yet known, TryGetValue leaves it false, and it is then read from the
                // container and cached.
                if ((messageRef.Container != null) && !containerStates.TryGetValue(messageRef.Container, out containerIsAlive))
                {
                    containerIsAlive = messageRef.Container.IsAlive;
                    containerStates.Add(messageRef.Container, containerIsAlive);
                }

                if (containerIsAlive && messageRef.IsAliveAssumingContainerIsAlive)
                {
                    // Comes from the cache when loaded, is built from storage when not loaded, and
                    // is null when the message is loaded but not cached.
                    MessagePackage messageInfo = this.GetMessageInfo(messageRef);

                    if (messageInfo == null)
                    {
                        continue;
                    }

                    // The choice is made on Visibility, not MessageType. Only Error visibility can
                    // raise a dialog; the alert, internal and other visibilities show nothing
                    // here.
                    switch (messageInfo.Visibility)
                    {
                        case MessageType.AlertMessage:
                        case MessageType.AlertMessageWithAddress:
                        case MessageType.Internal:
                            break;
                        case MessageType.Error:

                            // The per-message cache is filled by CheckForSuppression when the
                            // message is stored.
                            Boolean ignoreDialog = (null != _suppresedDialogMessageCache)
                                && _suppresedDialogMessageCache.Contains(messageRef);

                            // A dialog opens unless all dialogs are suppressed or this message was
                            // marked.
                            if (!_suppressAllErrorDialogs && !ignoreDialog)
                            {
                                this.RaiseMessageDialog(messageInfo);
                            }

                            // Each suppression entry is used once: it is removed the first time
                            // its message reaches this point.
                            if (ignoreDialog) // 'ignore' first-appeared error dialog
                            {
                                _suppresedDialogMessageCache.Remove(messageRef);
                            }

                            break;
                        default: // Info, Warning, FatalMessage, Watcher
                            break;
                    }

                    // This checks MessageType, not Visibility. The flag is tested only at the
                    // start of the method, so the rest of this batch is still processed and only
                    // later calls are cut off.
                    if (messageInfo.MessageType == MessageType.FatalMessage)
                    {
                        _applicationIsExiting = true;
                    }
                }
            }
        }

        private void RaiseMessageDialog(MessagePackage mp)
        {
            // Under the Qt toolkit the splash screen is stopped before the dialog opens.
            if (Toolkit.Application.IsUsingQt)
            {
                UIManager.Instance.StopSplashScreen();
            }

            // The dialog shows the package's type, summary and details under a fixed title, owned
            // by the active workspace's frame window.
            MessageDialog messageViewer = new MessageDialog(mp.MessageType, "Melmedex Workbench", mp.Summary, mp.Details);
            messageViewer.ShowDialog(UIManager.Instance.GetActiveWorkspace().FrameWindow.Window);
        }

        /// <summary>
        /// Called by CoreMessageEventObserver right after a message is stored. It marks the message
        /// when all dialogs are suppressed or when its source is in the suppressed set, so
        /// DisplayMessages skips its dialog once.
        /// </summary>
        internal void CheckForSuppression(DataReference message, String eventSource)
        {
            if (_suppressAllErrorDialogs || (_suppressDialogMessageSources != null && _suppressDialogMessageSources.Contains(eventSource)))
            {
                _suppresedDialogMessageCache.Add(message);
            }
        }

        internal void ClearUnraisedErrorMessages(bool display)
        {
            if (_messagesToPopup.Count == 0)
            {
                return;
            }

            // With display true the queued messages are shown; with false they are discarded, as
            // ProjectAboutToReplaceObserver does.
            if (display)
            {
                // The queue is copied and cleared before displaying, so DisplayMessages never
                // iterates the live queue, and anything queued while it runs stays queued.
                List<DataReference> lastMessages = new List<DataReference>(_messagesToPopup);
                _messagesToPopup.Clear();
                if (lastMessages.Count > 0)
                {
                    TraceWriter.WriteLine("Signalling {0} batched messages", lastMessages.Count);
                    this.DisplayMessages(lastMessages);
                }
            }
            else
            {
                _messagesToPopup.Clear();
            }
        }

        /// <summary>
        /// Returns the live batching queue itself rather than a copy.
        /// </summary>
        internal IEnumerable<DataReference> GetCachedMessages()
        {
            return _messagesToPopup;
        }

        #region Private

        /// <summary>
        /// Get the message package for a DataReference.
        /// </summary>
        /// <returns>
        /// The MessagePackage instance.
        /// Returns null If the DataReference is not installed or removed.
        /// </returns>
        internal MessagePackage GetMessageInfo(DataReference dataRef)
        {
            // does not lock container
            if (!dataRef.IsAliveAssumingContainerIsAlive)
            {
                // Dead references give null without any storage read.
                return null;
            } 

            MessagePackage messagePackage = null;
            if (_messages == null)
            {
                // Before the first load, a new package is built from storage on each call and is
                // not cached.
                messagePackage = this.ConstructMessagePackage(dataRef);
            }
            else
            {
                // Once loaded, only cached messages are found; others leave messagePackage null.
                _messages.TryGetValue(dataRef, out messagePackage);
            }

            return messagePackage;
        }

        /// <summary>
        /// Construct a message package for a DataReference.
        /// </summary>
        /// <returns>
        /// Newly created MessagePackage instance.
        /// Returns null If the DataReference is not installed or removed.
        /// </returns>
        private MessagePackage ConstructMessagePackage(DataReference dataRef)
        {
            StoredMessage storedMessage;
            try
            {
                // The read takes a container lock, unlike the unlocked reads in
                // GetMessagesByObject.
                storedMessage = _messageStorage.GetStoredMessage(dataRef, true);
            }
            catch (DataEntityNotFoundException)
            {
                // Only a missing entity is turned into null; any other exception reaches the
                // caller.
                return null;
            }

            // Takes a snapshot of the stored message's fields. Parent and IsDuplicated keep their
            // defaults (null, false) until MarkParentAndDuplicated sets them.
            MessagePackage messagePackage = new MessagePackage()
            {
                DataReference = dataRef,
                StoredMessage = storedMessage,
                MessageType = storedMessage.MessageType,
                MessageCategory = storedMessage.MessageCategory,
                Summary = storedMessage.Summary,
                Details = storedMessage.Details,
                Association = storedMessage.Association,
                DateTimeStamp = storedMessage.DateTimeStamp,
                Visibility = storedMessage.Visibility,
                Source = storedMessage.Source,
            };

            return messagePackage;
        }

        /// <summary>
        /// Appends to the source group, creating the group if needed; LoadModel and UpdateMessages
        /// build groups this way.
        /// </summary>
        private void makeMessageLastAssociatedWithSource(MessagePackage message)
        {
            var sameSourceMessages = this.getOrCreateListOfMessagesWithSameSourceAsMessage(message);
            sameSourceMessages.Add(message);
        }

        /// <summary>
        /// Prepends to the group and returns it, so the caller can link the whole group again.
        /// </summary>
        private List<MessagePackage> getListOfMessagesWithSameSourceWithGivenMessageFirst(MessagePackage message)
        {
            var sameSourceMessages = this.getOrCreateListOfMessagesWithSameSourceAsMessage(message);
            sameSourceMessages.Insert(0, message);

            return sameSourceMessages;
        }

        /// <summary>
        /// An unknown or already removed reference gives a new empty list that is not registered
        /// anywhere, so the caller's relinking loop has nothing to do for it.
        /// </summary>
        private List<MessagePackage> getListOfMessagesWithSameSourceWithGivenMessageRemoved(DataReference messageEntity)
        {
            MessagePackage messagePackage;
            if (false == _messages.TryGetValue(messageEntity, out messagePackage))
            {
                // it is removed already, so ....
                return new List<MessagePackage>();
            }

            var sameSourceMessages = this.getOrCreateListOfMessagesWithSameSourceAsMessage(messagePackage);
            sameSourceMessages.Remove(messagePackage);

            return sameSourceMessages;
        }

        /// <summary>
        /// All sourceless packages share _messagesWithNullSources. Other sources get their group
        /// created and registered on first use.
        /// </summary>
        private List<MessagePackage> getOrCreateListOfMessagesWithSameSourceAsMessage(MessagePackage message)
        {
            List<MessagePackage> sameSourceMessages;
            if (message.Source == null)
            {
                sameSourceMessages = _messagesWithNullSources;
            }
            else if (false == _sourceToMessages.TryGetValue(message.Source, out sameSourceMessages))
            {
                sameSourceMessages = new List<MessagePackage>();
                _sourceToMessages.Add(message.Source, sameSourceMessages);
            }

            return sameSourceMessages;
        }

        /// <summary>
        /// Prepends to every cached type list that covers this type, keeping newest-first order as
        /// in _messages.
        /// </summary>
        void makeMessageFirstAssociatedWithType(MessagePackage message)
        {
            foreach (var listOfMessages in this.getMessageListsForType(message))
            {
                listOfMessages.Insert(0, message);
            }
        }

        /// <summary>
        /// Appends to every cached type list that covers this type.
        /// </summary>
        void makeMessageLastAssociatedWithType(MessagePackage message)
        {
            foreach (var listOfMessages in this.getMessageListsForType(message))
            {
                listOfMessages.Add(message);
            }
        }

        /// <summary>
        /// Uses the cached package to find the lists, so it must run while the reference is still
        /// in _messages.
        /// </summary>
        void removeFromTypeToMessages(DataReference messageEntity)
        {
            MessagePackage messagePackage = null;
            if (_messages.TryGetValue(messageEntity, out messagePackage))
            {
                foreach (var listOfMessages in this.getMessageListsForType(messagePackage))
                {
                    listOfMessages.Remove(messagePackage);
                }
            }
        }

        /// <summary>
        /// Uses the same subset test as GetMessagesByType, so the cached lists stay equal to what a
        /// fresh query would build. Callers change the yielded lists, not the dictionary, so this
        /// lazy enumeration is not disturbed.
        /// </summary>
        IEnumerable<List<MessagePackage>> getMessageListsForType(MessagePackage message)
        {
            foreach (var typeToMessage in _typeToMessages)
            {
                var messageType = typeToMessage.Key;
                if ((message.MessageType & messageType) == message.MessageType)
                {
                    yield return typeToMessage.Value;
                }
            }
        }

        #endregion

        #region Nested classes

        #region Event observers

        /// <summary>
        /// Matches nothing and ignores everything; subclasses override both members and call
        /// EventObservable to apply the common exclusions.
        /// </summary>
        private class MessageEventObserverBase : IEventFilter, IEventObserver
        {
            protected MessageHandler _messageHandler;

            internal MessageEventObserverBase(MessageHandler messageHandler)
            {
                _messageHandler = messageHandler;
            }

            /// <summary>
            /// Rejects null events, events carrying a FrameworkBusyException under the "Exception"
            /// key, and events whose Source starts with "private:" in any letter case. A source of
            /// "Private:Foo" becomes "private:foo" and is rejected.
            /// </summary>
            protected Boolean EventObservable(IEvent eventInfo)
            {
                if (null == eventInfo)
                {
                    return false;
                }

                // The as cast yields null for missing data or data of any other type, so those
                // events pass this check.
                if (eventInfo.GetData("Exception") as FrameworkBusyException != null)
                {
                    return false;
                }

                // Ignore events from private resource
                if ((eventInfo.Source != null) &&
                    eventInfo.Source.ToLowerInvariant().StartsWith("private:"))
                {
                    return false;
                }

                return true;
            }

            public virtual Boolean IsMatch(IEvent eventInfo)
            {
                return false;
            }

            public virtual void Receive(IEvent eventInfo)
            {
            }
        }

        private class ProjectAboutToReplaceObserver : MessageEventObserverBase
        {
            internal ProjectAboutToReplaceObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
            }

            /// <summary>
            /// Matches the "Project" topic with the name "ProjectAboutToReplace", subject to the
            /// common exclusions.
            /// </summary>
            public override Boolean IsMatch(IEvent eventInfo)
            {
                return ((eventInfo.Topic == "Project") && (eventInfo.Name == "ProjectAboutToReplace") && EventObservable(eventInfo));
            }

            public override void Receive(IEvent eventInfo)
            {
                // Queued popups are discarded, not displayed, before the project changes.
                _messageHandler.ClearUnraisedErrorMessages(false);
            }
        }

        private class ProjectReplacedObserver : MessageEventObserverBase
        {
            internal ProjectReplacedObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // Matches the "Project" topic with the name "ProjectReplaced", subject to the
                // common exclusions.
                return ((eventInfo.Topic == "Project") && (eventInfo.Name == "ProjectReplaced") && EventObservable(eventInfo));
            }

            public override void Receive(IEvent eventInfo)
            {
                // Drops all caches, so the next query loads messages from the new project.
                _messageHandler.Clear();
            }
        }

        private class DeleteMessagesObserver : MessageEventObserverBase
        {
            internal DeleteMessagesObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // Matches the "Data" topic with the name "DeleteMessages", subject to the common
                // exclusions.
                return ((eventInfo.Topic == "Data") && (eventInfo.Name == "DeleteMessages") && EventObservable(eventInfo));
            }

            public override void Receive(IEvent eventInfo)
            {
                // Expects a read-only list of (associated object, predicate) pairs under
                // "DeleteList". A direct cast passes null through, but data of another type would
                // throw.
                ReadOnlyCollection<Tuple<object, Func<IStoredMessage, bool>>> deleteList =
                    (ReadOnlyCollection<Tuple<object, Func<IStoredMessage, bool>>>)eventInfo.GetData("DeleteList");

                if (null != deleteList)
                {
                    foreach (Tuple<object, Func<IStoredMessage, bool>> deleteEntry in deleteList)
                    {
                        // Each pair is passed to storage as one deletion request. This observer
                        // does not change the caches itself.
                        _messageHandler._messageStorage.DeleteMessages(deleteEntry.Item1, deleteEntry.Item2);
                    }
                }
                else
                {
                    // Without a list, a single request is built from the "AssociatedObject" and
                    // "ShouldMessageBeDeleted" data.
                    Func<IStoredMessage, Boolean> shouldMessagesBeDeleted =
                        (Func<IStoredMessage, Boolean>)eventInfo.GetData("ShouldMessageBeDeleted");

                    _messageHandler._messageStorage.DeleteMessages(eventInfo.GetData("AssociatedObject"),
                        (storedMessage) => shouldMessagesBeDeleted(storedMessage));
                }
            }
        }

        private class CoreMessageEventObserver : MessageEventObserverBase
        {
            StandardMessageEventFilter _filter;

            internal CoreMessageEventObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
                // Info, Warning, Error, FatalMessage and AlertMessage are always accepted;
                // Internal only when development options are shown.
                MessageType messageTypes = MessageType.Info
                                           | MessageType.Warning
                                           | MessageType.Error
                                           | MessageType.FatalMessage
                                           | MessageType.AlertMessage;

                if (OptionsHelper.ShowDevelopmentOptions)
                {
                    messageTypes |= MessageType.Internal;
                }

                _filter = new StandardMessageEventFilter(messageTypes);
            }

            /// <summary>
            /// An event must pass the common exclusions and the type filter, and must not be an
            /// internal-visibility message while development options are hidden.
            /// </summary>
            public override Boolean IsMatch(IEvent eventInfo)
            {
                if (!EventObservable(eventInfo))
                {
                    return false;
                }

                if (!_filter.IsMatch(eventInfo))
                {
                    return false;
                }

                // The coverage of the StandardMessageEventFilter is intended to be output messages, not all message events.
                // Therefore StandardMessageEventFilter's message type requirement is always logical OR: we must do a closer inspection of the event at this stage
                // to enforce the message (output) visibility requirements
                IMessage message = eventInfo as IMessage;
                // The type filter accepts an event matching any type in the mask, so visibility is
                // checked separately here.
                if ((message != null)
                    && (message.MessageVisibility == MessageType.Internal)
                    && (!OptionsHelper.ShowDevelopmentOptions))
                {
                    return false;
                }

                // otherwise ... output visibility is connected to the message watcher and so it is not reliable to check here                
                return true;
            }

            public override void Receive(IEvent eventInfo)
            {
                // The "CoreMessageEventObserver" stores values
                IMessage message = eventInfo as IMessage;

                // The command context from the event is passed with the message to storage.
                IFullContext commandContext = (IFullContext)eventInfo.GetData("CommandContext");

                // Storing creates the message entity; the handler's caches are filled from entity
                // events, not from here.
                var dataReference = _messageHandler._messageStorage.StoreMessage(commandContext, message);

                _messageHandler.CheckForSuppression(dataReference, message.Source);
            }
        }

        private class EntitiesCreatedObserver : MessageEventObserverBase
        {
            StandardDataEventFilter _dataFilter;

            internal EntitiesCreatedObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
                // Limits matches to data events about StoredMessage entities.
                _dataFilter = new StandardDataEventFilter("StoredMessage", null, null);
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // The cheap name check comes before the data filter and the common exclusions.
                if (eventInfo.Name != "EntitiesCreated")
                {
                    return false;
                }

                return _dataFilter.IsMatch(eventInfo) && EventObservable(eventInfo);
            }

            public override void Receive(IEvent eventInfo)
            {
                IDataReferenceSet entityCollection = ((StandardDataEvent)eventInfo).GetDataEntities();

                if (0 < entityCollection.Count)
                {
                    // ToList makes a fresh list, so the null removal inside
                    // AddNewMessagesIfModelHasBeenLoaded does not change the event's own set.
                    _messageHandler.AddNewMessagesIfModelHasBeenLoaded(entityCollection.ToList());
                }
            }
        }

        private class EntitiesDeletedObserver : MessageEventObserverBase
        {
            StandardDataEventFilter _dataFilter;

            internal EntitiesDeletedObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
                // Limits matches to data events about StoredMessage entities.
                _dataFilter = new StandardDataEventFilter("StoredMessage", null, null);
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // Matches the name "EntitiesDeleted" before the data filter and the common
                // exclusions.
                if (eventInfo.Name != "EntitiesDeleted")
                {
                    return false;
                }

                return _dataFilter.IsMatch(eventInfo) && EventObservable(eventInfo);
            }

            public override void Receive(IEvent eventInfo)
            {
                List<DataReference> messages = new List<DataReference>();

                foreach (DataReference m in ((StandardDataEvent)eventInfo).GetDataEntities())
                {
                    messages.Add(m);
                }

                if (0 < messages.Count)
                {
                    // Empty events are skipped, so RemoveMessages runs only when there is
                    // something to remove.
                    _messageHandler.RemoveMessages(messages);
                }
            }
        }

        private class EntitiesModifiedObserver : MessageEventObserverBase
        {
            StandardDataEventFilter _dataFilter;

            internal EntitiesModifiedObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
                // Limits matches to data events about StoredMessage entities.
                _dataFilter = new StandardDataEventFilter("StoredMessage", null, null);
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // The name checked here is the singular "EntityModified".
                if (eventInfo.Name != "EntityModified")
                {
                    return false;
                }

                return _dataFilter.IsMatch(eventInfo) && EventObservable(eventInfo);
            }

            public override void Receive(IEvent eventInfo)
            {
                List<DataReference> messages = new List<DataReference>();

                foreach (DataReference m in ((StandardDataEvent)eventInfo).GetDataEntities())
                {
                    messages.Add(m);
                }

                if (0 < messages.Count)
                {
                    // Empty events are skipped, so UpdateMessages runs only when there is
                    // something to update.
                    _messageHandler.UpdateMessages(messages);
                }
            }
        }

        private class ShowHideMessagePopupsEventObserver : MessageEventObserverBase
        {
            internal ShowHideMessagePopupsEventObserver(MessageHandler messageHandler)
                : base(messageHandler)
            {
            }

            public override Boolean IsMatch(IEvent eventInfo)
            {
                // Matches on topic alone and skips EventObservable, so events from "private:"
                // sources or carrying a busy exception are still handled.
                return eventInfo.Topic == "MessageControl";
            }

            public override void Receive(IEvent eventInfo)
            {
                // Event names other than "SuppressPopupMessages" and "RestorePopupMessages" are
                // ignored.
                if (eventInfo.Name == "SuppressPopupMessages")
                {
                    // Expects a string sequence under "SuppressSourceFilter"; any other type would
                    // fail the cast.
                    IEnumerable<string> sourceFilter = (IEnumerable<string>)eventInfo.GetData("SuppressSourceFilter");

                    if (sourceFilter != null)
                    {
                        if (_messageHandler._suppressDialogMessageSources == null)
                        {
                            _messageHandler._suppressDialogMessageSources = new Set<string>();
                        }

                        // Sources add up across events; only a restore event clears them.
                        _messageHandler._suppressDialogMessageSources.AddMany(sourceFilter);
                    }
                    else
                    {
                        // Without a source filter, every error dialog is suppressed.
                        _messageHandler._suppressAllErrorDialogs = true;
                    }
                }
                else if (eventInfo.Name == "RestorePopupMessages")
                {
                    // Restoring clears both kinds of suppression, but entries already in
                    // _suppresedDialogMessageCache stay until they are used or cleared.
                    _messageHandler._suppressDialogMessageSources = null;
                    _messageHandler._suppressAllErrorDialogs = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Backs the UI-manager constructor by routing each call to the UI manager's query context
        /// or to the kernel project's message storage.
        /// </summary>
        internal class ConcreteMessageStorage : IMessageStorage
        {
            public DataReferenceSet GetMessages()
            {
                // Runs the messages query through the UI manager's query context and waits for its
                // result.
                return GetMessagesQuery.InvokeAndWait(UIManager.SafeQueryContext);
            }

            public StoredMessage GetStoredMessage(DataReference message, Boolean lockContainer)
            {
                IQueryContext context = UIManager.SafeQueryContext;

                // C# allows a null using resource and skips disposing it, so with lockContainer
                // false the bind runs without a read lock.
                using (lockContainer ?
                    context.ContainerReadLock(message.Container) :
                    null)
                {
                    // Binds the reference to a StoredMessage in the project, under the read lock
                    // when one was taken.
                    return context.Project.Bind<StoredMessage>(message);
                }
            }

            public DataReference StoreMessage(IFullContext context, IMessage iMessage)
            {
                // Forwards the store to the kernel project's message storage and returns the new
                // message's reference.
                return UIManager.Instance.Kernel.Project.MessageStorage.StoreMessage(context, iMessage);
            }

            public void DeleteMessages(object associatedObject, Func<StoredMessage, Boolean> shouldMessageBeDeleted)
            {
                // Forwards the deletion request to the kernel project's message storage.
                UIManager.Instance.Kernel.Project.MessageStorage.DeleteMessages(associatedObject, shouldMessageBeDeleted);
            }
        }

        /// <summary>Encapsulates the message ars for display UI Manager's own format.
        /// </summary>
        internal class MessagePackage
        {
            /// <summary>
            /// Key of this package in _messages, and the value that Parent fields of other packages
            /// point to.
            /// </summary>
            internal DataReference DataReference;
            /// <summary>
            /// Drives severity classification, type-list membership and context comparison;
            /// Visibility drives dialogs instead.
            /// </summary>
            internal MessageType MessageType;
            internal MessageCategory MessageCategory;
            internal String Summary;
            internal String Details;
            /// <summary>
            /// Copied from the stored message. GetMessagesByObject reads a fresh stored message
            /// rather than this field.
            /// </summary>
            internal String Association;
            internal DateTime DateTimeStamp;
            /// <summary>
            /// Read by DisplayMessages to decide whether an error dialog may open.
            /// </summary>
            internal MessageType Visibility;

            /// <summary>ObjectReference of the messages. Users only handle ObjectReference, <see cref="ObjectIdentifier"/></summary>
            internal ObjectReference Source;

            #region hierarchical messages such as child group and help comment
            /// <summary>The parent message </summary>
            internal DataReference Parent;

            /// <summary>Whether the message is duplicated with other messages.
            /// If two messages has the same context (source, type, summary), then one of them
            /// is duplicated from the other, and vice versa.
            /// </summary>
            internal Boolean IsDuplicated;

            /// <summary>
            /// The stored message this snapshot was built from.
            /// </summary>
            public StoredMessage StoredMessage;

            /// <summary>To decide whether the message is duplicated with another, use this function.</summary>
            /// <param name="another">The other message info</param>
            /// <returns>True when the other message has the same source, type and summary as this message</returns>
            internal Boolean SameContext(MessagePackage another)
            {
                // The source is compared by reference, while type and summary are compared by
                // value. Two packages with the same source instance, type Error and summary "X"
                // match; an equal but separate source instance does not.
                return ReferenceEquals(another.Source, Source) &&
                    another.MessageType == MessageType &&
                    another.Summary == Summary;
            }

            #endregion
        }

        #endregion

        #endregion

        #endregion
    }
}
