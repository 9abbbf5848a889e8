/*
 * Shows the messages held by MessageHandler as a read-only table with four columns. Row 0 holds
 * the column captions, and each later row shows one stored message, found by subtracting the start
 * row that GetRows records. The constructor subscribes to the handler's added, deleted and updated
 * events, and each one just raises an update to observers. A bit-flag filter over four message
 * types backs the Show* properties: ChangeFilter rewrites the table's Filters entry, and
 * IsValueFilteredOut hides type cells whose text matches a type that is switched off.
 * AdjustSavedUIState sets a default column layout only when no saved layout exists.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
	public class MessageModel : TableModel
	{
		/// <summary>
		/// GetColumns, GetCellData and the four-entry layout lists in AdjustSavedUIState all assume
		/// this order: type, text, association, date.
		/// </summary>
		internal const int TYPE_COLUMN = 0;
		internal const int TEXT_COLUMN = 1;
		internal const int ASSO_COLUMN = 2;
		internal const int DATE_COLUMN = 3;

		/// <summary>
		/// Built on the first GetColumns call; the same list is returned after that.
		/// </summary>
		private List<Column> _columns;

		/// <summary>
		/// These shared cells are returned for every message of the matching type.
		/// IsValueFilteredOut compares cell text against the DisplayText of the Debug, Error, Info
		/// and Warning cells, so the filter matches the type column because both use these objects.
		/// </summary>
		static TableCellInfo DEBUG_HEADER_CELL = new TableCellInfo(Message.Format("Debugging Message"), true);
		static TableCellInfo ERROR_HEADER_CELL = new TableCellInfo(Message.Format("Error!"), true);
		static TableCellInfo FATAL_HEADER_CELL = new TableCellInfo(Message.Format("FATAL"), true);
		static TableCellInfo INFO_HEADER_CELL = new TableCellInfo(Message.Format("Informational"), true);
		static TableCellInfo NEWS_HEADER_CELL = new TableCellInfo(Message.Format("News"), true);
		static TableCellInfo PROGRESS_HEADER_CELL = new TableCellInfo(Message.Format("Progress"), true);
		static TableCellInfo WARNING_HEADER_CELL = new TableCellInfo(Message.Format("Warning!"), true);
		static TableCellInfo STANDARD_HEADER_CELL = new TableCellInfo(Message.Format("Standard"), true);
		static TableCellInfo PROBLEM_HEADER_CELL = new TableCellInfo(Message.Format("Problem"), true);

		/// <summary>
		/// Looked up once, when the class is initialized; GetCellData reads IsEnabled for each text
		/// cell.
		/// </summary>
		private static FeatureState _showDesignPointTagOnMessage = Features.Current.GetFeatureState("Framework.ShowDesignPointTagOnMessage");

		public MessageModel()
		{
			Name = "Messages:MessageModel";
			UIStateOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
			ModelDataUIOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;

			// Each handler below only raises ViewModelEvent.UPDATE and never reads the list of
			// affected references, so every change is reported as a whole-model update.
			MessageHandler.Instance.MessagesAdded += OnMessageAdded;
			MessageHandler.Instance.MessagesDeleted += OnMessageDeleted;
			MessageHandler.Instance.MessagesUpdated += Instance_MessagesUpdated;
		}

		private void Instance_MessagesUpdated(object sender, IEnumerable<DataReference> affectedMessages)
		{
			NotifyObservers(ViewModelEvent.UPDATE);
		}

		void OnMessageDeleted(object sender, IEnumerable<DataReference> argument)
		{
			NotifyObservers(ViewModelEvent.UPDATE);
		}

		void OnMessageAdded(object sender, IEnumerable<DataReference> argument)
		{
			NotifyObservers(ViewModelEvent.UPDATE);
		}

		protected static MessageModel _instance;
		internal static MessageModel Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MessageModel();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Index of the first message row. GetRows sets it to 1 when there are messages and to -1
		/// when the list is empty; GetCellData serves message rows only while it is positive.
		/// </summary>
		private int _messageStartRow = -1;

		/// <summary>
		/// Starts with all four switchable types shown. Other types, such as Fatal or Progress,
		/// have no switch, and IsValueFilteredOut never hides them.
		/// </summary>
		private MessageType _filter = MessageType.Debug | MessageType.Error | MessageType.Warning | MessageType.Info;

		internal bool ShowError
		{
			get
			{
				return (_filter & MessageType.Error) == MessageType.Error;
			}
			set
			{
				ChangeFilter(MessageType.Error, value);
			}
		}

		internal bool ShowDebug
		{
			get
			{
				return (_filter & MessageType.Debug) == MessageType.Debug;
			}
			set
			{
				ChangeFilter(MessageType.Debug, value);
			}
		}

		internal bool ShowInfomation
		{
			get
			{
				return (_filter & MessageType.Info) == MessageType.Info;
			}
			set
			{
				ChangeFilter(MessageType.Info, value);
			}
		}

		internal bool ShowWarning
		{
			get
			{
				return (_filter & MessageType.Warning) == MessageType.Warning;
			}
			set
			{
				ChangeFilter(MessageType.Warning, value);
			}
		}

		/// <summary>
		/// Sets or clears one flag. For example, turning Warning off from the default leaves Debug,
		/// Error and Info. If all four flags are on, Filters is emptied; otherwise entry 0 is set
		/// to a fixed marker string. Observers then get TableModelEvent.UPDATE rather than the
		/// ViewModelEvent that the message handlers use.
		/// </summary>
		private void ChangeFilter(MessageType messageType, bool add)
		{
			if (add)
			{
				_filter |= messageType;
			}
			else
			{
				_filter &= ~messageType;
			}

			if (ShowDebug && ShowInfomation && ShowWarning && ShowError)
			{
				Filters.Clear();
			}
			else
			{
				Filters[0] = "cust:";
			}

			NotifyObservers(TableModelEvent.UPDATE);
		}

		/// <summary>
		/// columnIndex is ignored. A value is filtered out only when it equals the text of a
		/// switchable type that is off. For example, with ShowDebug false the Debug caption returns
		/// true, while Fatal text always returns false.
		/// </summary>
		protected internal override bool IsValueFilteredOut(int columnIndex, string value)
		{
			if (!ShowDebug && value == DEBUG_HEADER_CELL.DisplayText)
			{
				return true;
			}

			if (!ShowError && value == ERROR_HEADER_CELL.DisplayText)
			{
				return true;
			}

			if (!ShowInfomation && value == INFO_HEADER_CELL.DisplayText)
			{
				return true;
			}

			if (!ShowWarning && value == WARNING_HEADER_CELL.DisplayText)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Always returns a single space, and assignments are ignored.
		/// </summary>
		public override String Label
		{
			get { return " "; }
			set { }
		}

		/// <summary>
		/// With three messages, the rows are labelled "1" to "4" with indices 0 to 3, and
		/// _messageStartRow becomes 1. The message count and order must not change between this
		/// call and later cell reads.
		/// </summary>
		public override List<Row> GetRows()
		{
			List<Row> rows = new List<Row>();
			int rowIndex = 0;
			_messageStartRow = -1;

			// Header row
			Row row = new Row((rowIndex + 1).ToString(), rowIndex);
			row.Style = Row.RowStyle.HeaderRow;
			rows.Add(row);
			rowIndex++;
			if (MessageHandler.Instance.Messages.Count > 0)
			{
				_messageStartRow = rowIndex;

				for (int i = 0; i < MessageHandler.Instance.Messages.Count; i++)
				{
					row = new Row((rowIndex + 1).ToString(), rowIndex);
					row.Style = Row.RowStyle.HeaderColumn;
					rows.Add(row);
					rowIndex++;
				}
			}

			return rows;
		}

		public override List<Column> GetColumns()
		{
			if (_columns == null)
			{
				_columns = new List<Column>();
				_columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(0), TYPE_COLUMN));
				_columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(1), TEXT_COLUMN));
				_columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(2), ASSO_COLUMN));
				_columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(3), DATE_COLUMN));
			}

			return _columns;
		}

		/// <summary>
		/// Returns captions for row 0 and a content cell for message rows. Any other row, or a
		/// column index outside the four, gets null.
		/// </summary>
		public override TableCellInfo GetCellData(Row row, Column column)
		{
			TableCellInfo cell = null;

			if (row.Index == 0) // header row
			{				
				switch (column.Index)
				{
					case TYPE_COLUMN:
						cell = new TableCellInfo(Message.Format("Type"), true); break;
					case TEXT_COLUMN:
						cell = new TableCellInfo(Message.Format("Text"), true); break;
					case ASSO_COLUMN:
						cell = new TableCellInfo(Message.Format("Association"), true); break;
					case DATE_COLUMN:
						cell = new TableCellInfo(Message.Format("Date/Time"), true); break;
				}

				return cell;
			}

			// For example, with _messageStartRow at 1, row index 3 reads Messages[2].
			if (_messageStartRow > 0 && row.Index >= _messageStartRow)
			{
				DataReference aDataRef = MessageHandler.Instance.Messages[row.Index - _messageStartRow];
				// A reference that is no longer alive gets an empty read-only cell, and no binding
				// or colouring is done for it.
				if (!aDataRef.IsAlive)
				{
					return TableModel.CreateEmptyReadOnlyCell(null);
				}

				StoredMessage msg = UIManager.SafeQueryContext.Project.Bind<StoredMessage>(aDataRef);
				switch (column.Index)
				{
					case TYPE_COLUMN:
						// Attention builds a new cell each time. Every other listed type returns
						// its shared static cell, so the ForeColor and CanEditDuringBusy set below
						// apply to that one object for all rows of the type.
						switch (msg.MessageType)
						{
							case MessageType.Attention:
								cell = new TableCellInfo(Message.Format("Attention"), true);
								break;

							case MessageType.Debug:
								cell = DEBUG_HEADER_CELL;
								break;

							case MessageType.Error:
								cell = ERROR_HEADER_CELL;
								break;

							case MessageType.Fatal:
								cell = FATAL_HEADER_CELL;
								break;

							case MessageType.Info:
								cell = INFO_HEADER_CELL;
								break;

							case MessageType.Problem:
								cell = PROBLEM_HEADER_CELL;
								break;

							case MessageType.Progress:
								cell = PROGRESS_HEADER_CELL;
								break;

							case MessageType.Standard:
								cell = STANDARD_HEADER_CELL;
								break;

							case MessageType.Warning:
								cell = WARNING_HEADER_CELL;
								break;
						}
						break;
					case TEXT_COLUMN:
						String summary = msg.Summary;
						// For example, with the feature on, a summary "Done" on design point 3
						// becomes "(DP 3) Done".
						if (_showDesignPointTagOnMessage.IsEnabled && msg.DesignPoint != null)
						{
							summary = String.Format("(DP {0}) {1}", msg.DesignPoint, summary);
						}
						// The empty link makes CreateTextCell take its plain-cell branch.
						cell = CreateTextCell(summary, String.Empty);
						break;
					case ASSO_COLUMN:
						cell = new TableCellInfo(UIUtilities.GetSourceCoordinate(msg.Source), true);
						break;
					case DATE_COLUMN: // Date and Time
						cell = new TableCellInfo(msg.DateTimeStamp.ToString(), true);
						break;
				}

				// Error and Fatal rows are coloured dark red in every column.
				if (msg.MessageType == MessageType.Error || msg.MessageType == MessageType.Fatal)
				{
					cell.ForeColor = Utilities.Palette.DarkRed;
				}
			}

			if (cell != null)
			{
				cell.CanEditDuringBusy = true;
			}

			return cell;
		}

		public override bool SetCellValue(Row row, Column column, String value)
		{
			return false;
		}

		/// <summary>
		/// Only the type column offers a list filter; the other three columns have filtering off.
		/// </summary>
		public override Column.ColumnFilter FilterOption(int columnIndex)
		{
			if (columnIndex == TYPE_COLUMN)
			{
				return Column.ColumnFilter.List;
			}

			return Column.ColumnFilter.Off;
		}

		/// <summary>
		/// Runs only on the initial refresh, and each list is filled only while it is empty, so a
		/// saved layout is kept. Each list gets four entries in column order, and the text column
		/// starts 300 wide. The base method runs in every case.
		/// </summary>
		protected internal override void AdjustSavedUIState(View view, bool forModelHook)
		{
			if (this.UIState.InitRefresh)
			{
				TableViewUIState state = this.UIState as TableViewUIState;

				// Column AutoSize Mode
				List<GridViewAutoSizeMode> ColumnAutoSize = state.ColumnAutoSizeMode;
				if (ColumnAutoSize.Count == 0)
				{
					ColumnAutoSize.Add(GridViewAutoSizeMode.None);

					// "Text" and "Association"  is set to fill the remaining width in the view
					ColumnAutoSize.Add(GridViewAutoSizeMode.Fill);
					ColumnAutoSize.Add(GridViewAutoSizeMode.Fill);

					ColumnAutoSize.Add(GridViewAutoSizeMode.None);
				}

				// Column Width
				List<float> width = state.ColumnWidth;
				if (width.Count == 0)
				{
					width.Add(0);    // type
					width.Add(300);	 // text
					width.Add(50);   // association
					width.Add(0);    // date/time
				}

				// Resizable Columns
				List<bool> ColumnResizable = state.ColumnResizable;
				if (ColumnResizable.Count == 0)
				{
					ColumnResizable.Add(true);
					ColumnResizable.Add(true);
					ColumnResizable.Add(true);
					ColumnResizable.Add(true);
				}

			}
			base.AdjustSavedUIState(view, forModelHook);
		}

		/// <summary>
		/// With no link, or one that is not a well-formed absolute URI, the result is a plain
		/// read-only text cell. Otherwise the cell also carries EditInfo that runs the registered
		/// OpenURL operation with that link.
		/// </summary>
		private TableCellInfo CreateTextCell(String text, String link)
		{
			TableCellInfo cell = null;

			if (String.IsNullOrEmpty(link) || !OptionsHelper.IsWellFormedUri(link, UriKind.Absolute))
			{
				cell = new TableCellInfo(text, true);
			}
			else
			{
				cell = new TableCellInfo(text, true);
				cell.EditInfo = new EditInfo(UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(typeof(Melmedex.UI.Standard.OpenURL)), new Melmedex.UI.Standard.OpenURLArgs(link));
			}

			return cell;
		}
	}
}
