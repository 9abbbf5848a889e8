using System.Collections.Generic;
using System.IO;

namespace Melmedex.Core.Scripting
{
    /// <summary>An interactive script interpreter: it reads statements a line at a time and writes to the streams it is given.</summary>
    public interface IScriptingEngine
    {
        string VersionString { get; }
        string Prompt { get; }
        string ContinuationPrompt { get; }

        void SetStandardOutput(Stream stream);
        void SetStandardError(Stream stream);
        void SetStandardInput(Stream stream);

        /// <summary>Runs the line, or keeps it when the statement goes on; false when more lines are needed.</summary>
        bool InterpretInput(string line);

        /// <summary>The names known at the top level (objectPath empty) or the member names of the object objectPath names.</summary>
        IEnumerable<string> GetNames(string objectPath);

        /// <summary>Runs a whole script file.</summary>
        void ExecuteFile(string path);
    }
}
