/*
 * Pastes clipboard contents into the active table view. Before the entry is shown, the base
 * operation calls IsClipBoardReadyForAction and then asks the view through GetPasteOption. On
 * invoke, DoAction hands the current clipboard data object to the view's OnPaste.
 */
using System.Runtime.InteropServices;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Clipboard = Melmedex.UI.Toolkit.Clipboard;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Invokable item for the edit Paste.
    /// </summary>
    [GuiOperation("Paste", ShortcutKeys = Keys.Control | Keys.V)]
    [MenuEntry("Edit")]
    [ContextMenuEntry(Priority = 9.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    public class TableCellPasteOperation : TableCellClipBoardOperation
    {
        protected override void DoAction(View view, object source)
        {
            // The clipboard is read again here, so the paste uses what it holds now, not what it
            // held when the menu was built.
            view.OnPaste(source, Melmedex.UI.Toolkit.Clipboard.GetDataObject());
        }
        
        protected override bool IsClipBoardReadyForAction()
        {
            return ClipBoardHasUsableData();
        }

        protected override GetOptionDelegate GetOptionRetriever(View view)
        {
            return view.GetPasteOption;
        }

        /// <summary>
        /// Only checks that some data object is present; whether the view can use it is left to
        /// GetPasteOption.
        /// </summary>
        private bool ClipBoardHasUsableData()
        {
            try
            {
                // Querying the clipboard can throw ExternalException, for example when another
                // process holds it open; that is treated as no usable data.
                return Melmedex.UI.Toolkit.Clipboard.GetDataObject() != null;
            }
            catch (ExternalException e)
            {
                LogService.Debug("TableCellPasteOperation.GuiItemCallback: Failed to query clipboard: {0}", e.Message);
                return false;
            }
        }
    }
}
