using System;
using Melmedex.Core.Events;

namespace Melmedex.Core.Messaging
{
    /// <summary>Turns exceptions into message events.</summary>
    public static class MessageExtractor
    {
        public static FrameworkEvent GetEventForException(Exception exception)
        {
            return GetEventForException(exception, null);
        }

        /// <summary>
        /// An error event for the exception, whose summary is the given message (or, without one, the
        /// exception's own). A wrapper of a reflection call yields what the call threw.
        /// </summary>
        public static FrameworkEvent GetEventForException(Exception exception, string message)
        {
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            if (message != null && exception.Message != null && message != exception.Message)
                message = message + ": " + exception.Message;
            return new StandardExceptionEvent(MessageType.Error, exception, message);
        }
    }
}
