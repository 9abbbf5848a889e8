/*
 * Keeps a toolbar drop-down button and its menu in step with a priority-ordered list of child
 * entities. Menus and items are placed at the index FindPriorityInsertionPoint gives, and that
 * same index is used for both the button's menu items and _entityList. Paths of submenu names are
 * walked, and created where needed, by CreateSubMenus. On refresh the button first recomputes its
 * own text, image and state from UpdateUIState, then refreshes each child.
 */
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Core.Locale;


namespace Melmedex.UI
{
internal class GuiEntity_ToolBarDropDownButton : GuiEntity
{
	private ToolBarDropDownButton _uiObject;

	/// <summary>
	/// Outside unit testing, enabling and visibility start false and get their real values on
	/// refresh. Under unit testing the metadata defaults are used directly.
	/// </summary>
	internal GuiEntity_ToolBarDropDownButton(GuiEntity parent, ToolBarDropDownButton theButton, GuiOperationMetaData metaData) :
		base(parent) 
	{
		ToolBarDropDownButton = theButton;
		Enabled = UnitTesting ? metaData.DefaultEnabling : false;
		Visible = UnitTesting ? metaData.DefaultVisibility : false;
		Priority = GetPriority(metaData);
		MetaData = metaData;
		EntityName = metaData.Name; 

		if (metaData.DisplayToolBarButtonText)
		{
			theButton.Text = metaData.Name;
		}
		if (metaData.Image != null)
		{
			try
			{
				theButton.Image = metaData.Image;
			}
			catch (ArgumentException)
			{
				// Consider this not critical. Button image will be default image.
			}
		}	
		if (!string.IsNullOrEmpty(metaData.ToolBarToolTip))
		{
			theButton.ToolTipText = metaData.ToolBarToolTip;
		}
	}

	internal override void DoRefreshEntity(object source, Control invokingControl,
		View invokingView, SelectionMetaData selectionMetaData) 
	{
		// Should only set enabling or visibility but we do both because MenuButtonInit of GuiEntity_Menu
		// uses the values set here to do initial Enabling and Visibility of the control
		// containing this entity. Until a more elegant solution is devised, this is a necessary workaround.
		CheckToolBarDropDownButtonRestrictions(invokingControl, invokingView, selectionMetaData);

		foreach(GuiEntity _uiObject in GuiEntityList)
		{
			_uiObject.RefreshEntity(source, invokingControl, invokingView, selectionMetaData);
		}
	}

	/// <summary>
	/// The index is the same one used for _entityList, so the menu's item positions match the
	/// entity positions.
	/// </summary>
	internal Menu DoInsertMenuAt(int index)
	{ 
		Menu menu = new Menu();
		ToolBarDropDownButton.ButtonMenu.Items.Insert(index, menu);
		return menu; 
	}
	
	internal MenuItem DoInsertMenuItemAt(int index)
	{ 
		MenuItem item = new MenuItem();
		ToolBarDropDownButton.ButtonMenu.Items.Insert(index, item);
		return item; 
	}

	/// <summary>
	/// Looks up an existing menu by name first, so repeated calls with the same name return that
	/// menu instead of adding a duplicate.
	/// </summary>
	internal GuiEntity_Menu AddMenu(string entityName, int priority)
	{
		int index = GetIndexInEntityList<GuiEntity_Menu>(entityName);
		if (index < 0) 
		{
			int insertionPoint = FindPriorityInsertionPoint(priority);
			Menu menu = DoInsertMenuAt(insertionPoint);
			GuiEntity_Menu addedMenu = new GuiEntity_Menu(this, menu, entityName, priority);
			_entityList.Insert(insertionPoint, addedMenu);
			AddAnyRequiredSeparators(insertionPoint, priority);
			
			return addedMenu;
		} 
		else
		{
			return _entityList[index] as GuiEntity_Menu;
		}
	}

	internal GuiEntity_Menu AddMenu(GuiOperationMetaData metaData, List<string> location)
	{
		// For menu metadata the lookup uses the name after RemoveAccessKeys.
		int index = GetIndexInEntityList<GuiEntity_Menu>(metaData.IsMenu ? GuiEntity_Menu.RemoveAccessKeys(metaData.Name) : metaData.Name);
		if (index < 0) 
		{
			if ((location == null) || (location.Count == 0))
			{
				float priority = GetPriority(metaData);
				int insertionPoint = FindPriorityInsertionPoint(priority);
				Menu menu = DoInsertMenuAt(insertionPoint);
				GuiEntity_Menu m = new GuiEntity_Menu(this, menu, metaData);
				_entityList.Insert(insertionPoint, m);
				AddAnyRequiredSeparators(insertionPoint, priority);
				
				return m;
			}
			else
			{
				// With a location, each named submenu along the path is found or created. The menu
				// is then added to the deepest one, passing null so no further path is walked.
				return CreateSubMenus(location, this).AddMenu(metaData, null);
			}
		}			
		else
		{
			return _entityList[index] as GuiEntity_Menu;
		}
	}

	/// <summary>
	/// Walks the location path from this button. For ["File", "Export"] it finds or creates File on
	/// the button, then Export under File, and returns Export. Every level created here gets
	/// priority 50, and location must have at least one entry.
	/// </summary>
	private GuiEntity_Menu CreateSubMenus(List<string> location, GuiEntity_ToolBarDropDownButton ddButton)
	{
		GuiEntity_Menu menu = ddButton.AddMenu(location[0], 50); 
		for (int i = 1; i < location.Count; i++)
		{
			menu = menu.AddMenu(location[i], 50f);
		}
		return menu;
	}

	internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData, List<string> location)
	{
		if ((location == null) || (location.Count == 0))
		{
			return AddMenuItem(metaData);
		}
		else
		{
			GuiEntity_Menu menu = CreateSubMenus(location, this);
			return menu.AddMenuItem(metaData, null);
		}
	}

	/// <summary>
	/// Unlike AddMenu, this does no name lookup, so calling it twice with the same metadata adds
	/// two items.
	/// </summary>
	internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData)
	{
		float priority = GetPriority(metaData);
		int insertionPoint = FindPriorityInsertionPoint(priority);
		MenuItem item = DoInsertMenuItemAt(insertionPoint);
		GuiEntity_MenuItem addedItem = new GuiEntity_MenuItem(this, item, metaData);
		_entityList.Insert(insertionPoint, addedItem);
		AddAnyRequiredSeparators(insertionPoint, priority);
					
		return addedItem;
	}

	/// <summary>
	/// Copies the refreshed text and image onto the button, then applies the remaining state
	/// through SetUIStateFromInfo. An image named in the info and present in the image library
	/// takes precedence over the metadata image. If reading the library image fails, the failure is
	/// logged and the button keeps its current image. Returns whether UpdateUIState reported a
	/// callback.
	/// </summary>
	internal bool CheckToolBarDropDownButtonRestrictions(Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
	{
		GuiInformationContext info;
		bool callbackDefined;
		UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out info, out callbackDefined);
			
		_uiObject.Text = AdjustUIEntityText(info.Text);
		if (!string.IsNullOrEmpty(info.Image) && 
			UIManager.Instance.ImageLibrary.Contains(info.Image))
		{
			try
			{
				Image img = UIManager.Instance.ImageLibrary[info.Image];
				if (img != null)
				{
					_uiObject.Image = img;
				}
			}
			catch
			{
				Console.WriteLine("Problem getting image {0} from image library", info.Image);
			}
		}
		else if (MetaData != null && MetaData.Image != null)
		{
			_uiObject.Image = MetaData.Image;
		}
		SetUIStateFromInfo(info);

		return callbackDefined;
	}	

	internal ToolBarDropDownButton ToolBarDropDownButton 
	{
		get { return _uiObject; }
		set { _uiObject = value; }
	}

	/// <summary>
	/// Visible and Enabled go straight to the button; checked, checkable and default have no
	/// counterpart on it.
	/// </summary>
	internal override void SetUiEntityVisibleValue(bool value)
	{
		_uiObject.Visible = value;
	}
		   
	internal override void SetUiEntityEnabledValue(bool value)
	{
		_uiObject.Enabled = value;
	}

	internal override void SetUiEntityCheckableValue(bool value)
	{
		// ToolBarDropDownButton is not a CheckBox, so nothing to do here
	}

	internal override void SetUiEntityCheckedValue(bool value)
	{
		// ToolBarDropDownButton is not a CheckBox, so nothing to do here
	}
	
	internal override void SetUiEntityDefaultValue(bool value)
	{
		// ToolBarDropDownButton can't be set as default, so nothing to do here
	}
}

}
