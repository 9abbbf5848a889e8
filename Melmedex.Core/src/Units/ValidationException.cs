using System;

namespace Melmedex.Core.Units
{
    /// <summary>Thrown when a value given for a property is not acceptable.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
        public ValidationException(string message, Exception inner) : base(message, inner) { }
    }
}
