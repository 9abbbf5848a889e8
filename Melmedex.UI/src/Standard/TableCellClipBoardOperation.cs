/*
 * Base class for table-cell clipboard operations. Both Invoke and the menu callback first switch a
 * tabular view to its active table and ignore Coordinate sources. When the item is invoked, the
 * subclass's DoAction performs the work. When the menu updates, the callback first checks that the
 * clipboard is ready. It then calls a delegate supplied by the subclass, which returns a
 * ClipboardOption and an optional label. These are mapped onto the item's visibility, enabled
 * state and text.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;
using Melmedex.Utilities;
using Clipboard = Melmedex.UI.Toolkit.Clipboard;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    public abstract class TableCellClipBoardOperation : GuiOperation
    {
        /// <summary>
        /// Returns how the operation can act on the given source. It also returns, through the out
        /// parameter, text that may be appended to the menu label.
        /// </summary>
        protected delegate ClipboardOption GetOptionDelegate(object source, out string text);
        /// <summary>
        /// Called only after the view is resolved as non-null and the source is not a Coordinate.
        /// </summary>
        protected abstract void DoAction(View view, object source);
        /// <summary>
        /// Checked before anything else in the callback; false hides and disables the item whatever
        /// the view.
        /// </summary>
        protected abstract bool IsClipBoardReadyForAction();
        /// <summary>
        /// The delegate returned here is queried on every menu update for the resolved view.
        /// </summary>
        protected abstract GetOptionDelegate GetOptionRetriever(View view);

        /// <summary>
        /// Called when the operation is supposed to be carried out
        /// </summary>
        /// <param name="context">The context of the gui operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            //The view to operate on
            View view = GetViewToOperateOn(context);
            // A null view comes either from a null context view or from a tabular view with no
            // active table.
            if (view == null)
            {
                return;
            }
            // Coordinate sources are skipped here, matching the callback, which hides the item for
            // them.
            if (context.Source is Coordinate)
            {
                return;
            }

            DoAction(view, context.Source);
        }

        /// <summary>
        /// Called when the gui item needs to update its state (e.g. for a menu it is the point before the menu is popped up).
        /// </summary>
        /// <param name="context">Contains information on the gui item invoking the operation.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            if (!IsClipBoardReadyForAction())
            {
                // Hiding and disabling here means that neither the view nor the option delegate is
                // consulted.
                context.Visible = context.Enabled = false;
                return;
            }
            View view = GetViewToOperateOn(context);
            if (view == null)
            {
                context.Visible = context.Enabled = false;
                return;
            }
            if (context.Source is Coordinate)
            {
                // Only visibility is cleared; Enabled keeps whatever value it already had.
                context.Visible = false;
                return;
            }

            GetOperationStatusAndUpdateText(GetOptionRetriever(view), context);
        }
        protected static void GetOperationStatusAndUpdateText(GetOptionDelegate option, GuiInformationContext context)
        {
            string text;
        
            // The out text is filled by the delegate and forwarded with the option, so the label
            // and the state come from a single call.
            ProcessClipboardOperationResult(option(context.Source, out text), context, text);
        }
        /// <summary>
        /// This overload and the next one hold the same logic and differ only in the context type,
        /// because each public entry point receives a different kind of context.
        /// </summary>
        private static View GetViewToOperateOn(GuiOperationContext context)
        {
            View view = context.View;
            TabularView tabularView = view as TabularView;
            if (tabularView != null)
            {
                view = tabularView.ActiveTable;
            }
            return view;
        }

        private static View GetViewToOperateOn(GuiInformationContext context)
        {
            View view = context.View;
            TabularView tabularView = view as TabularView;
            if (tabularView != null)
            {
                view = tabularView.ActiveTable;
            }
            return view;
        }

        /// <summary>
        /// Any ClipboardOption value not listed leaves the context as it was.
        /// </summary>
        private static void ProcessClipboardOperationResult(ClipboardOption result, GuiInformationContext context,
            string text)
        {
            switch (result)
            {
                case ClipboardOption.NotSupported:
                    context.Visible = context.Enabled = false;
                    break;
                case ClipboardOption.Disabled:

                    context.Visible = true;
                    // The label suffix is added only when the option setting is on and there is
                    // non-empty text. For example, "Copy" with the text "Cells" becomes "Copy
                    // Cells".
                    if (OptionsHelper.CustomizeClipboardMenuText && !string.IsNullOrEmpty(text))
                    {
                        context.Text = context.Text + " " + text;
                    }
                    context.Enabled = false;
                    break;
                // All three of these options make the item usable; they differ only in what the
                // delegate reports, not in how the menu is updated here.
                case ClipboardOption.UserDefinedOnly:
                case ClipboardOption.DefaultFormat:
                case ClipboardOption.UserDefinedAndDefault:
                    if (OptionsHelper.CustomizeClipboardMenuText && !string.IsNullOrEmpty(text))
                    {
                        context.Text = context.Text + " " + text;
                    }
                    context.Visible = context.Enabled = true;
                    break;
            }
        }
    }
}
