using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indentify sender object as being clicked.
    /// </summary>
    [Published]
    public delegate void ListViewColumnHeaderClickEventDelegate(object sender, ListViewColumnHeaderClickEventArgs args);
}
