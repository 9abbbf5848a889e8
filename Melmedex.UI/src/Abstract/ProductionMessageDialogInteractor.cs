/*
 * Returns a new, context-free message dialog factory on every access.
 */
namespace Melmedex.UI.Abstract
{
	public class ProductionMessageDialogInteractor : IMessageDialogInteractor
	{
		public IMessageDialogFactory MessageDialogFactory
		{
			get { return new ProductionMessageDialogFactory(); }
		}
	}
}
