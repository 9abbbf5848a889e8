/*
 * The contract for diagram content that can be shown as a preview. It raises drag and mouse events
 * and exposes flags for showing the content as a preview and for highlighting it. DragLeave,
 * MouseEnter and MouseLeave use the plain EventDelegate instead of the drag or mouse delegate
 * types.
 */
namespace Melmedex.UI.Toolkit
{
    public interface IDiagramPreviewable
    {
        event DragEventDelegate DragEnter;
        
        event EventDelegate DragLeave;
        
        event DragEventDelegate DragMove;
        
        event DragEventDelegate DragDrop;
        
        event MouseEventDelegate MouseDown;

        event MouseEventDelegate MouseUp;
        
        event MouseEventDelegate MouseDoubleClick;
        
        event EventDelegate MouseEnter;
        
        event EventDelegate MouseLeave;
        
        event MouseEventDelegate MouseMove;
        
        bool ShowAsPreview { get; set; }
        
        bool HighlightPreview { get; set; }
    }
}
