using System;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Defines a list of WebPageFindFlags
    /// </summary>
    [Flags]
    public enum WebPageFindFlags
    {
        /// <summary>
        /// Find FindBackward.
        /// </summary>
        FindBackward = 1, //! QWebPage::FindBackward
        /// <summary>
        /// Find FindCaseSensitive.
        /// </summary>
        FindCaseSensitively = 2, //! QWebPage::FindCaseSensitive
        /// <summary>
        /// Find FindWrapsAroundDocument.
        /// </summary>
        FindWrapsAroundDocument = 4, //! QWebPage::FindWrapsAroundDocument
        /// <summary>
        /// Find HighlightAllOccurrences.
        /// </summary>
        HighlightAllOccurrences = 8, //! QWebPage::HighlightAllOccurrences

    }
}
