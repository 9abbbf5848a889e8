using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void EventDelegate(object sender, EventArgs args);
}
