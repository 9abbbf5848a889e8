namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to communicate that a preferred size is requested for the specified object.
    /// </summary>
    public delegate void PreferredSizeRequestEvent(object sender, PreferredSizeRequestEventArgs args);
}
