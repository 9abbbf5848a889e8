using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate that the visible/hidden state of one of a RichTextBox's scrollbars has changed.
    /// </summary>
    [Published]
    public delegate void RichTextBoxScrollBarScrollEventDelegate(object sender, RichTextBoxScrollBarScrollEventArgs args);
}
