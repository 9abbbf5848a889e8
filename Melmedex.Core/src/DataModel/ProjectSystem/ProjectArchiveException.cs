using System;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Archiving or unarchiving a project failed; Details says what was found.</summary>
    public class ProjectArchiveException : Exception
    {
        public ProjectArchiveException(string message, string details, Exception inner = null) : base(message, inner)
        {
            Details = details;
        }

        public string Details { get; }
    }
}
