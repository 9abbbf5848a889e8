namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Fired when a tab's dropdown button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void TabDropDownButtonClickedEvent(object sender, TabDropDownButtonClickedEventArgs args);

    /// <summary>
    /// Event handler delegate type for when the selected tab in a TabControl has changed.
    /// </summary>
    public delegate void SelectedTabChangedEventDelegate(object sender, SelectedTabChangedEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a tab is closed in the TabControl.
    /// </summary>
    public delegate void TabControlTabClosedEventDelegate(object sender, TabControlTabClosedEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a tab drag is occuring on TabControl.
    /// </summary>
    public delegate void TabControlTabDragEventDelegate(object sender, TabControlTabDragEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a tab has been rearranged in a TabControl.
    /// </summary>
    public delegate void TabControlTabReorderEventDelegate(object sender, TabControlTabReorderEventArgs args);
}
