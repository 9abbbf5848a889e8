using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a KeyPressEventArgs.
    /// </summary>
    [Published]
    public delegate void KeyPressEventDelegate(object sender, KeyPressEventArgs args);
}
