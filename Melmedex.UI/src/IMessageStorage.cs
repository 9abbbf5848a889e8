using Melmedex.Core.DataModel;
using Melmedex.Core.Commands;
using System;
using Melmedex.Core.Messaging;

namespace Melmedex.UI
{
    /// <summary>
    /// IMessageStorage defines methods to retrieve/store/delete messages.
    /// </summary>
    public interface IMessageStorage
    {
        /// <summary>
        /// Returns all of the messages on the service control panel/message control.
        /// </summary>
        /// <returns>DataReferenceSet containing all of the messages on the message control.</returns>
        DataReferenceSet GetMessages();

       /// <summary>
        /// Returns the StoredMessage associated with the given message Datamodel reference.
        /// </summary>
        /// <param name="message">Datamodel reference to the container containing the stored message.</param>
        /// <param name="lockContainer">True to lock the container. Set to false when the container
        /// is already locked explicitly</param>
        /// <returns>The retrieved StoredMessage.</returns>
        StoredMessage GetStoredMessage(DataReference message, bool lockContainer);

        /// <summary>
        /// Stores a message to the service control panel.
        /// </summary>
        /// <param name="context">Context from which to store the message.</param>
        /// <param name="iMessage">The message to store.</param>
        /// <returns>The datamodel reference to the stored message.</returns>
        DataReference StoreMessage(IFullContext context, IMessage iMessage);

        /// <summary>
        /// Deletes any messages that are associated with the given object.
        /// </summary>
        /// <param name="associatedObject">The object whose messages will be deleted.</param>
        /// <param name="shouldMessageBeDeleted">A test function that takes a stored message as input and returns
        /// a value indicating whether that message should be deleted.  A value of true means that the message
        /// IS to be deleted.</param>
        void DeleteMessages(Object associatedObject, Func<StoredMessage, bool> shouldMessageBeDeleted);
    }
}
