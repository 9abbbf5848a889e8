using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature whose second argument is a plain int, not EventArgs.
    /// </summary>
    [Published]
    public delegate void Melviren3DDeviceButtonEventDelegate(object sender, int args);
}
