using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;


namespace Melmedex.UI
{
/// <summary>
/// Separator entity; its visibility comes from SetVisibilityAndEnablingForSeparator rather than an
/// operation callback.
/// </summary>
internal class GuiEntity_ToolBarSeparator : GuiEntity
{
	private ToolBarSeparator _uiObject;

	internal GuiEntity_ToolBarSeparator(GuiEntity parent) : 
		base(parent) 
	{
	}
	
	internal override void DoRefreshEntity(object source, Control invokingControl,
		View invokingView, SelectionMetaData selectionMetaData) 
	{
		SetVisibilityAndEnablingForSeparator();
	}	

	internal ToolBarSeparator ToolBarSeparator 
	{
		get { return _uiObject; }
		set { _uiObject = value; }
	}

	internal override void SetUiEntityVisibleValue(bool value)
	{
		_uiObject.Visible = value;
	}
	   
	/// <summary>
	/// A separator has no enabled state, so this does nothing.
	/// </summary>
	internal override void SetUiEntityEnabledValue(bool value)
	{
	}

	internal override void SetUiEntityCheckableValue(bool value)
	{
		// ToolBarSeparator is not a CheckBox, so nothing to do here
	}

	internal override void SetUiEntityCheckedValue(bool value)
	{
		// ToolBarSeparator is not a CheckBox, so nothing to do here
	}
	
	internal override void SetUiEntityDefaultValue(bool value)
	{
		// ToolBarSeparator can't be set as default, so nothing to do here
	}
}

}
