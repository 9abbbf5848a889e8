using System;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>A project could not be written or read; the failures behind it are its inner exceptions.</summary>
    public class PersistenceException : AggregateException
    {
        public PersistenceException(string message, Exception inner)
            : base(message, inner == null ? new Exception[0] : new[] { inner })
        {
        }

        public string Details
        {
            get { return InnerException == null ? null : InnerException.Message; }
        }
    }
}
