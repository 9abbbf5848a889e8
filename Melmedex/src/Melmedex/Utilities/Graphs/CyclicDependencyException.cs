/*
 * Exception type for reporting a cycle in a graph. Being an ArgumentException, it can be caught as
 * a bad-argument error. The constructor that takes a node records where the cycle was found and
 * keeps the default message.
 */
using System;
using System.Runtime.Serialization;

namespace Melmedex.Utilities.Graphs
{
    public class CyclicDependencyException : ArgumentException
    {
        /// <summary>
        /// Set only by the constructor that takes a node; it stays null after any other
        /// constructor.
        /// </summary>
        [Diagnostics.IncludeInTrace]
        public readonly
            object OnNode;

        const string DefaultMessage = "The graph contains a cycle";

        public CyclicDependencyException()
            : base(DefaultMessage)
        {
        }

        public CyclicDependencyException(string msg)
            : base(msg)
        {
        }

        public CyclicDependencyException(string msg, Exception inner)
            : base(msg, inner)
        {
        }

        protected CyclicDependencyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public CyclicDependencyException(object onNode)
            : base(DefaultMessage)
        {
            OnNode = onNode;
        }
    }
}
