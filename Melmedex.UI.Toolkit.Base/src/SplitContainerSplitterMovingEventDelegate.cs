namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate that the splitter of a split container is moving.
    /// </summary>
    public delegate void SplitContainerSplitterMovingEventDelegate(object sender, SplitContainerSplitterMovingEventArgs args);
}
