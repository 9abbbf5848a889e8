/*
 * Defines the exception raised by archive operations, with the usual Exception constructors that
 * pass the message and inner exception to the base class.
 */
using System;
using System.Runtime.Serialization;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// Archive operation exception 
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class ArchiveException : Exception
    {
        public ArchiveException()
        {
        }

        public ArchiveException(string message) : base(message)
        {
        }

        public ArchiveException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, as binary serialization requires.
        /// </summary>
        protected ArchiveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
