using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used for indicating a change in the text of the TextBox object.
    /// </summary>
    [Published]
    public delegate void TextBoxTextChangedEventDelegate(object sender, TextBoxTextChangedEventArgs args);
}
