using System;

namespace Melmedex.Core.Scripting
{
    /// <summary>A script failed; the message is the error as Python reports it.</summary>
    public class ScriptingErrorException : Exception
    {
        public ScriptingErrorException(string message, Exception inner) : base(message, inner) { }
    }
}
