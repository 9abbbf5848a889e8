using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used for indicate a change in the finalized text of the TextBox object.
    /// </summary>
    [Published]
    public delegate void TextBoxTextFinalizedEventDelegate(object sender, TextBoxTextFinalizedEventArgs args);
}
