using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a Melviren3DMotionArgs.
    /// </summary>
    [Published]
    public delegate void Melviren3DDeviceMotionEventDelegate(object sender, Melviren3DMotionArgs args);
}
