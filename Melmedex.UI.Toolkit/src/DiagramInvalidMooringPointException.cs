/*
 * Exception for diagram link mooring point errors. It offers the usual message, inner exception
 * and serialization constructors, plus one that takes a DiagramLinkMooringPoints value.
 */
using System;
using System.Runtime.Serialization;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The protected SerializationInfo constructor lets the exception be restored through the base
    /// Exception deserialization path.
    /// </summary>
    [Serializable]
    public class DiagramInvalidMooringPointException : Exception
    {
        public DiagramInvalidMooringPointException()
        {
        }

        public DiagramInvalidMooringPointException(string message) : base(message)
        {
        }

        public DiagramInvalidMooringPointException(string message, Exception inner) : base(message, inner)
        {
        }

        protected DiagramInvalidMooringPointException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        public DiagramInvalidMooringPointException(DiagramLinkMooringPoints anchorPoint) :
            base("Diagram link mooring point error.")
        {
        }
    }
}
