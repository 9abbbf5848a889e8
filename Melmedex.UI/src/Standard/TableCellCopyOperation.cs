/*
 * Provides the Copy entry for table cells. The readiness check always passes, so availability
 * depends only on the resolved view, the source type and the view's GetCopyOption answer. On
 * invoke, the view writes the source's data into a fresh DataObject, which is then placed on the
 * clipboard.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Invokable item for the edit copy.
    /// </summary>
    [GuiOperation("Copy", ImageName = "copy", ShortcutKeys = Keys.Control | Keys.C)]
    [MenuEntry("Edit")]
    [ContextMenuEntry(Priority = 9.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    public class TableCellCopyOperation : TableCellClipBoardOperation
    {
        protected override void DoAction(View view, object source)
        {
            DataObject dataObject = new DataObject();
            // The view fills the data object before it reaches the clipboard, so nothing is placed
            // on the clipboard if OnCopy throws.
            view.OnCopy(source, dataObject, false);
            Melmedex.UI.Toolkit.Clipboard.SetDataObject(dataObject);
        }

        protected override bool IsClipBoardReadyForAction()
        {
            // Copying does not depend on what is already on the clipboard, so this gate never
            // hides the item.
            return true;
        }

        protected override GetOptionDelegate GetOptionRetriever(View view)
        {
            // Passes the view's GetCopyOption as a method group. Its signature must match
            // GetOptionDelegate.
            return view.GetCopyOption;
        }
    }
}
