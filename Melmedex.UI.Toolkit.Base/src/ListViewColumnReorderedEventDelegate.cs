using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indentify sender object as being reordered.
    /// </summary>
    [Published]
    public delegate void ListViewColumnReorderedEventDelegate(object sender, ListViewColumnReorderedEventArgs args);
}
