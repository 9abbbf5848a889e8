using System;
using System.Collections.Generic;

namespace Melmedex.Core.Events
{
    /// <summary>Thrown after every observer got an event, when some of them failed on it.</summary>
    public class EventPublishFailedException : Exception
    {
        public EventPublishFailedException(IList<Exception> errors)
            : base(errors.Count > 0 ? "Event observers failed: " + errors[0].Message : "Event observers failed", errors.Count > 0 ? errors[0] : null)
        {
            Errors = new List<Exception>(errors);
        }

        public IList<Exception> Errors { get; private set; }
    }
}
