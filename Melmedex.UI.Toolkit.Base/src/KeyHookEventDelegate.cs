using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a KeyHookEventArgs.
    /// </summary>
    [Published]
    public delegate void KeyHookEventDelegate(object sender, KeyHookEventArgs args);
}
