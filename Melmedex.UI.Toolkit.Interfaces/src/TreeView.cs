/*
 * Tree control built from ITreeNode objects. Each node has text, colors, an image, a checked flag,
 * an expanded flag, a read-only ID and size, and links to its parent, neighbouring nodes, child
 * collection and owning view. Nodes are made by the view's GenerateNode methods and organized
 * through ITreeNodeCollection. The view adds multi-selection, lookup by point, scrolling a node
 * into view and batched updates, and its callback reports context menu, selection, expand,
 * collapse, drag and double-click events.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITreeNode : ITag
  {
    string Text { get; set; }
    bool Checked { get; set; }
    int ID { get; }
    bool IsExpanded { get; }
    Melmedex.Utilities.Color ForeColor { get; set; }
    Melmedex.Utilities.Color BackColor { get; set; }
    Drawing.IImage Image { get; set; }
    Melmedex.UI.Toolkit.Drawing.Size Size { get; }

    ITreeNode Parent { get; }
    /// <summary>
    /// Unlike the view's Nodes property, a node's child collection has a setter.
    /// </summary>
    ITreeNodeCollection Nodes { get; set; }
    ITreeNode FirstNode { get; }
    ITreeNode LastNode { get; }
    ITreeNode PrevNode { get; }
    ITreeNode NextNode { get; }

    ITreeView ParentTreeView { get; }

    void Expand();
    void Collapse();

    void BeginEdit();
  }

  public interface ITreeNodeCollection : IToolkitList<ITreeNode>
  {
    ITreeNode this[int index] { get; }
    /// <summary>
    /// Clear takes a dispose flag in addition to the list operations inherited from IToolkitList.
    /// </summary>
    void Clear( bool dispose );
  }

  public interface ITreeView : IControl
  {
    ITreeNodeCollection Nodes { get; }
    bool MultiSelect { get; set; }
    bool CheckBoxes { get; set; }
    TreeViewBorderStyle BorderStyle { get; set; }
    bool Scrollable { get; set; }
    bool ContextMenuEventsEnabled { get; set; }
    bool ExpandNodeOnDoubleClickEnabled { get; set; }

    /// <summary>
    /// The selection is read and written as a whole array, even when MultiSelect is false.
    /// </summary>
    ITreeNode[] SelectedNodes { get; set; }

    /// <summary>
    /// Nodes are made by the view; IUIFactory has no tree node method.
    /// </summary>
    ITreeNode GenerateNode();
    ITreeNode GenerateNode(string text);

    ITreeNode GetNodeAt(Melmedex.UI.Toolkit.Drawing.Point pt);
    void EnsureTreeNodeIsInVisibleRegion(ITreeNode node);
    void ExpandAll();

    /// <summary>
    /// Bracket batches of node changes with this pair, and match each BeginUpdate with an
    /// EndUpdate.
    /// </summary>
    void BeginUpdate();
    void EndUpdate();

    void SetCallbackObject(ITreeViewCallback obj);
  }

  public interface ITreeViewCallback : IControlCallback
  {
    void OnBeforeShowContextMenu(TreeViewContextMenuEventArgs args);
    void OnSelectionChanged(TreeViewSelectionChangedEventArgs args);
    void OnAfterExpand(TreeViewEventArgs args);
    void OnAfterCollapse(TreeViewEventArgs args);
    void OnItemDrag(ItemDragEventArgs args);
    void OnItemDoubleClicked(TreeViewItemDoubleClickedEventArgs args);
  }
}
