using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to communicate that the size of the specified object was changed.
    /// </summary>
    [Published]
    public delegate void SizeChangedEventDelegate(object sender, SizeChangedEventArgs args);
}
