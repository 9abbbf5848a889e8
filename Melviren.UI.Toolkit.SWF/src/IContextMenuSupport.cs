/*
 * Lets a control receive a context-menu request as event arguments.
 */
namespace Melmedex.UI.Toolkit.SWF
{
	interface IContextMenuSupport
	{
		void ContextMenuRequested(GenericContextMenuEventArgs args);
	}
}
