/*
 * Declares the types shared by GridView code. These are an internal before-edit event args class,
 * which turns the edit engine's begin-edit reason into the public EditReason, and the interface
 * for items that can be edited inside a grid. It also declares enums for auto-sizing, cell,
 * column, header and grid styles, header click handling and cell navigation, plus the delegate
 * types for grid events.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Carries the edit engine's own begin-edit reason next to the coarser public EditReason stored
    /// by the base class.
    /// </summary>
    internal class GridViewBeforeCellEditEventArgs : GridViewCellEditEventArgs
    {
        // Reason the cell is going into edit mode.
        private Melmedex.UI.Toolkit.InPlaceEditing.EditEngine.BeginEditReason _reason;

        /// <summary>
        /// A reason of Mouse becomes EditReason.MouseClickEdit, and any other reason becomes
        /// EditReason.Unknown. The untranslated reason is still kept in _reason.
        /// </summary>
        internal GridViewBeforeCellEditEventArgs(GridViewCell cell, object value, Melmedex.UI.Toolkit.InPlaceEditing.EditEngine.BeginEditReason reason) :
            base(cell, value, reason == Melmedex.UI.Toolkit.InPlaceEditing.EditEngine.BeginEditReason.Mouse ? EditReason.MouseClickEdit : EditReason.Unknown)
        {
            _reason = reason;
        }
    }

    /// <summary>
    /// Interface to be implemented by items that are editable within a GridView.
    /// </summary>
    public interface IGridViewEditableItem : Melmedex.UI.Toolkit.InPlaceEditing.IEditorHost
    {
        /// <summary>
        /// Gives an editable item its owning grid, in addition to the editing services it gets from
        /// IEditorHost.
        /// </summary>
        GridView ParentGridView { get; }
    }

    /// <summary>
    /// Off and All are aliases: Off has the same value as None, and All has the same value as
    /// AllCells. A switch cannot list both names of a pair, because that would repeat a case label.
    /// </summary>
    public enum GridViewAutoSizeMode
    {
        None,
        AllCells,
        AllCellsExceptHeader,
        Header,
        Fill,
        Off = None,
        All = AllCells
    }

    enum GridViewCellSearchDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    public enum GridViewCellStyle
    {
        InheritFromColumn,
        InheritFromRow,
        Normal,
        Tree
    }

    /// <summary>
    /// None shares Normal's value, so both names compare equal.
    /// </summary>
    public enum GridViewColumnStyle
    {
        Normal,
        Tree,
        None = Normal
    }

    public enum GridViewHeaderCellClickBehavior
    {
        AutoSelectAssociatedCells,
        FireClickEvent
    }

    public enum GridViewHeaderStyle
    {
        Flat,
        FlatNoHighlight,
        Button
    }

    /// <summary>
    /// Generic is an alias for Default, with the same value.
    /// </summary>
    public enum GridViewStyles
    {
        Default,
        Tree,
        Generic = Default
    }

    public delegate void GridViewCellEditEventDelegate(object sender, GridViewCellEditEventArgs args);

    public delegate void GridViewCellMouseClickEventDelegate(object sender, GridViewCellMouseClickEventArgs args);

    public delegate void GridViewColumnHeaderCellClickEventDelegate(object sender, GridViewColumnHeaderCellClickEventArgs args);

    public delegate void GridViewColumnWidthChangedEventDelegate(object sender, GridViewColumnWidthChangedEventArgs args);

    public delegate void GridViewContextMenuEventDelegate(object sender, GridViewContextMenuEventArgs args);

    public delegate void GridViewCopyRequestedEventDelegate(object sender, GridViewCopyRequestedEventArgs args);

    public delegate void GridViewPasteRequestedEventDelegate(object sender, GridViewPasteRequestedEventArgs args);

    public delegate void GridViewRowHeaderCellClickEventDelegate(object sender, GridViewRowHeaderCellClickEventArgs args);

    public delegate void GridViewRowHeightChangedEventDelegate(object sender, GridViewRowHeightChangedEventArgs args);

    public delegate void GridViewSelectedCellsChangedEventDelegate(object sender, GridViewSelectedCellsChangedEventArgs args);

    public delegate void GridViewSliderCellValueChangedEventDelegate(object sender, GridViewSliderCellValueChangedEventArgs args);
}
