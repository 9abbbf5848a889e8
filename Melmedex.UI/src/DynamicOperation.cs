/*
 * Forwards invocation and UI-state callbacks to an inner operation, which can be swapped through
 * InnerOperation after this object is handed out.
 */
using Melmedex.UI.Interfaces;

namespace Melmedex.UI
{
internal class DynamicOperation : IGuiOperation, IGuiOperationContainer
{
	IGuiOperation _innerOperation = null;

	public IGuiOperation InnerOperation
	{
		get
		{
			return _innerOperation;
		}
		set
		{
			_innerOperation = value;
		}
	}
	public void Invoke(GuiOperationContext context)
	{
		_innerOperation.Invoke(context);
	}
	public void GuiItemCallBack(GuiInformationContext context)
	{
		if (_innerOperation != null)
		{
			_innerOperation.GuiItemCallBack(context);
		}
	}
}
}
