/*
 * A table view registered as "Messages" that shows the shared MessageModel with column and row
 * headers visible. It hooks only a MessageModel and never unhooks it. It fits each row's height to
 * its content, updates status-bar button states when its visibility changes, and exposes
 * ViewUpdated for OnMessagesUpdated to raise.
 */
using System;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.UI.Attributes;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
	[RegisterView(ViewName, ViewCategory.Other)]
	public class MessageView : TableView
	{
		static MessageView()
		{
		}

		public MessageView(String name)
			: base(name)
		{
		}
		
		public const String ViewName = "Messages";

		public override String ViewMenuText
		{
			get { return Core.Locale.Message.Format(ViewName); }
		}

		protected override void Initialize()
		{
			base.Initialize();
			GridView.AllowDrop = true;
			GridView.ColumnHeadersVisible = true;
			GridView.RowHeadersVisible = true;

			// Binding to the shared instance means every message view shows the same rows and
			// filter state.
			this.TableModel = MessageModel.Instance;
		}

		protected override String DefaultTabText
		{
			get { return Melmedex.Core.Locale.Message.Format(ViewName); }
		}

		protected override void HookViewModel(ViewModel model)
		{
			if (model is MessageModel)
			{
				base.HookViewModel(model);
			}
		}

		/// <summary>
		/// Left empty, so the model stays attached once it is hooked.
		/// </summary>
		public override void UnhookViewModel(ViewModel model)
		{
		}

		protected override void AssignRowProperties(GridViewRowCollection rows)
		{
			base.AssignRowProperties(rows);

			foreach (GridViewRow row in rows)
			{
				row.ResizeToContents();
			}
		}

		protected internal override void OnVisibilityChange(Boolean visible)
		{
			Workspace.UpdateStatusBarButtonStates();
			base.OnVisibilityChange(visible);
		}

		public delegate void ViewUpdatedDelegate();
		public event ViewUpdatedDelegate ViewUpdated;
		internal void OnMessagesUpdated()
		{
			if (ViewUpdated != null)
			{
				ViewUpdated();
			}
		}
	}
}
