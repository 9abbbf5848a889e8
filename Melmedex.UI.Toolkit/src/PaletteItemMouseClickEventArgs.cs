namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides event arguments for the <see cref="PaletteControl.PaletteItemMouseClick"/> and
    /// <see cref="PaletteControl.PaletteItemMouseDoubleClick"/> events.
    /// </summary>
    public class PaletteItemMouseClickEventArgs:MouseEventArgs
    {
        private PaletteItem _item;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteItemMouseClickEventArgs"/> class.
        /// </summary>
        /// <param name="mouseEventArgs">The mouse event data to copy.</param>
        /// <param name="item">The PaletteItem associated with the event.</param>
        public PaletteItemMouseClickEventArgs(MouseEventArgs mouseEventArgs, PaletteItem item) : base (mouseEventArgs)
        {
            this._item = item;
        }

        /// <summary>
        /// Gets the <see cref="PaletteItem"/> associated with this event.
        /// </summary>
        public PaletteItem PaletteItem
        {
            get { return _item; }
        }
    }
}
