using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to communicate that the sender was moved.
    /// </summary>
    [Published]
    public delegate void LocationChangedEventDelegate(object sender, LocationChangedEventArgs args);
}
