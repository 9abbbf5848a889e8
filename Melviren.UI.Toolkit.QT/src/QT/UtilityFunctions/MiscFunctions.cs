/*
 * Static helpers that translate between the Qt-side drag-drop flags and the toolkit's own
 * DragDropEffects in both directions, map a Qt scroll code to ScrollBarScrollEventType, and cast
 * an ITreeNode down to TreeNode. ConvertQTDragEvent ties them together: it wraps the native data
 * pointer in a DataObject, converts both effect values through ConvertQTDragDropEffects and the
 * modifier bits through KeyFunctions, and then builds one DragEventArgs from the results.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
    using DragDropEffects = Melmedex.UI.Toolkit.QT.DragDropEffects;

    internal class MiscFunctions
    {
        internal static TreeNode ITreeNodeToTreeNode(ITreeNode value)
        {
            // Yields null both for a null argument and for an ITreeNode implemented by any other
            // type.
            return value as TreeNode;
        }

        internal static Melmedex.UI.Toolkit.Interfaces.DragEventArgs ConvertQTDragEvent(
            IntPtr pDataObject,
            Point point,
            DragDropEffects allowedEffect,
            DragDropEffects effect,
            int modifierKeys)
        {
            DataObject operand = new DataObject(pDataObject);
            Melmedex.UI.Toolkit.DragDropEffects allowedDragDropEffect = ConvertQTDragDropEffects(allowedEffect);
            Melmedex.UI.Toolkit.DragDropEffects currentDragDropEffect = ConvertQTDragDropEffects(effect);
            // Only the modifier bits are supplied; the first argument is fixed at 0.
            Melmedex.UI.Toolkit.Keys modifierKey = KeyFunctions.ConvertQtKeysToMelvirenKeys(0, modifierKeys);
            return new Melmedex.UI.Toolkit.Interfaces.DragEventArgs(operand, point, allowedDragDropEffect, currentDragDropEffect, modifierKey);
        }

        internal static Melmedex.UI.Toolkit.DragDropEffects ConvertQTDragDropEffects(DragDropEffects effects)
        {
            Melmedex.UI.Toolkit.DragDropEffects dragDropEffects = new Melmedex.UI.Toolkit.DragDropEffects();
            // Each Qt flag is tested by masking and comparing with IgnoreAction, and Qt bits other
            // than these three are dropped. Example: CopyAction|MoveAction yields Copy|Move, while
            // a value with none of the three yields the enum's default value.
            if ((effects & DragDropEffects.CopyAction) != DragDropEffects.IgnoreAction)
            {
                dragDropEffects = dragDropEffects | Melmedex.UI.Toolkit.DragDropEffects.Copy;
            }
            if ((effects & DragDropEffects.MoveAction) != DragDropEffects.IgnoreAction)
            {
                dragDropEffects = dragDropEffects | Melmedex.UI.Toolkit.DragDropEffects.Move;
            }
            if ((effects & DragDropEffects.LinkAction) != DragDropEffects.IgnoreAction)
                dragDropEffects = dragDropEffects | Melmedex.UI.Toolkit.DragDropEffects.Link;
            return dragDropEffects;
        }

        internal static ScrollBarScrollEventType ConvertQTScrollEventType(int type)
        {
            // Only codes 1 through 7 are mapped; 0, negative numbers and anything above 7 fall out
            // of the switch and throw ArgumentException.
            switch (type)
            {
                case 1:
                    return ScrollBarScrollEventType.SliderMove;

                case 2:
                    return ScrollBarScrollEventType.LargeDecrement;

                case 3:
                    return ScrollBarScrollEventType.LargeIncrement;

                case 4:
                    return ScrollBarScrollEventType.SliderClickDecrement;

                case 5:
                    return ScrollBarScrollEventType.SliderClickIncrement;

                case 6:
                    return ScrollBarScrollEventType.ThumbPosition;

                case 7:
                    return ScrollBarScrollEventType.SmallDecrement;
            }
            throw new ArgumentException("Uknown ScrollBarScrollEventType");
        }

        internal static DragDropEffects ConvertMelvirenDragDropEffects(Melmedex.UI.Toolkit.DragDropEffects effects)
        {
            DragDropEffects dragDropEffects = new DragDropEffects();
            // A toolkit flag counts only when all of its bits are set, which mirrors
            // ConvertQTDragDropEffects. Example: Copy|Link becomes CopyAction|LinkAction, and
            // other toolkit bits are ignored.
            if ((effects & Melmedex.UI.Toolkit.DragDropEffects.Copy) == Melmedex.UI.Toolkit.DragDropEffects.Copy)
            {
                dragDropEffects = dragDropEffects | DragDropEffects.CopyAction;
            }
            if ((effects & Melmedex.UI.Toolkit.DragDropEffects.Move) == Melmedex.UI.Toolkit.DragDropEffects.Move)
            {
                dragDropEffects = dragDropEffects | DragDropEffects.MoveAction;
            }
            if ((effects & Melmedex.UI.Toolkit.DragDropEffects.Link) == Melmedex.UI.Toolkit.DragDropEffects.Link)
                dragDropEffects = dragDropEffects | DragDropEffects.LinkAction;
            return dragDropEffects;
        }
    }
}
