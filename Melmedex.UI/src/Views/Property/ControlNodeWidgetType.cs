namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Kind of widget a control node shows; the informational kinds display something but carry no
    /// value.
    /// </summary>
    public enum ControlNodeWidgetType
    {
        SimpleText,             // Just a value.
        InformationalText,      // Display only.  No value.
        InformationalImage,     // Display only.  No value.
        SecondaryEditor,        // A browse button that opens another widget.
        Slider,                 // A slider and possible value display.
        SpinBox,                // An edit field with increment/decrement buttons.
        AddRemoveList,
        FileChooser,
        DirChooser
    }
}
