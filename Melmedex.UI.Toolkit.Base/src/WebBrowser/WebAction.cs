using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Defines a list of possible web actions.
    /// </summary>
    public enum WebAction
    {
        /// <summary>
        /// No Web Action.
        /// </summary>
        NoWebAction = -1,

        /// <summary>
        /// Open the current link.
        /// </summary>
        OpenLink = 0,

        /// <summary>
        /// Open the current link in a new window.
        /// </summary>
        OpenLinkInNewWindow = 1,

        /// <summary>
        /// Open the current frame in a new window.
        /// </summary>
        OpenFrameInNewWindow = 2,

        /// <summary>
        /// Download the current link to disk
        /// </summary>
        DownloadLinkToDisk = 3,

        /// <summary>
        /// Copy the current link to the clipboard.
        /// </summary>
        CopyLinkToClipboard = 4,

        /// <summary>
        /// Open the highlighted image in a new window.
        /// </summary>
        OpenImageInNewWindow = 5,

        /// <summary>
        /// Download the highlighted image to disk.
        /// </summary>
        DownloadImageToDisk = 6,

        /// <summary>
        /// Copy the highlighted image to the clipboard.
        /// </summary>
        CopyImageToClipboard = 7,

        /// <summary>
        /// Go back in the history of navigated links.
        /// </summary>
        Back = 8,

        /// <summary>
        /// Go forward in the history of navigated links.
        /// </summary>
        Forward = 9,

        /// <summary>
        /// Stop all loads.
        /// </summary>
        Stop = 10,
        /// <summary>
        /// Placed out of numeric order beside Stop. Its value 67 is the highest in the enum, so a
        /// loop over 0 to 66 misses it. Stops a page refresh that has been scheduled.
        /// </summary>
        StopScheduledPageRefresh = 67,

        /// <summary>
        /// Reload the current page.
        /// </summary>
        Reload = 11,
        /// <summary>
        /// Placed beside Reload, but its value is 53, which sits between SelectAll at 52 and
        /// PasteAndMatchStyle at 54. Code that matches by number must use 53, not the position in
        /// the list. Reloads the page without using the cache.
        /// </summary>
        ReloadAndBypassCache = 53,

        /// <summary>
        /// Cut _selected text to the clipboard.
        /// </summary>
        Cut = 12,

        /// <summary>
        /// Copy _selected text to the clipboard.
        /// </summary>
        Copy = 13,

        /// <summary>
        /// Paste content from the clipboard.
        /// </summary>
        Paste = 14,

        /// <summary>
        /// Undo the last editing _action.
        /// </summary>
        Undo = 15,

        /// <summary>
        /// Redo the last editing _action.
        /// </summary>
        Redo = 16,

        /// <summary>
        /// Move the text cursor to the next character.
        /// </summary>
        MoveToNextChar = 17,
        /// <summary>
        /// Move the text cursor to the previous character.
        /// </summary>
        MoveToPreviousChar = 18,
        /// <summary>
        /// Move the text cursor to the next word.
        /// </summary>
        MoveToNextWord = 19,
        /// <summary>
        /// Move the text cursor to the previous word.
        /// </summary>
        MoveToPreviousWord = 20,
        /// <summary>
        /// Move the text cursor to the next line.
        /// </summary>
        MoveToNextLine = 21,
        /// <summary>
        /// Move the text cursor to the previous line.
        /// </summary>
        MoveToPreviousLine = 22,
        /// <summary>
        /// Move the text cursor to the start of the line.
        /// </summary>
        MoveToStartOfLine = 23,
        /// <summary>
        /// Move the text cursor to the end of the line.
        /// </summary>
        MoveToEndOfLine = 24,
        /// <summary>
        /// Move the text cursor to the start of the text block.
        /// </summary>
        MoveToStartOfBlock = 25,
        /// <summary>
        /// Move the text cursor to the end of the text block.
        /// </summary>
        MoveToEndOfBlock = 26,
        /// <summary>
        /// Move the text cursor to the start of the document.
        /// </summary>
        MoveToStartOfDocument = 27,
        /// <summary>
        /// Move the text cursor to the end of the document.
        /// </summary>
        MoveToEndOfDocument = 28,
        /// <summary>
        /// Extend _selection so that it includes the next character.
        /// </summary>
        SelectNextChar = 29,
        /// <summary>
        /// Extend _selection to include the previous character.
        /// </summary>
        SelectPreviousChar = 30,
        /// <summary>
        /// Extend _selection so that it includes the next word.
        /// </summary>
        SelectNextWord = 31,
        /// <summary>
        /// Extend _selection to include the previous word.
        /// </summary>
        SelectPreviousWord = 32,
        /// <summary>
        /// Extend _selection so that it includes the next line.
        /// </summary>
        SelectNextLine = 33,
        /// <summary>
        /// Extend _selection to include the previous line.
        /// </summary>
        SelectPreviousLine = 34,
        /// <summary>
        /// Extend _selection so that it includes all text to the beginning of the current line.
        /// </summary>
        SelectStartOfLine = 35,
        /// <summary>
        /// Extend _selection so that it includes all text to the end of the current line.
        /// </summary>
        SelectEndOfLine = 36,
        /// <summary>
        /// Extend _selection so that it includes all text to the beginning of the current text block.
        /// </summary>
        SelectStartOfBlock = 37,
        /// <summary>
        /// Extend _selection so that it includes all text to the end of the current text block.
        /// </summary>
        SelectEndOfBlock = 38,
        /// <summary>
        /// Extend _selection so that it includes all text to the beginning of the document.
        /// </summary>
        SelectStartOfDocument = 39,
        /// <summary>
        /// Extend _selection so that it includes all text to the end of the document.
        /// </summary>
        SelectEndOfDocument = 40,

        /// <summary>
        /// Delete text from the cursor position to start of the word.
        /// </summary>
        DeleteStartOfWord = 41,
        /// <summary>
        /// Delete text from the cursor position to end of the word.
        /// </summary>
        DeleteEndOfWord = 42,

        /// <summary>
        /// Set text direction default
        /// </summary>
        SetTextDirectionDefault = 43,
        /// <summary>
        /// Set text direction left to right
        /// </summary>
        SetTextDirectionLeftToRight = 44,
        /// <summary>
        /// Set text direction right to left.
        /// </summary>
        SetTextDirectionRightToLeft = 45,

        /// <summary>
        /// Toggle the bold font property of _selected text.
        /// </summary>
        ToggleBold = 46,
        /// <summary>
        /// Toggle the italic font property of _selected text.
        /// </summary>
        ToggleItalic = 47,
        /// <summary>
        /// Toggle the underline font property of _selected text.
        /// </summary>
        ToggleUnderline = 48,

        /// <summary>
        /// Open Web Inspector on a page element.
        /// </summary>
        InspectElement = 49,

        /// <summary>
        /// Insert paragraph separator.
        /// </summary>
        InsertParagraphSeparator = 50,
        /// <summary>
        /// Insert line separator.
        /// </summary>
        InsertLineSeparator = 51,

        /// <summary>
        /// Select all
        /// </summary>
        SelectAll = 52,
        /// <summary>
        /// Paste and Match Style
        /// </summary>
        PasteAndMatchStyle = 54,
        /// <summary>
        /// Remove text formatting
        /// </summary>
        RemoveFormat = 55,
        /// <summary>
        /// Toggle the strikethrough property of selected text.
        /// </summary>
        ToggleStrikethrough = 56,
        /// <summary>
        /// Toggle the subscript property of selected text.
        /// </summary>
        ToggleSubscript = 57,
        /// <summary>
        /// Toggle the superscript property of selected text.
        /// </summary>
        ToggleSuperscript = 58,
        /// <summary>
        /// Insert an unordered list.
        /// </summary>
        InsertUnorderedList = 59,
        /// <summary>
        /// Insert an ordered list.
        /// </summary>
        InsertOrderedList = 60,
        /// <summary>
        /// Indent
        /// </summary>
        Indent = 61,
        /// <summary>
        /// Outdent
        /// </summary>
        Outdent = 62,
        /// <summary>
        /// Align text center
        /// </summary>
        AlignCenter = 63,
        /// <summary>
        /// Align text justified.
        /// </summary>
        AlignJustified = 64,
        /// <summary>
        /// Align text left
        /// </summary>
        AlignLeft = 65,
        /// <summary>
        /// Align text right
        /// </summary>
        AlignRight = 66
    }
}
