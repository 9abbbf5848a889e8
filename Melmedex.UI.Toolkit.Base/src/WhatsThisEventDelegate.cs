using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to request a WhatsThis dialog to show, with underlying event arguments.
    /// </summary>
    public delegate void WhatsThisEventEventDelegate(object sender, WhatsThisEventArgs args);
}
