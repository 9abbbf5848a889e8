using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities;

namespace System
{
    public static class ExceptionExtension
    {
        /// <summary>
        /// Yields the message of this exception, then, depth first, the messages of its inner
        /// exceptions. A null exception yields nothing.
        /// </summary>
        public static IEnumerable<string> GetAllMessages(this Exception ex)
        {
            if (ex == null) yield break;

            yield return ex.Message;

            IEnumerable<Exception> inner = Enumerable.Empty<Exception>();
            // An aggregate exception with children fans out to all of them; one whose collection
            // is empty falls back to InnerException like any other exception.
            if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Any())
            {
                inner = ((AggregateException)ex).InnerExceptions;
            }
            else if (ex.InnerException != null)
            {
                inner = new[] { ex.InnerException };
            }

            foreach (var e in inner)
            {
                foreach (var m in e.GetAllMessages())
                {
                    yield return m;
                }
            }
        }

        /// <summary>
        /// Get the most inner exception
        /// </summary>
        /// <param name="exception">The exception</param>
        /// <returns>The inner-most exception by traversing it's inner exception chain</returns>
        public static Exception GetInnermostException(this Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Follows only InnerException, so for an aggregate exception this reaches the first
            // child's chain, not every child.
            var e = exception;
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }

            return e;
        }

        /// <summary>
        /// Get the full stack trace of an exception - including all it's inner exceptions.
        /// </summary>
        /// <param name="e">Outermost exception</param>
        /// <returns>The stack trace</returns>
        public static string GetFullStackTrace(this Exception e)
        {
            return Melmedex.Utilities.Diagnostics.FullExceptionTrace(e);
        }
    }
}
