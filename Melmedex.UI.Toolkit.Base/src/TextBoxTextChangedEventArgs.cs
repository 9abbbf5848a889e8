/*
 * Passes a text box's text after a change to handlers; the string is stored as given, null
 * included, and is read-only.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class TextBoxTextChangedEventArgs : EventArgs
    {
        private string _text;
        public TextBoxTextChangedEventArgs(string text)
        {
            _text = text;
        }
        [Melmedex.Utilities.Sdk.Published]
        public string Text
        {
            get { return _text; }
        }
    }
}
