/*
 * Lists the view's persistable toolbox entries in a table. Column 0 toggles whether each entry is
 * displayed, column 1 shows its name and image, and the later columns come from each entry's
 * model. Per-entry visibility lives in _entryVisibility, keyed by PersistentId. The constructor
 * fills it from the "Toolbox" registry folder, GetCellData adds defaults as rows are drawn, and
 * SetCellValue or SelectAll write the whole map back. GetRows rebuilds the entry lists and the
 * row-to-entry map, so cell reads and edits only find entries after it has run; row 0 is always
 * the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.Math;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit.Interfaces;
using System.Linq;

namespace Melmedex.UI.Views
{
	internal class AllToolboxFunctionalityTableModel : TableModel
	{
		/// <summary>
		/// Maps a group name to that group's entries; GetRows emits rows in this dictionary's
		/// enumeration order, group by group.
		/// </summary>
		private Dictionary<string, List<IToolboxEntry>> _entries =
			new Dictionary<string, List<IToolboxEntry>>();
        /// <summary>
        /// Maps a table row index to its entry and is built by GetRows; row 0 is the header and has
        /// no key, so lookups on it fail and produce placeholder cells.
        /// </summary>
        private Dictionary<int, IToolboxEntry> _rowEntryMap =
            new Dictionary<int, IToolboxEntry>();
        /// <summary>
        /// Maps each entry to its model, which supplies that entry's column labels; its key set is
        /// also what NeedRefresh compares against the view's current entries.
        /// </summary>
        private Dictionary<IToolboxEntry, IToolboxModel> _entryModelMap =
            new Dictionary<IToolboxEntry, IToolboxModel>();

		/// <summary>
		/// Maps a PersistentId to its displayed flag; nothing here removes keys, so loaded or
		/// chosen values survive every rebuild of the entry lists.
		/// </summary>
		private Dictionary<string, bool> _entryVisibility =
			new Dictionary<string, bool>();

		/// <summary>
		/// Column titles in table-column order; GetColumns creates one column per label, and
		/// GetCellData maps model labels back to positions in this list.
		/// </summary>
		private List<string> _columnLabels;

		private ToolboxView _view;

		internal AllToolboxFunctionalityTableModel(ToolboxView view)
		{
			_columnLabels = new List<string>();
			_view = view;
			this.LoadFromRegistry();
		}
		
		/// <summary>
		/// Rebuilds _entries, _entryModelMap and the column labels from the view's applicable
		/// entries, skipping any entry that is not an IToolboxEntryPersistence. Each model's labels
		/// are merged once, in first-seen order after "Displayed" and "Name": models with labels
		/// [X, Y] then [Y, Z] give the columns Displayed, Name, X, Y, Z.
		/// </summary>
		private void LoadFromRToolboxRegistry()
		{
			_entries = new Dictionary<string, List<IToolboxEntry>>();
			_entryModelMap = new Dictionary<IToolboxEntry, IToolboxModel>();
			_columnLabels.Clear();

			_columnLabels.Add(Message.Format("Displayed"));
			_columnLabels.Add(Message.Format("Name"));
			List<IToolboxModel> models = new List<IToolboxModel>();
			foreach (IToolboxEntry entry in _view.ApplicableEntries)
			{
				if (!(entry is IToolboxEntryPersistence))
				{
					continue;
				}
				IToolboxModel model = _view.GetEntryModel(entry);
				_entryModelMap[entry] = model;
				List<IToolboxEntry> es = null;
				if (!_entries.TryGetValue(entry.Group, out es))
				{
					es = new List<IToolboxEntry>();
					_entries[entry.Group] = es;
				}
				es.Add(entry);
				if (!models.Contains(model) && model.ColumnLabels != null)
				{
					foreach (string l in model.ColumnLabels)
					{
						if (!_columnLabels.Contains(l))
						{
							_columnLabels.Add(l);
						}
					}
					models.Add(model);
				}
			}
		}

		/// <summary>
		/// Reports whether the view's persistable entries differ from the set last loaded, either
		/// by count or by any current entry missing from _entryModelMap. For example, swapping one
		/// entry for another keeps the count at 3 but fails the membership check.
		/// </summary>
		internal bool NeedRefresh()
		{
			List<IToolboxEntry> list = new List<IToolboxEntry>();
			foreach (IToolboxEntry entry in _view.ApplicableEntries)
			{
				if (!(entry is IToolboxEntryPersistence))
				{
					continue;
				}
				list.Add(entry);
			}
			if (list.Count != _entryModelMap.Count)
			{
				return true;
			}
			foreach (IToolboxEntry entry in list)
			{
				if (!_entryModelMap.ContainsKey(entry))
				{
					return true;
				}
			}
			return false;
		}

		private void LoadCurrentEntries()
		{
		}

		public override TableCellInfo GetCellData(Melmedex.Utilities.Table.Row row, Melmedex.Utilities.Table.Column column)
		{
			TableCellInfo cell;
            // Header row: the first cell carries the Select All tooltip, the rest show the column
            // titles, and all are tinted with the column label color.
            if (row.Index == 0)
            {
                if (column.Index == 0)
                {
                    cell = new TableCellInfo(false, _rowEntryMap.Count == 0);
                    cell.ToolTipText = Message.Format("Select All");
                }
                else
                {
                    cell = new TableCellInfo(_columnLabels[column.Index], true);
                }
				cell.BackColor = TableView.ColumnLabelColor;
			}
			else if(column.Index == 0)
			{
                // Displayed column: the value is the bool written as text against a BooleanSpec,
                // the form bool.TryParse in SetCellValue accepts.
                BooleanSpec spec = new BooleanSpec();
                IToolboxEntry entry = null;
                if (_rowEntryMap.TryGetValue(row.Index, out entry))
                {
                    bool visible = true;
                    IToolboxEntryPersistence persistenceEntry = entry as IToolboxEntryPersistence;
                    // An Id with no stored value takes the entry's default and records it, so
                    // later reads and saves see the same value.
                    if (persistenceEntry != null &&
                        !_entryVisibility.TryGetValue(persistenceEntry.PersistentId, out visible))
                    {
                        visible = entry.ShowInToolBoxByDefault;
                        _entryVisibility[persistenceEntry.PersistentId] = visible;
                    }
                    // A non-persistable entry that is hidden by default is forced off, whatever
                    // the lookup left in visible.
                    if (!entry.ShowInToolBoxByDefault && persistenceEntry == null)
                    {
                        visible = false; // override peristence value
                    }
                    cell = new TableCellInfo(spec, visible.ToString());
				}
				else
				{
					// A row with no mapped entry shows a "?" placeholder, as the other columns
					// below also do.
					cell = new TableCellInfo("?", true);
				}
                
			}
			else
			{
				IToolboxEntry entry = null;
				if (!_rowEntryMap.TryGetValue(row.Index, out entry))
				{
					cell = new TableCellInfo("?", true);
				}
                else if (column.Index == 1)
                {
                    cell = new TableCellInfo(entry.Text, false);
                    cell.Image = entry.Image;
                }
                else
                {
                    // Cells of the other columns are found by label: each model label is mapped
                    // from its index in _columnLabels to its position in entry.Cells. With table
                    // labels Displayed, Name, X, Y, Z and model labels [Y, Z], the map is {3→0,
                    // 4→1}, so column 4 returns Cells[1] and column 2 falls through to "?".
                    List<string> labels = _entryModelMap[entry].ColumnLabels;
                    if (labels != null)
                    {
                        // mapping from table column index to entry label index
                        Dictionary<int, int> map = new Dictionary<int, int>();
                        int subIndex = 0;
                        foreach (string lable in labels)
                        {
                            int wholeIndex = _columnLabels.IndexOf(lable);
                            map[wholeIndex] = subIndex++;
                        }
                        int entryIndex;
                        if (entry.Cells != null && map.TryGetValue(column.Index, out entryIndex))
                        {
                            // The entry's own cell object is returned, so the grouping and busy
                            // flag set below are applied to it directly.
                            cell = entry.Cells[entryIndex];
                        }
                        else
                        {
                            cell = new TableCellInfo("?", true);
                        }
					}
					else
					{
						cell = new TableCellInfo("?", true);
					}
				}
				// When the table is grouped by this column, the cell's spec gets a group name; see
				// SetGroup.
				if (this.GroupByColumn == column.Index)
				{
					SetGroup(cell, entry);
				}
			}
			if (cell != null)
			{
                // Every returned cell is marked CanEditDuringBusy.
                cell.CanEditDuringBusy = true;
            }
			return cell;
		}

		/// <summary>
		/// Builds one column per label, named by its alphabetic index label; all but the Displayed
		/// column get a discrete filter and can be sorted. The loop bound is the list's capacity,
		/// which stays equal to _columnLabels.Count because the adds never exceed it.
		/// </summary>
		public override List<Melmedex.Utilities.Table.Column> GetColumns()
		{
			List<Melmedex.Utilities.Table.Column> output = new List<Melmedex.Utilities.Table.Column>(_columnLabels.Count);

			for (int i = 0; i < output.Capacity; i++)
			{
				output.Add(new Melmedex.Utilities.Table.Column(IDManager.GetAlphabeticLabelFromIndex(i), i));
                if (i != 0)
                {
                    output[i].Filter = Melmedex.Utilities.Table.Column.ColumnFilter.Discrete;
                    output[i].IsSortable = true;
                }
            }
			return output;
        }

        /// <summary>
        /// Re-reads the entries, then numbers the rows: row 0 is the header, and each entry gets
        /// the next index, with a display label one higher. Groups A [e1, e2] and B [e3], with A
        /// enumerated first, give rows 0 header, 1 e1, 2 e2 and 3 e3, labelled "1" to "4".
        /// </summary>
        public override List<Melmedex.Utilities.Table.Row> GetRows()
        {
            LoadFromRToolboxRegistry();
            _rowEntryMap = new Dictionary<int, IToolboxEntry>();
            IList<Melmedex.Utilities.Table.Row> list = new List<Melmedex.Utilities.Table.Row>();

            list.Add(new Melmedex.Utilities.Table.Row((list.Count + 1).ToString(), list.Count));
            list[0].Style = Melmedex.Utilities.Table.Row.RowStyle.HeaderRow;

            foreach (KeyValuePair<string, List<IToolboxEntry>> pair in _entries)
            {
                foreach (IToolboxEntry entry in pair.Value)
                {
                    _rowEntryMap[list.Count] = entry;
                    Melmedex.Utilities.Table.Row row = new Melmedex.Utilities.Table.Row((list.Count + 1).ToString(), list.Count);
                    row.Style = Melmedex.Utilities.Table.Row.RowStyle.Grouped;
                    list.Add(row);
                }
            }
            return new List<Melmedex.Utilities.Table.Row>(list);
        }

		public override string Label
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Any cell of a persistable entry is treated as its Displayed flag: the value must parse
		/// as a bool, and on success the whole visibility map is saved and the view is told of the
		/// change. Unmapped rows, non-persistable entries and text such as "?" return false and
		/// change nothing.
		/// </summary>
		public override bool SetCellValue(Melmedex.Utilities.Table.Row row, Melmedex.Utilities.Table.Column column, string value)
		{
            IToolboxEntry entry;
            if (!_rowEntryMap.TryGetValue(row.Index, out entry))
            {
                return false;
            }
            IToolboxEntryPersistence persistenceEntry = entry as IToolboxEntryPersistence;

            if (persistenceEntry == null)
            {
                return false;
            }

            bool visible;
            if (bool.TryParse(value, out visible))
            {
                _entryVisibility[persistenceEntry.PersistentId] = visible;
                this.SaveToRegistry();
                _view.NotifyVAFModified();
                return true;
            }
            return false;
		}

		/// <summary>
		/// Sets the displayed flag of every listed row to selectAll. Indexes with no entry, such as
		/// header row 0, yield a null entry and are skipped by the type test; an empty array
		/// returns false before anything is saved or signalled.
		/// </summary>
		internal bool SelectAll(int[] rowIndexes, bool selectAll)
		{
			if (rowIndexes.Length == 0)
            {
				return false;
			}
			foreach (int index in rowIndexes)
			{
				IToolboxEntry entry = null;
				_rowEntryMap.TryGetValue(index, out entry);
                if (entry is IToolboxEntryPersistence)
                {
                    _entryVisibility[(entry as IToolboxEntryPersistence).PersistentId] = selectAll;
                }
            }
			this.SaveToRegistry();
			this.NotifyObservers(TableModelEvent.CELLCHANGE);
            _view.NotifyVAFModified();
            return true;
		}

		/// <summary>
		/// Matches GetColumns: text filtering for the Displayed column, discrete values for the
		/// rest.
		/// </summary>
		public override Melmedex.Utilities.Table.Column.ColumnFilter FilterOption(int columnIndex)
		{
			return columnIndex > 0 ? Melmedex.Utilities.Table.Column.ColumnFilter.Discrete : Melmedex.Utilities.Table.Column.ColumnFilter.Text;
		}

		/// <summary>
		/// On the first refresh only, and only if no widths or resize flags were saved, the first
		/// column gets a width of 20 and is not resizable.
		/// </summary>
		protected internal override void AdjustSavedUIState(View view, bool forModelHook)
		{
			if (UIState.InitRefresh)
			{
				TableViewUIState state = UIState as TableViewUIState;
                if (state.ColumnWidth.Count == 0)
                {
                    state.ColumnWidth.Add(20.0f);
                }
                if (state.ColumnResizable.Count == 0)
                {
                    state.ColumnResizable.Add(false);
                }
			}
		}

		/// <summary>
		/// Paste is refused for this table.
		/// </summary>
		protected internal override void GetPasteOption(TableModelClipboardOperationArgs args)
		{
			args.Text = null;
			args.AllowedOperation = ClipboardOption.NotSupported;
		}

		/// <summary>
		/// Gives visibility to callers outside the table: the stored value when the entry is
		/// persistable and has one, otherwise its default. Unlike GetCellData, it does not record
		/// the default.
		/// </summary>
		public bool VisibilityOf(IToolboxEntry entry)
		{
            IToolboxEntryPersistence persistenceEntry = entry as IToolboxEntryPersistence;
            if (persistenceEntry == null)
            {
                return entry.ShowInToolBoxByDefault;
            }

            bool visible;
            if (!_entryVisibility.TryGetValue(persistenceEntry.PersistentId, out visible))
            {
                return entry.ShowInToolBoxByDefault;
            }
            return visible;
            
            
		}
	
		protected override int DefaultGroupByColumn
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// With _groupBy 1 the cell is grouped by the entry's Group; otherwise it is grouped by its
		/// own display text.
		/// </summary>
		protected void SetGroup(TableCellInfo cell, IToolboxEntry entry)
		{
			if (this._groupBy == 1)
			{
				cell.Spec.Group = entry.Group;
				return;
			}
            cell.Spec.Group = cell.DisplayText;	
		}

		/// <summary>
		/// Writes every visibility pair as numbered subkeys "0", "1", ... under "Toolbox", each
		/// with Id and Visibility, then flushes the registry. Numbering follows the map's
		/// enumeration order, so an Id's subkey can differ between saves.
		/// </summary>
		internal void SaveToRegistry()
		{
			Melmedex.Utilities.Registry.RegistryKey rootKey = UIRegistry.GetRootKey();
			Melmedex.Utilities.Registry.RegistryKey folder = rootKey.CreateSubKey("Toolbox");
			int count = 0;
			foreach (KeyValuePair<string, bool> pair in _entryVisibility)
			{
				Melmedex.Utilities.Registry.RegistryKey tableKey = folder.CreateSubKey((count++).ToString());
				tableKey.SetValue(@"Id", pair.Key);
				tableKey.SetValue(@"Visibility", pair.Value);
				tableKey.Close();
			}
			folder.Close();
			rootKey.Close();
			Melmedex.Utilities.Registry.Registry.Save();
			
		}

		/// <summary>
		/// Reads every subkey of "Toolbox" into _entryVisibility, creating the folder if absent. A
		/// stored Id overwrites any value in memory, and if two subkeys hold the same Id the later
		/// one wins.
		/// </summary>
		internal void LoadFromRegistry()
		{
			Melmedex.Utilities.Registry.RegistryKey rootKey = UIRegistry.GetRootKey();
			Melmedex.Utilities.Registry.RegistryKey folder = rootKey.CreateSubKey("Toolbox");
			for (int i = 0; i < folder.SubKeyCount; i++)
			{
				string subKeyName = folder.GetSubKeyNameAtIndex(i);
                Melmedex.Utilities.Registry.RegistryKey tableKey = folder.OpenSubKey(subKeyName);
                string id = tableKey.GetStringValue(@"Id");
                bool visible = tableKey.GetBoolValue(@"Visibility");
				tableKey.Close();
                _entryVisibility[id] = visible;
			}
			folder.Close();
			rootKey.Close();
		}
    }
}
