/*
 * Holds the tool box's items as a root entity with no parent, ordered by each operation's tool box
 * priority. An operation is added once per name, wrapped in a ToolboxEntry whose label is
 * formatted against the operation type's assembly. Items can be removed by name, and a refresh is
 * passed on to every item.
 */
using Melmedex.UI.Views;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
	internal class GuiEntity_ToolBox : GuiEntity
	{
		internal GuiEntity_ToolBox() : 
			base(null) 
		{
		}
		
		internal override void DoRefreshEntity(object source, Melmedex.UI.Toolkit.Control invokingControl,
			Melmedex.UI.Views.View invokingView, SelectionMetaData selectionMetaData) 
		{
			foreach (GuiEntity _uiObject in GuiEntityList)
			{
				_uiObject.RefreshEntity(source, invokingControl, invokingView, selectionMetaData);
			}
		}
			
		/// <summary>
		/// Returns the existing item when one with this name is already present, so an operation is
		/// added only once.
		/// </summary>
		internal GuiEntity_ToolBoxItem AddOperation(GuiOperationMetaData metaData)
		{

			int index = GetIndexInEntityList<GuiEntity_ToolBoxItem>(metaData.Name);
			if (index < 0)
			{
				// Find priority insertion point.
				float priority = metaData.ToolBoxItemPriorityValue;
				// Just insert it in the right place.
				int insertionPoint = FindPriorityInsertionPoint(priority);
			
				GuiEntity_ToolBoxItem item = SetupToolBoxItem(metaData);
				_entityList.Insert(insertionPoint, item);
								
				return item;
			}
			else
			{
				return _entityList[index] as GuiEntity_ToolBoxItem;
			}
		}

		private GuiEntity_ToolBoxItem SetupToolBoxItem(GuiOperationMetaData metaData)
		{
			ToolboxEntry entry = new ToolboxEntry(Message.FormatWithContext(metaData.OpType.Assembly, metaData.Name), metaData.ToolBoxItemGroup, metaData.Image, metaData);

			return new GuiEntity_ToolBoxItem(this, entry, metaData);
		}

		/// <summary>
		/// Removes only the first entity with a matching name and returns it, or returns null when
		/// none matches. Returning straight after RemoveAt keeps the foreach from continuing over
		/// the changed list.
		/// </summary>
		internal GuiEntity RemoveToolBoxItem(string entityName)
		{
			int counter = 0;
			foreach(GuiEntity b in _entityList)
			{
				if (b.EntityName == entityName)
				{
					GuiEntity theItem = _entityList[counter];
					_entityList.RemoveAt(counter);
					return theItem;
				}
				counter++;
			}
			return null;
		}

		internal override void SetUiEntityCheckableValue(bool value)
		{
		}
		
		internal override void SetUiEntityCheckedValue(bool value)
		{
		}
		
		internal override void SetUiEntityDefaultValue(bool value)
		{
		}

		internal override void SetUiEntityVisibleValue(bool value)
		{
		}

		internal override void SetUiEntityEnabledValue(bool value)
		{
		}

	}
}
