/*
 * Passes a text box's finalized text to handlers; the string is stored as given, null included,
 * and cannot be changed.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class TextBoxTextFinalizedEventArgs : EventArgs
    {
        private string _text;
        public TextBoxTextFinalizedEventArgs(string text)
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
