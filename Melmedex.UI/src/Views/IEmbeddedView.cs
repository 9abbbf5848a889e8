namespace Melmedex.UI.Views
{
    /// <summary>
    /// Interface for views that are intended to be hosted by another view, typically
    /// a DockableView.  It should define requirements for being hosted.
    /// </summary>
    public interface IEmbeddedView
    {
        /// <summary>
        /// The View that is hosting this View (typically this would be set by the host after the view was created).
        /// </summary>
        View Host { get; set; }
    }
}
