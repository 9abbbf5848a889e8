using System;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>A project could not be written or read.</summary>
    public class PersistenceException : Exception
    {
        public PersistenceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public string Details
        {
            get { return InnerException == null ? null : InnerException.Message; }
        }
    }
}
