/*
 * Receiver for the events any control can raise: focus, visibility, mouse, keyboard, size,
 * location, font and parent changes, child added or removed, drag and drop, tooltip, what's-this
 * and paint. Most callback interfaces here extend it, and an instance is handed to a control
 * through that control's SetCallbackObject.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IControlCallback
    {
        void OnGotFocus(EventArgs args);
        void OnLostFocus(EventArgs args);
        void OnVisibleChanged(EventArgs args);
        void OnMouseDown(MouseEventArgs args);
        void OnMouseUp(MouseEventArgs args);
        void OnMouseMove(MouseEventArgs args);
        void OnMouseWheel(MouseEventArgs args);
        void OnMouseDoubleClick(MouseEventArgs args);
        void OnMouseEnter(EventArgs args);
        void OnMouseLeave(EventArgs args);
        void OnKeyDown(KeyEventArgs args);
        void OnKeyPress(KeyPressEventArgs args);
        void OnKeyUp(KeyEventArgs args);
        void OnSizeChanged(SizeChangedEventArgs args);
        void OnLocationChanged(LocationChangedEventArgs locationChangedEventArgs);
        void OnFontChanged(EventArgs args);
        void OnParentChanged(EventArgs args);
        void OnControlAdded(ControlEventArgs args);
        void OnControlRemoved(ControlEventArgs args);
        /// <summary>
        /// The drag events carry DragEventArgs, except OnDragLeave, which gets plain EventArgs and
        /// so has no data, location or effect.
        /// </summary>
        void OnDragEnter(DragEventArgs args);
        void OnDragMove(DragEventArgs args);
        void OnDragLeave(EventArgs args);
        void OnDragDrop(DragEventArgs args);
        void OnToolTip(ToolTipEventArgs args);
        void OnWhatsThis(WhatsThisEventArgs args);
        void OnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args);
        /// <summary>
        /// Receives an IGraphics and a bounding Rectangle through PaintEventArgs.
        /// </summary>
        void OnPaint(PaintEventArgs args);
    }
}
