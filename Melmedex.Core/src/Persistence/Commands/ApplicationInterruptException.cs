using System;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>The user interrupted a project operation.</summary>
    public class ApplicationInterruptException : OperationCanceledException
    {
        public ApplicationInterruptException(string message)
            : base(message)
        {
        }
    }
}
