using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used by the WhatsThisLinkClicked event.
    /// </summary>
    public delegate void WhatsThisLinkClickedEventDelegate(object sender, WhatsThisLinkClickedEventArgs args);
}
