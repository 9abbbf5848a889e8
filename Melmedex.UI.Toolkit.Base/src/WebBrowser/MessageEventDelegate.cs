namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate a Message.
    /// </summary>
    public delegate void MessageEventDelegate(object sender, MessageEventArgs args);
}
