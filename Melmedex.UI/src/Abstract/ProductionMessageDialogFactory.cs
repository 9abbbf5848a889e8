/*
 * Each CreateMessageDialog overload builds a ProductionUserInteractionDialog from its arguments
 * plus the stored GuiOperationContext. The public constructor leaves that context null, so its
 * dialogs show without an owner window. Subclasses pass a context through the protected
 * constructor, and their dialogs are then owned by the workspace frame window.
 */
#region Using Directives

using Melmedex.UI.Dialogs;
using Melmedex.Core.Messaging;

#endregion

namespace Melmedex.UI.Abstract
{
	public class ProductionMessageDialogFactory : IMessageDialogFactory
	{
		private readonly GuiOperationContext _context;

		public ProductionMessageDialogFactory()
		{
			_context = null;
		}

		protected ProductionMessageDialogFactory(GuiOperationContext context)
		{
			_context = context;
		}

		protected GuiOperationContext Context { get { return _context; } }

		public IUserInteractionDialog CreateMessageDialog(MessageType type, string message)
		{
			return new ProductionUserInteractionDialog(_context, type, message);
		}

		public IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string briefInfo, MessageDialogButtons buttons)
		{
			return new ProductionUserInteractionDialog(_context, type, title, briefInfo, buttons);
		}

		/// <summary>
		/// The OK default for buttons exists only on the interface, so callers typed as this class
		/// must pass buttons explicitly.
		/// </summary>
		public IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string brief, string detail, MessageDialogButtons buttons)
		{
            return new ProductionUserInteractionDialog(_context, type, title, brief, detail, buttons);
		}

		public IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string brief, string detail, MessageDialogButtons buttons, MessageDialogButtonAlignment alignment)
		{
            return new ProductionUserInteractionDialog(_context, type, title, brief, detail, buttons, alignment);
        }
	}
}
