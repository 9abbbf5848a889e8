using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a KeyEventArgs.
    /// </summary>
    [Published]
    public delegate void KeyEventDelegate(object sender, KeyEventArgs args);
}
