/*
 * Base tree model with no drag and drop support, rejected cell edits, and column labels that
 * depend on the active workspace.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Workspaces;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Derive from this class for basic implementation of a TreeModel
    /// </summary>
    public abstract class SimpleTreeModelBase : TreeModel
    {
        public override void OnDragDrop(Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
        }

        public override bool OnDragEnter(Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
            return false;
        }

        public override void OnDragMove(Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
        }

        public override bool SetCellValue(TreeNodeInfo node, int cellindex, string value)
        {
            return false;
        }

        public override List<string> ColumnLabels
        {
            get
            {
                // An ASimWorkspace gets no columns; any other workspace gets one column with an
                // empty label.
                if (UIManager.Instance.GetActiveWorkspace() is ASimWorkspace)
                    return new List<string>();
                
                return new List<string> { String.Empty };
            }
        }
    }
}
