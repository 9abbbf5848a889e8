using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate a change in the selected object indices in the list view.
    /// </summary>
    [Published]
    public delegate void ListViewSelectedIndexChangedEventDelegate(object sender, ListViewSelectedIndexChangedEventArgs args);
}
