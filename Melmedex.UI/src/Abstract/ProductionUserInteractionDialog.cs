/*
 * Adapts a MessageDialog to IUserInteractionDialog. Each constructor builds the MessageDialog from
 * matching arguments and stores the optional GuiOperationContext. The label-change and
 * do-not-show-again methods forward straight to the MessageDialog. The context is used only in
 * ShowDialog, where it decides whether the dialog gets an owner window.
 */
#region Using Directives

using Melmedex.UI.Dialogs;
using Melmedex.Core.Messaging;
using Melmedex.UI.Toolkit;

#endregion

namespace Melmedex.UI.Abstract
{
    internal class ProductionUserInteractionDialog : IUserInteractionDialog
    {
        /// <summary>
        /// Created once in the constructor; every interface member forwards to this instance.
        /// </summary>
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// May be null, as with dialogs from the parameterless ProductionMessageDialogFactory.
        /// </summary>
        private readonly GuiOperationContext _context;

        public ProductionUserInteractionDialog(GuiOperationContext context, MessageType type, string message)
        {
            _messageDialog = new MessageDialog(type, message);
            _context = context;
        }

        public ProductionUserInteractionDialog(GuiOperationContext context, MessageType type, string title, string brief, string detail, MessageDialogButtons buttons, MessageDialogButtonAlignment alignment)
        {
            _messageDialog = new MessageDialog(type, title, brief, detail, buttons, alignment);
            _context = context;
        }

        public ProductionUserInteractionDialog(GuiOperationContext context, MessageType type, string title, string brief, string detail, MessageDialogButtons buttons)
        {
            _messageDialog = new MessageDialog(type, title, brief, detail, buttons);
            _context = context;
        }

        public ProductionUserInteractionDialog(GuiOperationContext context, MessageType type, string title, string briefInfo, MessageDialogButtons buttons)
        {
            _messageDialog = new MessageDialog(type, title, briefInfo, buttons);
            _context = context;
        }

        public DialogResult ShowDialog()
        {
            DialogResult result;

            // With no context the dialog is shown unowned. Otherwise it is owned by the workspace
            // frame window, which needs Workspace, FrameWindow and Window all non-null.
            if(_context == null)
            {
                result = _messageDialog.ShowDialog();
            }
            else
            {
                result = _messageDialog.ShowDialog(_context.Workspace.FrameWindow.Window);
            }

            return result;
        }

        public void ChangeYesButtonLabel(string newLabel)
        {
            _messageDialog.ChangeYesButtonLabel(newLabel);
        }

        public void ChangeNoButtonLabel(string newLabel)
        {
            _messageDialog.ChangeNoButtonLabel(newLabel);
        }

        public void ChangeOKButtonLabel(string newLabel)
        {
            _messageDialog.ChangeOKButtonLabel(newLabel);
        }

        public void ChangeCancelButtonLabel(string newLabel)
        {
            _messageDialog.ChangeCancelButtonLabel(newLabel);
        }

        public void ChangeAbortButtonLabel(string newLabel)
        {
            _messageDialog.ChangeAbortButtonLabel(newLabel);
        }

        public void OfferDoNotShowAgain(string uniqueDialogId)
        {
            _messageDialog.OfferDoNotShowAgain(uniqueDialogId);
        }
    }
}
