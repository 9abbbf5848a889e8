namespace Melmedex.UI
{
    /// <summary>
    /// Handles a change of the current frame.
    /// </summary>
    public delegate void CurrentFrameChangedEventHandler(object e, CurrentFrameChangedEventArgs args);

    /// <summary>
    /// Handles a change of a gui entity.
    /// </summary>
    internal delegate void GuiEntityChangedEventDelegate(object sender, GuiEntityChangedEventArgs args);

    /// <summary>
    /// Callback invoked for a gui item.
    /// </summary>
    public delegate void GuiItemCallBackDelegate(GuiInformationContext context);

    /// <summary>
    /// Invokes a gui operation.
    /// </summary>
    public delegate void GuiOperationInvokeDelegate(GuiOperationContext context);

    /// <summary>
    /// Handles the exit of the shell.
    /// </summary>
    public delegate void ShellExitDelegate(object sender, ShellExitEventArgs args);
}
