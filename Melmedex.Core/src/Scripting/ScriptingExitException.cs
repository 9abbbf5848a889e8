using System;

namespace Melmedex.Core.Scripting
{
    /// <summary>Thrown when a script asks to leave the interpreter (exit()).</summary>
    public class ScriptingExitException : Exception
    {
        public ScriptingExitException() : base("The script exited.") { }
    }
}
