using System;
using System.Collections.Generic;

namespace Melmedex.Core.Events
{
    /// <summary>Raises .NET events so that one failing handler does not keep the event from the rest.</summary>
    public static class EventPublishHelper
    {
        /// <summary>Calls every handler in turn and waits for all; failures are thrown together at the end.</summary>
        public static void FireAsyncWait<T>(EventHandler<T> handlers, object sender, T args) where T : EventArgs
        {
            if (handlers == null)
                return;
            var errors = new List<Exception>();
            foreach (EventHandler<T> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(sender, args);
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }
            if (errors.Count > 0)
                throw new EventPublishFailedException(errors);
        }
    }
}
