using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when the block selection in a Diagram has changed.
    /// </summary>
    public delegate void DiagramBlockSelectionChangedEventDelegate(object sender, DiagramBlockSelectionChangedEventArgs args);

    /// <summary>
    /// Event handler delegate type for when the link selection in a Diagram has changed.
    /// </summary>
    public delegate void DiagramLinkSelectionChangedEventDelegate(object sender, DiagramLinkSelectionChangedEventArgs args);

    /// <summary>
    /// Event handler delegate type for when an item in a Diagram is edited.
    /// </summary>
    public delegate void DiagramItemEditEventDelegate(object sender, DiagramItemEditEventArgs args);

    /// <summary>
    /// Event handler delegate type for drag events in a Diagram.
    /// </summary>
    public delegate void DiagramDragEventDelegate(object sender, DiagramDragEventArgs args);

    /// <summary>
    /// Event handler delegate type for the DiagramCopyRequested event.
    /// </summary>
    public delegate void DiagramCopyRequestedEventDelegate(object sender, DiagramCopyRequestedEventArgs args);

    /// <summary>
    /// Event handler delegate type for the DiagramPasteRequested event.
    /// </summary>
    public delegate void DiagramPasteRequestedEventDelegate(object sender, DiagramPasteRequestedEventArgs args);

    /// <summary>
    /// Event handler delegate type for the DiagramContextMenu event.
    /// </summary>
    public delegate void DiagramContextMenuEventDelegate(object sender, DiagramContextMenuEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a cell in a diagram grid block has been clicked.
    /// </summary>
    public delegate void DiagramGridBlockCellMouseClickEventDelegate(object sender, DiagramGridBlockCellMouseClickEventArgs args);

    /// <summary>
    /// Event handler delegate type for when the cell selection in a diagram grid block has changed.
    /// </summary>
    public delegate void DiagramGridBlockCellSelectionChangedEventDelegate(object sender, DiagramGridBlockCellSelectionChangedEventArgs args);
}
