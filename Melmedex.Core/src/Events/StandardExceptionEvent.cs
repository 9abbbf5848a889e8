/*
 * Turns an exception into a message event whose name is the exception's type name, whose text is
 * the given message or else the exception's, and whose details are its full text.
 */
using System;
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Events
{
    /// <summary>A message event for an exception; the exception is its datum "Exception".</summary>
    public class StandardExceptionEvent : BaseMessageEvent
    {
        /// <summary>
        /// The exception must not be null, because the base-constructor arguments read its members
        /// before the body runs.
        /// </summary>
        public StandardExceptionEvent(MessageType messageType, Exception exception, string message)
            : base(messageType, exception.GetType().Name, exception.Source, message ?? exception.Message, exception.ToString(),
                null, null, messageType)
        {
            Exception = exception;
            AddData("Exception", exception);
        }

        public Exception Exception { get; private set; }
    }
}
