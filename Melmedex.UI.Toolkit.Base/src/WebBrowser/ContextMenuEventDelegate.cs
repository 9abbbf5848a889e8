namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate that a context menu is requested.
    /// </summary>
    public delegate void ContextMenuEventDelegate(object sender, ContextMenuEventArgs args);
}
