/*
 * Static converters between Windows Forms types and the toolkit's own enums, flags and
 * event-argument types. The ConvertSWF methods go from Windows Forms to the toolkit, and the
 * ConvertMelviren methods go back. Most enum converters map value by value and throw
 * ArgumentException for anything unlisted. The flag converters copy only the bits they know and
 * drop the rest. The event converters build new toolkit argument objects from the Windows Forms
 * ones, using DrawingFunctions and the flag converters here.
 */
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using drawing = Melmedex.UI.Toolkit.Drawing;
using fd = Melmedex.UI.Toolkit.SD;
using swf = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF.UtilityFunctions
{
    internal class MiscFunctions
    {
        /// <summary>
        /// A plain cast: a null value, or an ITreeNode that is not a TreeNode, gives null rather
        /// than an exception, so callers must check the result.
        /// </summary>
        internal static TreeNode ITreeNodeToTreeNode(ITreeNode value)
        {
            return value as TreeNode;
        }

        /// <summary>
        /// Maps the three Windows Forms check states to the toolkit values of the same name; any
        /// other integer cast into swf.CheckState throws ArgumentException.
        /// </summary>
        internal static CheckState ConvertSWFCheckState(swf.CheckState checkState)
        {
            switch (checkState)
            {
                case swf.CheckState.Checked:
                    return CheckState.Checked;
                case swf.CheckState.Indeterminate:
                    return CheckState.Indeterminate;
                case swf.CheckState.Unchecked:
                    return CheckState.Unchecked;
                default:
                    throw new System.ArgumentException("Unkownn CheckState Value");
            }
        }

        /// <summary>
        /// Wraps the event's existing Graphics instead of creating one, so drawing through the
        /// result goes to the same surface; the clip rectangle is converted through
        /// DrawingFunctions.
        /// </summary>
        internal static PaintEventArgs ConvertSWFPaintEventArgs(swf.PaintEventArgs args)
        {
            fd.Graphics g = new fd.Graphics(args.Graphics);
            drawing.Rectangle clipRectangle = DrawingFunctions.ConvertSDRectangle(args.ClipRectangle);

            return new PaintEventArgs(g, clipRectangle);
        }

        /// <summary>
        /// Only a Windows Forms DataObject can be wrapped, so null data or any other IDataObject
        /// throws ArgumentException. X and Y are copied as given, which Windows Forms reports in
        /// screen coordinates. Both effect fields and the key state go through the flag converters
        /// below.
        /// </summary>
        internal static DragEventArgs ConvertSWFDragEvent(swf.DragEventArgs args)
        {
            swf.DataObject swfData = args.Data as swf.DataObject;
            if (swfData == null)
            {
                throw new System.ArgumentException("Data from args should be DataObject type.");
            }
            DataObject data = new DataObject(swfData);
            drawing.Point point = new drawing.Point(args.X, args.Y);
            DragDropEffects allowedEffect = ConvertSWFDragDropEffects(args.AllowedEffect);
            DragDropEffects effect = ConvertSWFDragDropEffects(args.Effect);
            Keys keyState = ConvertSWFDragKeyState(args.KeyState);

            return new DragEventArgs(data, point, allowedEffect, effect, keyState);
        }

        /// <summary>
        /// Copies the Copy, Move and Link bits one by one and drops the rest, such as Scroll.
        /// Example: swf All is Copy | Move | Scroll, so it becomes Copy | Move; input with none of
        /// the three bits gives None.
        /// </summary>
        internal static DragDropEffects ConvertSWFDragDropEffects(swf.DragDropEffects effects)
        {
            DragDropEffects result = DragDropEffects.None;

            if ((effects & swf.DragDropEffects.Copy) != 0)
            {
                result |= DragDropEffects.Copy;
            }

            if ((effects & swf.DragDropEffects.Move) != 0)
            {
                result |= DragDropEffects.Move;
            }

            if ((effects & swf.DragDropEffects.Link) != 0)
            {
                result |= DragDropEffects.Link;
            }

            return result;
        }

        /// <summary>
        /// keyState is the raw drag bit mask of mouse buttons and modifiers, and only the three
        /// modifier bits are read. Example: 0x0C (0x08 Ctrl plus 0x04 Shift) gives Control | Shift,
        /// while 0x09 (a button bit plus Ctrl) gives just Control.
        /// </summary>
        internal static Keys ConvertSWFDragKeyState(int keyState)
        {
            const int MK_CONTROL = 0x0008;
            const int MK_SHIFT = 0x0004;
            const int MK_ALT = 0x0020;

            Keys result = Keys.None;

            if ((keyState & MK_CONTROL) != 0)
            {
                result |= Keys.Control;
            }

            if ((keyState & MK_SHIFT) != 0)
            {
                result |= Keys.Shift;
            }

            if ((keyState & MK_ALT) != 0)
            {
                result |= Keys.Alt;
            }

            return result;
        }

        /// <summary>
        /// Maps the eight listed Windows Forms results to the toolkit values of the same name; any
        /// value without a case throws ArgumentException.
        /// </summary>
        internal static DialogResult ConvertSWFDialogResult(swf.DialogResult result)
        {
            switch (result)
            {
                case swf.DialogResult.Abort:
                    return DialogResult.Abort;
                case swf.DialogResult.Cancel:
                    return DialogResult.Cancel;
                case swf.DialogResult.Ignore:
                    return DialogResult.Ignore;
                case swf.DialogResult.No:
                    return DialogResult.No;
                case swf.DialogResult.None:
                    return DialogResult.None;
                case swf.DialogResult.OK:
                    return DialogResult.OK;
                case swf.DialogResult.Retry:
                    return DialogResult.Retry;
                case swf.DialogResult.Yes:
                    return DialogResult.Yes;
                default:
                    throw new System.ArgumentException("Uknown DialogResult Value");
            }
        }

        /// <summary>
        /// Only five border styles have cases, and None becomes NoBorder. Windows Forms Fixed3D and
        /// FixedDialog fall to the default and throw ArgumentException, while
        /// ConvertMelvirenDialogStyle goes the other way without throwing.
        /// </summary>
        internal static DialogStyle ConvertSWFDialogStyle(swf.FormBorderStyle style)
        {
            switch (style)
            {
                case swf.FormBorderStyle.None:
                    return DialogStyle.NoBorder;
                case swf.FormBorderStyle.Sizable:
                    return DialogStyle.Sizable;
                case swf.FormBorderStyle.FixedSingle:
                    return DialogStyle.FixedSingle;
                case swf.FormBorderStyle.FixedToolWindow:
                    return DialogStyle.FixedToolWindow;
                case swf.FormBorderStyle.SizableToolWindow:
                    return DialogStyle.SizableToolWindow;
                default:
                    throw new System.ArgumentException("Uknown DialogStyle Value");
            }
        }

        /// <summary>
        /// Maps the three Windows Forms border styles, with None becoming NoBorder; other values
        /// throw.
        /// </summary>
        internal static BorderStyle ConvertSWFBorderStyle(swf.BorderStyle style)
        {
            switch (style)
            {
                case swf.BorderStyle.Fixed3D:
                    return BorderStyle.Fixed3D;
                case swf.BorderStyle.FixedSingle:
                    return BorderStyle.FixedSingle;
                case swf.BorderStyle.None:
                    return BorderStyle.NoBorder;
                default:
                    throw new System.ArgumentException("Uknown BorderStyle Value");
            }
        }

        /// <summary>
        /// Same mapping as ConvertSWFBorderStyle, but into the separate TreeViewBorderStyle enum
        /// used for tree views.
        /// </summary>
        internal static TreeViewBorderStyle ConvertSWFTreeViewBorderStyle(swf.BorderStyle style)
        {
            switch (style)
            {
                case swf.BorderStyle.Fixed3D:
                    return TreeViewBorderStyle.Fixed3D;
                case swf.BorderStyle.FixedSingle:
                    return TreeViewBorderStyle.FixedSingle;
                case swf.BorderStyle.None:
                    return TreeViewBorderStyle.NoBorder;
                default:
                    throw new System.ArgumentException("Uknown TreeViewBorderStyle Value");
            }
        }

        /// <summary>
        /// One-to-one by name over seven scroll-bar settings, keeping each Forced value apart from
        /// its plain counterpart; unlisted values throw.
        /// </summary>
        internal static RichTextBoxScrollBars ConvertSWFRichTextBoxScrollBars(swf.RichTextBoxScrollBars style)
        {
            switch (style)
            {
                case swf.RichTextBoxScrollBars.Both:
                    return RichTextBoxScrollBars.Both;
                case swf.RichTextBoxScrollBars.ForcedBoth:
                    return RichTextBoxScrollBars.ForcedBoth;
                case swf.RichTextBoxScrollBars.ForcedHorizontal:
                    return RichTextBoxScrollBars.ForcedHorizontal;
                case swf.RichTextBoxScrollBars.ForcedVertical:
                    return RichTextBoxScrollBars.ForcedVertical;
                case swf.RichTextBoxScrollBars.Horizontal:
                    return RichTextBoxScrollBars.Horizontal;
                case swf.RichTextBoxScrollBars.None:
                    return RichTextBoxScrollBars.None;
                case swf.RichTextBoxScrollBars.Vertical:
                    return RichTextBoxScrollBars.Vertical;
                default:
                    throw new System.ArgumentException("Uknown RichTextBoxScrollBars Value");
            }
        }

        /// <summary>
        /// Normal, Minimized and Maximized map by name; anything else throws.
        /// </summary>
        internal static WindowState ConvertSWFWindowState(swf.FormWindowState state)
        {
            switch (state)
            {
                case swf.FormWindowState.Normal:
                    return WindowState.Normal;
                case swf.FormWindowState.Minimized:
                    return WindowState.Minimized;
                case swf.FormWindowState.Maximized:
                    return WindowState.Maximized;
                default:
                    throw new System.ArgumentException("Uknown WindowState Value");
            }
        }

        internal static Padding ConvertSWFPadding(swf.Padding padding)
        {
            return new Padding(padding.Left, padding.Right, padding.Top, padding.Bottom);
        }

        /// <summary>
        /// Several Windows Forms events collapse here: ThumbPosition and ThumbTrack both become
        /// Thumb, and First and Last become Minimum and Maximum. EndScroll has no case and throws
        /// ArgumentException, so a handler that passes every scroll event through this method gets
        /// an exception when scrolling ends.
        /// </summary>
        internal static ScrollBarScrollEventType ConvertSWFScrollEventType(swf.ScrollEventType type)
        {
            switch (type)
            {
                case swf.ScrollEventType.SmallDecrement:
                    return ScrollBarScrollEventType.SmallDecrement;
                case swf.ScrollEventType.SmallIncrement:
                    return ScrollBarScrollEventType.SmallIncrement;
                case swf.ScrollEventType.LargeDecrement:
                    return ScrollBarScrollEventType.LargeDecrement;
                case swf.ScrollEventType.LargeIncrement:
                    return ScrollBarScrollEventType.LargeIncrement;
                case swf.ScrollEventType.ThumbPosition:
                case swf.ScrollEventType.ThumbTrack:
                    return ScrollBarScrollEventType.Thumb;
                case swf.ScrollEventType.First:
                    return ScrollBarScrollEventType.Minimum;
                case swf.ScrollEventType.Last:
                    return ScrollBarScrollEventType.Maximum;
                default:
                    throw new System.ArgumentException("Uknown ScrollBarScrollEventType");
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFCheckState, with the same three values and the same exception for
        /// anything else.
        /// </summary>
        internal static swf.CheckState ConvertMelvirenCheckState(CheckState checkState)
        {
            switch (checkState)
            {
                case CheckState.Checked:
                    return swf.CheckState.Checked;
                case CheckState.Indeterminate:
                    return swf.CheckState.Indeterminate;
                case CheckState.Unchecked:
                    return swf.CheckState.Unchecked;
                default:
                    throw new System.ArgumentException("Unkownn CheckState Value");
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFDragDropEffects: only Copy, Move and Link carry over, and no
        /// matching flag gives None.
        /// </summary>
        internal static swf.DragDropEffects ConvertMelvirenDragDropEffects(DragDropEffects effects)
        {
            swf.DragDropEffects result = swf.DragDropEffects.None;
            if ((effects & DragDropEffects.Copy) != 0)
            {
                result |= swf.DragDropEffects.Copy;
            }
            if ((effects & DragDropEffects.Move) != 0)
            {
                result |= swf.DragDropEffects.Move;
            }
            if ((effects & DragDropEffects.Link) != 0)
            {
                result |= swf.DragDropEffects.Link;
            }

            return result;
        }

        /// <summary>
        /// Maps the three sort orders by name to the Windows Forms SortOrder; other values throw.
        /// </summary>
        internal static swf.SortOrder ConvertMelvirenSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    return swf.SortOrder.Ascending;
                case SortOrder.Descending:
                    return swf.SortOrder.Descending;
                case SortOrder.None:
                    return swf.SortOrder.None;
                default:
                    throw new System.ArgumentException("Unkownn SortOrder Value");
            }            
        }

        /// <summary>
        /// Never throws: named styles map directly, and any value that matches no case, including
        /// flag combinations, goes through the ordered flag tests in the default branch.
        /// </summary>
        internal static swf.FormBorderStyle ConvertMelvirenDialogStyle(DialogStyle style)
        {
            switch (style)
            {
                case DialogStyle.NoBorder:
                    return swf.FormBorderStyle.None;
                case DialogStyle.Sizable:
                    return swf.FormBorderStyle.Sizable;
                case DialogStyle.FixedSingle:
                    return swf.FormBorderStyle.FixedSingle;
                case DialogStyle.FixedToolWindow:
                    return swf.FormBorderStyle.FixedToolWindow;
                case DialogStyle.SizableToolWindow:
                    return swf.FormBorderStyle.SizableToolWindow;
                // FormBorderStyle has no help-button variant, so this style comes out as plain
                // Sizable and the returned value carries nothing about the help button.
                case DialogStyle.SizableWithHelpButton:
                    return swf.FormBorderStyle.Sizable;
                default:
                    // Other styles and flag combinations take the border their flags imply; a
                    // popup dialog is a tool window.
                    if ((style & (DialogStyle.Sizable | DialogStyle.NoBorder_SizableAndClosable)) != 0)
                        return (style & DialogStyle.ToolWindow) != 0 ? swf.FormBorderStyle.SizableToolWindow : swf.FormBorderStyle.Sizable;
                    // Runs only after the sizable test has failed. ToolWindow alone is enough
                    // here, while PopupWindow counts only together with Dialog, because the masked
                    // value must equal both flags at once.
                    if ((style & DialogStyle.ToolWindow) != 0 || (style & (DialogStyle.PopupWindow | DialogStyle.Dialog)) == (DialogStyle.PopupWindow | DialogStyle.Dialog))
                        return swf.FormBorderStyle.FixedToolWindow;
                    if ((style & (DialogStyle.NoBorder | DialogStyle.DropDown | DialogStyle.PopupWindow | DialogStyle.Tooltip)) != 0)
                        return swf.FormBorderStyle.None;
                    // Fallback for any style that carries none of the bits tested in this branch.
                    return swf.FormBorderStyle.FixedSingle;
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFBorderStyle, with NoBorder becoming None; other values throw.
        /// </summary>
        internal static swf.BorderStyle ConvertMelvirenBorderStyle(BorderStyle style)
        {
            switch (style)
            {
                case BorderStyle.FixedSingle:
                    return swf.BorderStyle.FixedSingle;
                case BorderStyle.NoBorder:
                    return swf.BorderStyle.None;
                case BorderStyle.Fixed3D:
                    return swf.BorderStyle.Fixed3D;
                default:
                    throw new System.ArgumentException("Unknown BorderStyle Value");
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFTreeViewBorderStyle, into the same Windows Forms BorderStyle enum
        /// as ConvertMelvirenBorderStyle.
        /// </summary>
        internal static swf.BorderStyle ConvertMelvirenTreeViewBorderStyle(TreeViewBorderStyle style)
        {
            switch (style)
            {
                case TreeViewBorderStyle.FixedSingle:
                    return swf.BorderStyle.FixedSingle;
                case TreeViewBorderStyle.NoBorder:
                    return swf.BorderStyle.None;
                case TreeViewBorderStyle.Fixed3D:
                    return swf.BorderStyle.Fixed3D;
                default:
                    throw new System.ArgumentException("Unknown TreeViewBorderStyle Value");
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFRichTextBoxScrollBars over the same seven values; others throw.
        /// </summary>
        internal static swf.RichTextBoxScrollBars ConvertMelvirenRichTextBoxScrollBars(RichTextBoxScrollBars style)
        {
            switch (style)
            {
                case RichTextBoxScrollBars.Both:
                    return swf.RichTextBoxScrollBars.Both;
                case RichTextBoxScrollBars.ForcedBoth:
                    return swf.RichTextBoxScrollBars.ForcedBoth;
                case RichTextBoxScrollBars.ForcedHorizontal:
                    return swf.RichTextBoxScrollBars.ForcedHorizontal;
                case RichTextBoxScrollBars.ForcedVertical:
                    return swf.RichTextBoxScrollBars.ForcedVertical;
                case RichTextBoxScrollBars.Horizontal:
                    return swf.RichTextBoxScrollBars.Horizontal;
                case RichTextBoxScrollBars.None:
                    return swf.RichTextBoxScrollBars.None;
                case RichTextBoxScrollBars.Vertical:
                    return swf.RichTextBoxScrollBars.Vertical;
                default:
                    throw new System.ArgumentException("Uknown RichTextBoxScrollBars Value");
            }
        }

        /// <summary>
        /// Inverse of ConvertSWFWindowState, with the same three values and the same exception
        /// otherwise.
        /// </summary>
        internal static swf.FormWindowState ConvertMelvirenWindowState(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    return swf.FormWindowState.Normal;
                case WindowState.Minimized:
                    return swf.FormWindowState.Minimized;
                case WindowState.Maximized:
                    return swf.FormWindowState.Maximized;
                default:
                    throw new System.ArgumentException("Uknown WindowState Value");
            }
        }

        internal static swf.Padding ConvertMelvirenPadding(Padding padding)
        {
            return new swf.Padding(padding.Left, padding.Top, padding.Right, padding.Bottom);
        }
    }
}
