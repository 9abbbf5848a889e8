using System;

namespace Melmedex.Core
{
    /// <summary>A failure whose message is written for the user and is shown as it is.</summary>
    public class UserReadableFailureException : Exception
    {
        public UserReadableFailureException(string message)
            : base(message)
        {
        }

        public UserReadableFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
