using System;

namespace Melmedex.Utilities
{
    /// <summary>Exception thrown when an HTML page cannot be created properly</summary>
    public class WorkbenchHtmlException : Exception
    {
        /// <summary>
        /// These values are fixed at construction, and the exception exposes them only through
        /// read-only properties.
        /// </summary>
        private bool _browserError;
        /// <summary>
        /// Null from either constructor is stored as "", so HtmlFilePath never returns null.
        /// </summary>
        private string _htmlFilePath = "";

        /// <summary>Creates a new instance of the WorkbenchHtmlException, with 3 rich messages</summary>
        /// <param name="browserError">Indicates whether this is a browser-related error</param>
        /// <param name="message">Some kind of message</param>
        /// <param name="htmlFilePath">Typically a file name and line number, associated with an html generation error</param>
        public WorkbenchHtmlException(bool browserError, string message, string htmlFilePath)
            : base(message) { _browserError = browserError; _htmlFilePath = htmlFilePath ?? ""; }

        /// <summary>Creates a new instance of the WorkbenchHtmlException, with rich messages and an inner exception.</summary>
        /// <param name="browserError">Indicates whether this is a browser-related error</param>
        /// <param name="message">Some kind of message</param>
        /// <param name="htmlFilePath">Typically a file name and line number, associated with an html generation error</param>
        /// <param name="innerException">The contained exception that was thrown just before this one</param>
        public WorkbenchHtmlException(bool browserError, string message, string htmlFilePath, Exception innerException)
            : base(message, innerException) { _browserError = browserError; _htmlFilePath = htmlFilePath ?? ""; }

        /// <summary>Indicates whether the error was caused by a browser problem (if not, it was caused by HTML generation)</summary>
        public bool IsBrowserError { get { return _browserError; } }

        /// <summary>Path to original html file, for which the error occurred</summary>
        public string HtmlFilePath { get { return _htmlFilePath; } }

    }
}
