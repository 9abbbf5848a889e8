namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    /// DropDown is member 0, so an unset style shows a dropdown.
    /// </summary>
    public enum ToolBarDropDownStyle
    {
        // Displays a dropdown.
        DropDown,

        // Display a flyout. 
        Flyout
    }

    /// <summary>
    /// Event handler delegate type for ToolBar drop down events.
    /// </summary>
    public delegate void ToolBarDropDownEventDelegate(object sender, ToolBarDropDownEventArgs args);
}
