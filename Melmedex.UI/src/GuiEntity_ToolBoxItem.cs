using System;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
	/// <summary>
	/// Toolbox entry bound to one operation; its text, image and state are refreshed from that
	/// operation's callback.
	/// </summary>
	internal class GuiEntity_ToolBoxItem : GuiEntity
	{
		private ToolboxEntry _uiObject;

		internal GuiEntity_ToolBoxItem(GuiEntity parent, ToolboxEntry toolBoxItem, GuiOperationMetaData metaData) : 
			base(parent) 
		{
			ToolBoxItem = toolBoxItem;
			// Outside unit tests the entry starts disabled and hidden until its first refresh.
			Enabled = UnitTesting ? metaData.DefaultEnabling : false;
			Visible = UnitTesting ? metaData.DefaultVisibility : false;
			Priority = metaData.ToolBoxItemPriorityValue;
			MetaData = metaData;
			EntityName = metaData.Name; 
			PreferenceID = metaData.PreferenceID;
			Checkable = metaData.Checkable;
			Checked = metaData.Checked;
			GuiPreferences = metaData.GuiPreferences;
			IsDefault = false;
		}
		
		internal override void DoRefreshEntity(object source, Melmedex.UI.Toolkit.Control invokingControl, 
			Melmedex.UI.Views.View invokingView, SelectionMetaData selectionMetaData) 
		{
			// Should only set enabling or visibility but we do both because MenuButtonInit of GuiEntity_Menu
			// uses the values set here to do initial Enabling and Visibility of the control
			// containing this entity. Until a more elegant solution is devised, this is a necessary workaround.
			CheckToolBoxItemRestrictions(invokingControl, invokingView, selectionMetaData);
		}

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
			// ToolboxEntry is not a CheckBox, so nothing to do here
		}

		internal override void SetUiEntityCheckedValue(bool value)
		{
			// ToolboxEntry is not a CheckBox, so nothing to do here
		}
		
		internal override void SetUiEntityDefaultValue(bool value)
		{
			// ToolboxEntry can't be set as default, so nothing to do here
		}


		internal bool CheckToolBoxItemRestrictions(Melmedex.UI.Toolkit.Control invokingControl, Melmedex.UI.Views.View invokingView, SelectionMetaData selectionMetaData)
		{
			GuiInformationContext info;
			bool callbackDefined;
			UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out info, out callbackDefined);

			// A null text from the callback leaves the current entry text unchanged.
			if (info.Text != null)
			{
				// Callback text is localized with the operation's assembly context, the same way
				// as at creation.
				ToolBoxItem.Text = Message.FormatWithContext(MetaData.OpType.Assembly, info.Text);
			}			
			if (!string.IsNullOrEmpty(info.Image) && 
				UIManager.Instance.ImageLibrary.Contains(info.Image))
			{
				try
				{
					Melmedex.UI.Toolkit.Image img = UIManager.Instance.ImageLibrary[info.Image];
					if (img != null)
					{
						ToolBoxItem.Image = img;
					}
				}
				catch
				{
					// A failed image lookup is logged and the entry keeps its current image.
					Console.WriteLine("Problem getting image {0} from image library", info.Image);
				}
			}
			else if (MetaData != null && MetaData.Image != null)
			{
				ToolBoxItem.Image = MetaData.Image;
			}
			SetUIStateFromInfo(info);

			return callbackDefined;
		}	

		internal ToolboxEntry ToolBoxItem 
		{
			get { return _uiObject; }
			set { _uiObject = value; }
		}	
	}
}
