/*
 * Adapts two delegates into an object usable wherever an IGuiOperation is expected. Invoke and
 * GuiItemCallBack each pass their context to the matching delegate set by CreateGuiOperation, and
 * do nothing when that delegate is null.
 */
namespace Melmedex.UI
{
public class AdaptedGuiOperation : Melmedex.UI.Interfaces.IGuiOperation, Melmedex.UI.Interfaces.IGuiOperationContainer
{
	protected GuiOperationInvokeDelegate _invoke;
	protected GuiItemCallBackDelegate _callback;
	
	public static AdaptedGuiOperation CreateGuiOperation(GuiOperationInvokeDelegate invoke, GuiItemCallBackDelegate callback)
	{
		AdaptedGuiOperation op = new AdaptedGuiOperation();
		op._invoke = invoke;
		op._callback = callback;
		return op;
	}

	public void Invoke(GuiOperationContext context)
	{
		if (_invoke != null)
		{
			_invoke(context);
		}
	}
	
	public void GuiItemCallBack(GuiInformationContext context)
	{
		if (_callback != null)
		{
			_callback(context);
		}
	}
}
}
