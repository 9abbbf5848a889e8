/*
 * Builds the toolbox list of recently used project files and opens a project when an entry is
 * double-clicked. The constructor registers RegenerateEntries with RecentlyUsedFilesManager and
 * runs it once. After that, each callback rebuilds the entries from the manager's file list, and
 * RequestedRefresh tells listeners to redraw. Only one instance may exist. Drag and drop is
 * refused and no column labels are given.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI
{
    public class RecentlyUsedFilesToolboxModel : IToolboxModel
    {
        public static RecentlyUsedFilesToolboxModel Instance;
        private IToolboxEntry[] _entries;

        public RecentlyUsedFilesToolboxModel()
        {
            // This class sets Instance only here and never clears it, so every construction after
            // the first throws.
            if (Instance != null)
            {
                throw new InvalidOperationException(SystemMessage.Format("Can only instantiate 1 instance of this toolbox model"));
            }
            Instance = this;
            RecentlyUsedFilesManager.RegisterCallback(RegenerateEntries);
            RegenerateEntries();
        }

        public event EventHandler RequestedRefresh;

        public void RegenerateEntries()
        {
            List<IToolboxEntry> entries = new List<IToolboxEntry>();
            string fileType = FileTypesContainer.Project_FileType_Name;
            string columnLabel = "Recent " + fileType + " files";
            ReadOnlyCollection<Core.DataModel.TypeNamePair> fileSet = RecentlyUsedFilesManager.GetFileList();
            int nCurrentNumberOfEntries = 0;
            int maxEntries = RecentlyUsedFilesManager.MaxEntries;
            // Only entries whose type equals the project file type are kept, and the counter rises
            // only for kept entries, so skipped files use no slot. With MaxEntries 3 and the list
            // A (project), B (other), C, D, E (projects), A, C and D get "1", "2", "3" and the
            // loop stops at E.
            foreach (Core.DataModel.TypeNamePair entry in fileSet)
            {
                if (nCurrentNumberOfEntries >= maxEntries)
                    break;
                // check if the current entry is a project file, if not, then skip it
                if (!entry.Type.Equals(fileType))
                {
                    continue;
                }

                entries.Add(new ToolboxEntry(entry.Name, columnLabel, (++nCurrentNumberOfEntries).ToString()));
            }
            _entries = entries.ToArray();
            if (RequestedRefresh != null)
                RequestedRefresh(this, new EventArgs());
        }

        public void OnEntryDoubleClicked(IToolboxEntry entry, ToolboxView view)
        {
            if (!entry.Enabled || !entry.Visible)
                return;
            string filePath = entry.Text;
            if (!string.IsNullOrEmpty(filePath))
            {
                IQueryContext qc = Melmedex.UI.UIManager.SafeQueryContext;
                // Double-clicking the project that is already open with no unsaved changes does
                // nothing. A different or modified project goes through the Open Project
                // operation.
                if (qc.Project.FileManager.GetProjectFilePath() == filePath && !qc.Project.IsModified())
                {
                    return;
                }
                view.InvokeOperation(Message.Format("Open Project"), () =>
                {
                    Standard.ProjectOperationUtility.ProjectOpen(filePath, false);
                });
            }
        }

        public bool IsActive(ToolboxView view)
        {
            return false;
        }

        public IToolboxEntry[] Entries
        {
            get { return _entries; }
        }

        public void OnDragDrop(Toolkit.DragEventArgs args, ToolboxView toolboxView)
        {
        }

        public bool OnDragEnter(Toolkit.DragEventArgs args, ToolboxView toolboxView)
        {
            return false;
        }

        public List<string> ColumnLabels
        {
            get { return null; }
        }
    }
}
