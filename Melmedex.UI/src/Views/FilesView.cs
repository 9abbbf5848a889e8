/*
 * Shows one shared table model in a view, and lets the user pick which file types it displays.
 * Each FilesView uses the single FilesTableModel instance, creating it on first use. The filter
 * dialog shows every entry of a FileTypeFilterModel as a checkbox row and writes checked states
 * back through SetVisibilityForFileType. That method asks the parent table model to regenerate
 * only when a flag actually changes. Two observers subscribe to project events on the UI manager:
 * one counts pending project operations to switch the table model off and on again, the other
 * requests a regeneration when a project is replaced outside a merge.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.Utilities;

using Melmedex.UI.Attributes;

namespace Melmedex.UI.Views
{
    [RegisterView("Files", ViewCategory.Other)]
    public class FilesView : TableView
    {
        public const string ViewName = "Files";
        static FilesView()
        {
        }

        /// <summary>
        /// The first view constructed creates the shared table model; later views reuse whatever
        /// instance is already set, so they all present the same table.
        /// </summary>
        public FilesView(string name)
            : base(name)
        {
            if (null == FilesTableModel.Instance)
                FilesTableModel.Instance = new FilesTableModel();

            TableModel = FilesTableModel.Instance;
        }

        #region Properties
        public override string ViewMenuText
        {
            get { return Message.Format(ViewName); }
        }

        protected override string DefaultTabText
        {
            get { return Message.Format(ViewName); }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Text wrapping is switched off before each refresh; the null check covers refreshes that
        /// happen before a grid exists.
        /// </summary>
        protected override void BeforeRefresh()
        {
            base.BeforeRefresh();
            if (null != GridView)
                GridView.TextWrapEnabled = false;
        }

        /// <summary>
        /// With exactly one model hooked the call returns early, so the view never unhooks its last
        /// remaining model.
        /// </summary>
        public override void UnhookViewModel(ViewModel model)
        {
            if (_models.Count == 1)
                return;
            base.UnhookViewModel(model);
        }

        /// <summary>
        /// Because the model is shared, the Active flag follows whichever FilesView last changed
        /// visibility.
        /// </summary>
        protected internal override void OnVisibilityChange(bool visible)
        {
            FilesTableModel.Instance.Active = visible;
        }

        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            // The location column gets its minimum width before the base class applies its own
            // column settings.
            columns[FilesTableModel.COLUMN_INDEX_LOCATION].MinimumWidth = 300;
            base.AssignColumnProperties(columns);
        }
        #endregion
    }

    /// <summary>
    /// Dialog with one checkbox row per file type; _selected tracks how many boxes are checked so a
    /// single button can toggle between selecting and deselecting all of them.
    /// </summary>
    class FileTypeFilterDialog : Dialog
    {
        #region Private data
        /// <summary>
        /// Keyed by the file type's select name; Refresh uses the keys to skip types already shown,
        /// and the OK button walks the values to write states back.
        /// </summary>
        private Dictionary<string, GridViewCheckBoxCell> _allCheckboxes = new Dictionary<string, GridViewCheckBoxCell>();
        private readonly FilesView _filesView;
        private readonly GridView _gridView;
        private readonly FileTypeFilterModel Model;
        /// <summary>
        /// Count of checked boxes, kept in step by AfterCellEditDelegate and the toggle button;
        /// compared with the checkbox count to pick the button text.
        /// </summary>
        private int _selected;

        private Button _buttonForAll;
        private Button _buttonOK;
        #endregion

        #region Constructor
        internal FileTypeFilterDialog(FilesView filesView, FileTypeFilterModel filterModel)
        {
            _filesView = filesView;
            Model = filterModel;

            Text = Message.Format("File Type Filter");
            MinimizeBox = false;
            MaximizeBox = false;

            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Columns.Add(TableLayoutSizeType.PERCENTAGE, 100);
            panel.Rows.Add(TableLayoutSizeType.PERCENTAGE, 100);
            // The fixed 32-high second row holds the button panel under the scrolling grid.
            panel.Rows.Add(TableLayoutSizeType.ABSOLUTE, 32);
            SetControl(panel);

            ScrollArea scrollArea = new ScrollArea();
            scrollArea.BorderStyle = BorderStyle.Sunken3D;
            scrollArea.HStretchPolicy = StretchPolicy.Fill;
            scrollArea.VStretchPolicy = StretchPolicy.Fill;
            panel.Controls.Add(scrollArea, 0, 0);

            _gridView = new GridView();
            scrollArea.SetControl(_gridView);
            _gridView.AfterCellEdit += new GridViewCellEditEventDelegate(AfterCellEditDelegate);
            CreateColumnHeader();

            TableLayoutPanel buttonPanel = new TableLayoutPanel();
            // Index order is row then column, as the OK button's (0, 2) in a one-row, three-column
            // panel shows, so this panel fills the bottom row.
            panel.Controls.Add(buttonPanel, 1, 0);
            buttonPanel.Rows.Add(TableLayoutSizeType.PERCENTAGE, 100);
            // Three columns: 96 wide for the toggle button, a stretching spacer, and 80 wide for
            // OK.
            buttonPanel.Columns.Add(TableLayoutSizeType.ABSOLUTE, 96);
            buttonPanel.Columns.Add(TableLayoutSizeType.PERCENTAGE, 100);
            buttonPanel.Columns.Add(TableLayoutSizeType.ABSOLUTE, 80);

            // This initial text is replaced by UpdateSelectAllButton at the end of Refresh.
            _buttonForAll = new Button(Message.Format("Deselect &All"));
            _buttonForAll.Click += new EventDelegate(TypeFilterDialogButtonForAllDelegate);
            _buttonForAll.KeyDown += new KeyEventDelegate(KeyDownDelegate);
            buttonPanel.Controls.Add(_buttonForAll, 0, 0);

            _buttonOK = new Button(Message.Format("&OK"));
            _buttonOK.Click += new EventDelegate(TypeFilterDialogOKDelegate);
            _buttonOK.KeyDown += new KeyEventDelegate(KeyDownDelegate);
            AcceptButton = _buttonOK;

            buttonPanel.Controls.Add(_buttonOK, 0, 2);

            // Clear resets the checkbox map, the count and the grid (rebuilding its headers), then
            // Refresh adds a row for each file type in the model.
            Clear();
            Refresh();
        }

        protected override void OnShown(Toolkit.EventArgs args)
        {
            base.OnShown(args);
            _buttonOK.Focus();
        }
        #endregion

        #region Private Methods
        private void CreateColumnHeader()
        {
            _gridView.ColumnHeadersVisible = true;

            // Column 0 holds the checkboxes and column 1 the read-only display label of the same
            // file type.
            _gridView.Columns.Add().Text = Message.Format("Select to Display");
            // One column the size of dialog box width.
            _gridView.Columns[0].AutoSizeMode = GridViewAutoSizeMode.Fill;
            _gridView.Columns[0].ResizeToContents();

            _gridView.Columns.Add().Text = Message.Format("File Type");
            _gridView.Columns[1].AutoSizeMode = GridViewAutoSizeMode.Fill;
            _gridView.Columns[1].ResizeToContents();
        }

        private void Clear()
        {
            _allCheckboxes.Clear();
            _selected = 0;
            _gridView.Clear();
            CreateColumnHeader();
            _gridView.Refresh();
        }

        /// <summary>
        /// Adds rows only for types not yet in the map, so calling it again appends new types
        /// without duplicating rows. Example: three types, two visible, gives three rows, _selected
        /// 2, the text "Select All" and an enabled button because the count exceeds one.
        /// </summary>
        private void Refresh()
        {
            foreach (KeyValuePair<string, Pair<bool, string>> pair in Model.AllFileTypeVisibility)
            {
                string fileTypeSelectName = pair.Key;
                if (_allCheckboxes.ContainsKey(fileTypeSelectName))
                    continue;

                Pair<bool, string> visibilityPair = pair.Value;
                bool visibility = visibilityPair.First;
                string fileTypeDisplayName = visibilityPair.Second;

                _gridView.Rows.Add();
                int row = _gridView.Rows.Count - 1;
                GridViewCheckBoxCell cb = new GridViewCheckBoxCell();
                // The tag carries the select name, which the OK and toggle handlers pass back to
                // the model.
                cb.Tag = fileTypeSelectName;
                cb.Checked = visibility;
                if (visibility)
                    ++_selected;

                _allCheckboxes[fileTypeSelectName] = cb;
                _gridView.Cells.SetCell(row, 0, cb);

                GridViewTextCell cell = new GridViewTextCell(fileTypeDisplayName);
                cell.ReadOnly = true;
                cell.TextAlignment = Alignment.Left;
                _gridView.Cells.SetCell(row, 1, cell);
            }

            UpdateSelectAllButton();

            // With zero or one file type the toggle button is disabled.
            _buttonForAll.Enabled = (_allCheckboxes.Count > 1);
        }

        /// <summary>
        /// A null value is taken as no edit. For a checkbox the count follows its new state, one up
        /// when checked and one down when cleared.
        /// </summary>
        private void AfterCellEditDelegate(object sender, GridViewCellEditEventArgs args)
        {
            if (null == args.Value)
                return;
            GridViewCheckBoxCell cb = args.Cell as GridViewCheckBoxCell;
            if (null != cb)
            {
                if (cb.Checked)
                    _selected++;
                else
                    _selected--;
                UpdateSelectAllButton();
            }
        }

        /// <summary>
        /// Writes every checkbox state to the model before closing; the model ignores unchanged
        /// types, so only real changes request a regeneration.
        /// </summary>
        private void TypeFilterDialogOKDelegate(object sender, Toolkit.EventArgs args)
        {
            foreach (GridViewCheckBoxCell checkBox in _allCheckboxes.Values)
            {
                string fileTypeName = checkBox.Tag as string;
                Model.SetVisibilityForFileType(fileTypeName, checkBox.Checked);
            }
            Close();
        }

        /// <summary>
        /// Selects all when any box is unchecked, else clears all. Example: 2 of 5 checked gives
        /// select true, all five checked and _selected 5. Unlike OK, this writes to the model at
        /// once.
        /// </summary>
        private void TypeFilterDialogButtonForAllDelegate(object sender, Toolkit.EventArgs args)
        {
            bool select = (_selected < _allCheckboxes.Count);

            foreach (GridViewCheckBoxCell cb in _allCheckboxes.Values)
            {
                string fileTypeName = cb.Tag as string;
                cb.Checked = select;
                Model.SetVisibilityForFileType(fileTypeName, select);
            }

            if (select)
                _selected = _allCheckboxes.Count;
            else
                _selected = 0;

            UpdateSelectAllButton();
        }

        private void UpdateSelectAllButton()
        {
            // AfterCellEdit is hooked before the button exists, so the method returns when it is
            // still null.
            if (null == _buttonForAll)
                return;

            string text = Message.Format("Select &All");
            // "Deselect All" appears only when every box is checked; with no file types both
            // counts are 0, so it shows too.
            if (_selected == _allCheckboxes.Count)
                text = Message.Format("Deselect &All");

            _buttonForAll.Text = text;
            _buttonForAll.Refresh();
        }

        private void KeyDownDelegate(object sender, KeyEventArgs args)
        {
            // Escape on either button cancels the dialog without the OK write-back, though
            // toggle-button changes are already in the model.
            if (Keys.Escape == args.KeyCode)
                DialogResult = DialogResult.Cancel;
        }
        #endregion
    }

    /// <summary>
    /// Maps a file type's select name to a pair of (displayed flag, display label); empty or
    /// unknown names are always treated as displayed.
    /// </summary>
    internal class FileTypeFilterModel
    {
        #region Private Date
        private readonly FilesTableModel _parent;

        // if first is true, then files of this type are displayed.
        private Dictionary<string, Pair<bool, string>> _fileTypeVisibility = new Dictionary<string, Pair<bool, string>>();
        #endregion

        #region Constructor
        public FileTypeFilterModel(FilesTableModel parent)
        {
            _parent = parent;
        }
        #endregion

        #region Properties
        public Utilities.Collections.ReadOnlyDictionary<string, Pair<bool, string>> AllFileTypeVisibility
        {
            get
            {
                return new Utilities.Collections.ReadOnlyDictionary<string, Pair<bool, string>>(_fileTypeVisibility);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns whether files of this type are displayed: true without recording anything when
        /// name or label is empty, the stored flag for a known type (its first label is kept), and
        /// true for a new type, which is stored as visible.
        /// </summary>
        public bool AddFileType(string typeName, string typeLabel)
        {
            if (string.IsNullOrEmpty(typeName) ||
                string.IsNullOrEmpty(typeLabel))
            {
                return true;
            }

            if (_fileTypeVisibility.ContainsKey(typeName))
                return _fileTypeVisibility[typeName].First;

            _fileTypeVisibility[typeName] = Pair.Make(true, typeLabel);
            return true;
        }

        public void Clear()
        {
            _fileTypeVisibility.Clear();
        }

        public bool GetVisibilityForFileType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return true;

            Pair<bool, string> value;
            if (!_fileTypeVisibility.TryGetValue(typeName, out value))
                return true;

            return value.First;
        }

        /// <summary>
        /// Only known types are changed; when the flag differs it is updated and the parent asked
        /// to regenerate with false, while the same value or an unknown type does nothing.
        /// </summary>
        public void SetVisibilityForFileType(string typeName, bool visible)
        {
            Pair<bool, string> visibility;

            if (!string.IsNullOrEmpty(typeName) && _fileTypeVisibility.TryGetValue(typeName, out visibility))
            {
                if (visibility.First != visible)
                {
                    visibility.First = visible;
                    _parent.MarkNeedRegen(false);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Store project transiton events.
    /// Subscribed to UIManager events.
    /// </summary>
    class ProjectTransitionHandler : Melmedex.Core.Events.IEventObserver, Core.Events.IEventFilter
    {
        #region Private Data
        private readonly FilesTableModel _filesModel;
        /// <summary>
        /// Depth of project operations announced by an "about to" event and not yet finished;
        /// nested operations raise it above 1.
        /// </summary>
        private int _blockLevel;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers itself both as observer and as its own filter, so Receive only sees events
        /// that IsMatch accepts.
        /// </summary>
        internal ProjectTransitionHandler(FilesTableModel filesModel)
        {
            _filesModel = filesModel;

            UIManager.Instance.EventManager.Subscribe(this, this);

            // Set the FileWatcher for the FileSystemEventConsolidater to null
            FileSystemEventConsolidater.Instance.SetFileSystemWatcher(null);
        }
        #endregion

        #region Implementation of Core.Events.IEventFilter
        public bool IsMatch(Core.Events.IEvent eventInfo)
        {
            return eventInfo.Topic == "Project";
        }
        #endregion

        #region Implementation of Core.Events.IEventObserver
        /// <summary>
        /// The first "about to" event, taking the level to 1, deactivates the table model;
        /// completion events lower it, and below 1 it resets to 0 and reactivates. Example: save
        /// begins (1, inactive), archive begins (2), archive done (1, still inactive), save done
        /// (0, active). A failed operation resets at any depth. ApplicationAboutToExit has no
        /// matching completion event in this list.
        /// </summary>
        public void Receive(Core.Events.IEvent eventInfo)
        {
            if (eventInfo.Name == "ProjectAboutToReplace" ||
               eventInfo.Name == "ProjectAboutToUnarchive" ||
               eventInfo.Name == "ProjectAboutToRevert" ||
               eventInfo.Name == "ProjectAboutToRecover" ||
               eventInfo.Name == "ProjectAboutToSave" ||
               eventInfo.Name == "ProjectAboutToArchive" ||
               eventInfo.Name == "ProjectAboutToDiffArchive" ||
               eventInfo.Name == "ApplicationAboutToExit")
            {
                lock (this)
                {
                    ++_blockLevel;
                }
                if (_blockLevel == 1)
                    _filesModel.Active = false;
            }
            else if (eventInfo.Name == "ProjectReplaced" ||
              eventInfo.Name == "ProjectUnarchived" ||
              eventInfo.Name == "ProjectReverted" ||
              eventInfo.Name == "ProjectRecovered" ||
              eventInfo.Name == "ProjectSaved" ||
              eventInfo.Name == "ProjectArchived" ||
              eventInfo.Name == "ProjectDiffArchived")
            {
                lock (this)
                {
                    --_blockLevel;
                }
                if (_blockLevel < 1)
                    ResetLevel();
            }
            else if (eventInfo.Name == "ProjectOperationFailed")
            {
                ResetLevel();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the level to 0 and turns the model back on; used both on normal completion and on
        /// ProjectOperationFailed.
        /// </summary>
        private void ResetLevel()
        {
            lock (this)
            {
                _blockLevel = 0;
            }
            _filesModel.Active = true;
        }
        #endregion 
    }

    /// <summary>
    /// Store ProjectReplaced event.
    /// Subscribed to UIManager events.
    /// </summary>
    class ProjectReplacedHandler : Melmedex.Core.Events.IEventObserver, Core.Events.IEventFilter
    {
        #region Private Data
        private readonly FilesTableModel _filesModel;
        #endregion

        #region Constructor
        internal ProjectReplacedHandler(FilesTableModel filesModel)
        {
            _filesModel = filesModel;
            UIManager.Instance.EventManager.Subscribe(this,this);
        }
        #endregion

        #region Implementation of Core.Events.IEventFilter
        /// <summary>
        /// Accepts only ProjectReplaced events that are not part of a merge.
        /// </summary>
        public bool IsMatch(Core.Events.IEvent eventInfo)
        {
            return eventInfo.Topic == "Project"
                && eventInfo.Name == "ProjectReplaced"
                && !UIManager.IsMergingProject(eventInfo);
        }
        #endregion

        #region Implementation of Core.Events.IEventObserver
        /// <summary>
        /// Requests a regeneration with true, unlike the false passed when a file-type filter
        /// changes.
        /// </summary>
        public void Receive(Core.Events.IEvent eventInfo)
        {
            _filesModel.MarkNeedRegen(true);
        }
        #endregion
    }
}
